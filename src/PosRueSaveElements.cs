/*
 * Keeps the Rue-specific state that goes into save games: browser search choices, hint and
 * tutorial flags, and the selected song. One lazily created instance hands out its current
 * PosRueSaveElementsObject and accepts a replacement. The object writes its fields as named XML
 * entries through PosXml and reads them back under the same names.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Melnoro.Ui;
using Melnoro.Utilities;

public class PosRueSaveElements : ICustomSaveElements
{
	private static PosRueSaveElements posRueSaveElements;

	public PosRueSaveElementsObject SaveElements;

	/// <summary>
	/// The constructor is public, so instances other than the one shared by Create can exist.
	/// </summary>
	public PosRueSaveElements()
	{
		SaveElements = new PosRueSaveElementsObject();
	}

	public static PosRueSaveElements Create()
	{
		if (posRueSaveElements == null)
		{
			posRueSaveElements = new PosRueSaveElements();
		}
		return posRueSaveElements;
	}

	/// <summary>
	/// Returns a new object each time, so callers cannot change the stored state through it.
	/// </summary>
	public IXmlSerializable GetDefaultSaveElements()
	{
		return new PosRueSaveElementsObject();
	}

	public IXmlSerializable GetSaveElements()
	{
		return SaveElements;
	}

	/// <summary>
	/// A null argument resets to defaults; an object of any other IXmlSerializable type fails the
	/// cast and throws InvalidCastException.
	/// </summary>
	public void SetSaveElements(IXmlSerializable saveElementsObject)
	{
		if (saveElementsObject == null)
		{
			SaveElements = new PosRueSaveElementsObject();
		}
		else
		{
			SaveElements = (PosRueSaveElementsObject)saveElementsObject;
		}
	}
}
[Serializable]
public class PosRueSaveElementsObject : IXmlSerializable
{
	public int browserSearchCategoryIndex;

	public List<int> browserSearchIndices;

	public bool gotoLastSearchResults;

	public bool hintsEnabled;

	public bool mainInventoryTutorialShown;

	public bool lookInventoryTutorialShown;

	public bool handInventoryTutorialShown;

	public bool combineInventoryTutorialShown;

	public string selectedSong;

	/// <summary>
	/// These values are what GetDefaultSaveElements and a null SetSaveElements produce, and they
	/// are passed as fallbacks in Deserialize.
	/// </summary>
	public PosRueSaveElementsObject()
	{
		browserSearchCategoryIndex = -1;
		browserSearchIndices = new List<int>();
		gotoLastSearchResults = false;
		hintsEnabled = false;
		mainInventoryTutorialShown = false;
		lookInventoryTutorialShown = false;
		handInventoryTutorialShown = false;
		combineInventoryTutorialShown = false;
		selectedSong = null;
	}

	/// <summary>
	/// Every name written here must match the name read in Deserialize, or that field will not
	/// round-trip.
	/// </summary>
	public void Serialize(XmlElement e)
	{
		PosXml.WriteInt(e, "browserSearchCategoryIndex", browserSearchCategoryIndex);
		PosXml.WriteObject(e, "browserSearchIndices", browserSearchIndices);
		PosXml.WriteBool(e, "gotoLastSearchResults", gotoLastSearchResults);
		PosXml.WriteBool(e, "hintsEnabled", hintsEnabled);
		PosXml.WriteBool(e, "mainInventoryTutorialShown", mainInventoryTutorialShown);
		PosXml.WriteBool(e, "lookInventoryTutorialShown", lookInventoryTutorialShown);
		PosXml.WriteBool(e, "handInventoryTutorialShown", handInventoryTutorialShown);
		PosXml.WriteBool(e, "combineInventoryTutorialShown", combineInventoryTutorialShown);
		PosXml.WriteParameter(e, "selectedSong", selectedSong);
	}

	/// <summary>
	/// Each read receives the field's current value as its third argument, which on a fresh object
	/// is the constructor default.
	/// </summary>
	public void Deserialize(XmlElement e)
	{
		browserSearchCategoryIndex = PosXml.ReadInt(e, "browserSearchCategoryIndex", browserSearchCategoryIndex);
		// The result is cast back to List<int>, so the entry must hold that type.
		browserSearchIndices = (List<int>)PosXml.ReadObject(e, "browserSearchIndices", browserSearchIndices);
		gotoLastSearchResults = PosXml.ReadBool(e, "gotoLastSearchResults", gotoLastSearchResults);
		hintsEnabled = PosXml.ReadBool(e, "hintsEnabled", hintsEnabled);
		mainInventoryTutorialShown = PosXml.ReadBool(e, "mainInventoryTutorialShown", mainInventoryTutorialShown);
		lookInventoryTutorialShown = PosXml.ReadBool(e, "lookInventoryTutorialShown", lookInventoryTutorialShown);
		handInventoryTutorialShown = PosXml.ReadBool(e, "handInventoryTutorialShown", handInventoryTutorialShown);
		combineInventoryTutorialShown = PosXml.ReadBool(e, "combineInventoryTutorialShown", combineInventoryTutorialShown);
		selectedSong = PosXml.ReadParameter(e, "selectedSong", selectedSong);
	}
}
