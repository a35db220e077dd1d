/*
 * Declares the cognition modes and a bar that holds actions for each mode. Each mode has its own
 * set, remove and query calls: post-cognition, pre-cognition and regression actions are keyed by a
 * single game object, projection actions by three objects with a default, and synergy actions by a
 * string tag linked to inventory items, with default and error actions. Enable takes the starting
 * mode, and SetEffects attaches one triggered and one canceled action.
 */
using System.Collections.Generic;
using UnityEngine;
using Melnoro.Gameplay;

namespace Melnoro.Ui.Rue
{
	/// <summary>
	/// None is zero and the default value, while NoPowerSelected is a separate value.
	/// </summary>
	public enum CognitionMode
	{
		None,
		NoPowerSelected,
		PostCognition,
		Projection,
		Regression,
		Synergy,
		PreCognition
	}
	
	public interface ICognitionBar
	{
		CognitionMode CurrentCognitionMode
		{
			get;
			set;
		}
		
		void Clear();
		void Enable(CognitionMode defaultCognitionMode);
		void Disable();
		
		void SetEffects(IAction triggeredAction, IAction canceledAction);
		void RemoveEffects();
		
		void SetPostCognitionAction(GameObject gameObject, IAction action);
		void RemovePostCognitionAction(GameObject gameObject);
		bool HasPostCognitionAction(GameObject gameObject);
		
		void SetDefaultProjectionAction(IAction action);
		void RemoveDefaultProjectionAction();
		/// <summary>
		/// All three objects together form the key, and removal takes the same three.
		/// </summary>
		void SetProjectionAction(GameObject gameObject1, GameObject gameObject2, GameObject gameObject3, IAction action);
		void RemoveProjectionAction(GameObject gameObject1, GameObject gameObject2, GameObject gameObject3);
		bool HasProjectionAction();
		
		/// <summary>
		/// Each object carries three actions: triggered, error and finished; RegressionPassed takes
		/// the outcome as a bool.
		/// </summary>
		void SetRegressionActions(GameObject gameObject, IAction triggered, IAction error, IAction finished);
		void RemoveRegressionActions(GameObject gameObject);
		bool HasRegressionAction(GameObject gameObject);
		void RegressionPassed(bool passed);
		bool IsStageTwoRegression();
		
		void TagSynergyItem(string tag, InventoryItem item);
		void SetDefaultSynergyAction(IAction action);
		void RemoveDefaultSynergyAction();
		void SetSynergyErrorAction(IAction action);
		/// <summary>
		/// Pairs a tag with an integer requiredTotal and an action; ToggleSynergyAction enables or
		/// disables a tag's action by name.
		/// </summary>
		void SetSynergyAction(string tag, int requiredTotal, IAction action);
		void RemoveSynergyAction(string tag);
		void ToggleSynergyAction(string tag, bool enable);
		bool HasSynergyAction();
		/// <summary>
		/// Returns a texture for a list of item names, given a list of noise textures.
		/// </summary>
		Texture2D GetSynergyImage(List<string> items, List<Texture2D> noiseImages);
		
		void SetPreCognitionAction(GameObject gameObject, IAction action);
		void RemovePreCognitionAction(GameObject gameObject);
		bool HasPreCognitionAction(GameObject gameObject);
		
		bool IsMouseOver();
	}
}
