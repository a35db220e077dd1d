/*
 * A disposable cursor with a name, a type, normal, hover and active textures and a hot spot; Draw
 * takes the mouse position, the hover and active states and hover text, and DrawRectForPosition
 * returns a Rect for a point.
 */
using UnityEngine;
using System;

namespace Melnoro.Ui
{
	public interface ICursor : IDisposable
	{
		string Name
		{
			get;
		}
		
		string Type
		{
			get;
		}
		
		Texture2D Normal
		{
			get;
		}
		
		Texture2D Hover
		{
			get;
		}
		
		Texture2D Active
		{
			get;
		}
		
		Vector2 HotSpot
		{
			get;
		}
		
		void Draw(Vector3 inputMousePos, bool isHover, bool isActive, string hoverText);
		
		Rect DrawRectForPosition(Vector2 mp);
	}
}
