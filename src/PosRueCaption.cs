/*
 * Rue caption layer: one shared instance, built on first Create through the GUI layer helper, with
 * a default left margin of 200.
 */
using UnityEngine;

using Melnoro;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Ui;
using Melnoro.Ui.Rue;


public class PosRueCaption : PosUiCaption
{
	private static PosRueCaption caption;

	public static PosRueCaption Create()
	{
		return caption == null ?
			caption = PosGuiLayers.CreateGUILayer<PosRueCaption>("Rue Caption") :
			caption;
	}

	public override float GetDefaultLeftMargin()
	{ 
		return 200.0f;
	}
}
