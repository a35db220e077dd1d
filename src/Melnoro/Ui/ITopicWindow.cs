/*
 * A topic list that is cleared with position, style and dismissal options, then filled with
 * actions.
 */
using UnityEngine;
using Melnoro.Gameplay;

namespace Melnoro.Ui
{
	public interface ITopicWindow
	{
		void ClearTopics(bool useMousePos, int topicStyleIndex, bool canDismiss);
		void Show();
		void AddAndShowTopic(IAction action, bool keepVisible, bool addToBottom);
	}
}
