/*
 * When the C key is released, this grants the listed inventory items, forces the listed global
 * flags true or false, and one second later loads newLevel if it is not empty. Empty strings in
 * the arrays are skipped. The three counters persist between presses, so each array entry is
 * applied at most once per component lifetime, and later presses apply nothing from the arrays.
 */
using UnityEngine;

public class Cheatmode : MonoBehaviour {
	
	public string[] itemsToAdd;
	public string[] variablesToSetTrue;
	public string[] variablesToSetFalse;
	public string newLevel;
	
	/// <summary>
	/// Each counter is the next unprocessed index into its array. They are never reset, so a second
	/// press starts at the end of each array and its loop does not run.
	/// </summary>
	private int itemCount;
	private int trueCount;
	private int falseCount;
	
	private Melnoro.Gameplay.InventoryItem itemToChange;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyUp ("c"))
		{
			if(itemsToAdd.Length > 0)
			{
				AddInventory();
			}
			if(variablesToSetTrue.Length > 0)
			{
				SetVariablesTrue();
			}
			if(variablesToSetFalse.Length >0)
			{
				SetVariablesFalse();
			}
			if(newLevel != string.Empty)
			{
				// Invoke calls NewLevel by name after a one second delay, so renaming that method
				// silently stops the level load.
				Invoke ("NewLevel",1);	
			}
			
		}
	}
	
	private void AddInventory()
	{
		while(itemCount < itemsToAdd.Length)
		{
			if(itemsToAdd[itemCount] != string.Empty)
			{
				itemToChange = PosScript.GlobalContext.Get<Melnoro.Gameplay.InventoryItem>(itemsToAdd[itemCount]);
				itemToChange.SetStatus(Melnoro.Gameplay.InventoryItemStatus.Own);
			}
			itemCount++;
		}
		Melnoro.LogicManager.LogicManager.InterfaceManager.InventoryWindow.Refresh();
	}
	
	private void SetVariablesTrue()
	{
		while(trueCount < variablesToSetTrue.Length)
		{
			if(variablesToSetTrue[trueCount] != string.Empty)
			{
				if(PosScript.GlobalContext.Get<bool>(variablesToSetTrue[trueCount]) != true)
				{
					PosScript.GlobalContext.Set<bool>(variablesToSetTrue[trueCount],true);
				}
				else
				{
					Debug.Log(variablesToSetTrue[trueCount]+ " is already True");
				}
			}
			trueCount++;
		}
	}
	
	private void SetVariablesFalse()
	{
		while(falseCount < variablesToSetFalse.Length)
		{
			if(variablesToSetFalse[falseCount] != string.Empty)
			{
				if(PosScript.GlobalContext.Get<bool>(variablesToSetFalse[falseCount]) != false)
				{
					PosScript.GlobalContext.Set<bool>(variablesToSetFalse[falseCount],false);
				}
				else
				{
					Debug.Log(variablesToSetFalse[falseCount]+ " is already False");
				}
			}
			falseCount++;
		}
	}
	
	private void NewLevel()
	{
		Application.LoadLevel(newLevel);
	}
}
