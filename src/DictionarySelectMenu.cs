/*
 * Menu offering one button per localization language, with the pressed state following the chosen
 * dictionary. Initialize builds the buttons under a holder, then places and sizes the panel from
 * the number of dictionary names and stores that position as contentPosition. UpdateDictionary
 * releases the old button and presses the new one, and Back swipes to InviteMenu.
 */
using UnityEngine;
using System.Collections.Generic;

public class DictionarySelectMenu : Menu 
{
	[SerializeField]
	private GameObject				dictionaryButtonPrefab = null;
	[SerializeField]
	private GameObject				dictionaryButtonHolder = null;
	
	[SerializeField]
	private Transform				dictionaryPanel = null;
	
	private List<DictionarySelectButton>	dictionaryButtons = new List<DictionarySelectButton>();

	#region Accessors
	public List<DictionarySelectButton> DictionaryButtons { get { return dictionaryButtons; } }
	#endregion

	protected override void Initialize()
	{
		if(!initialized)
		{
			base.Initialize();
			
			for (int i=0; i<Localization.instance.languages.Length; i++) 
			{
				GameObject dictionaryButton = (GameObject)Instantiate(dictionaryButtonPrefab);
				dictionaryButton.name = i + "_" + dictionaryButton.name;
				
				Vector3 initPosition = dictionaryButton.transform.position;
				Quaternion initRotation = dictionaryButton.transform.rotation;
				Vector3 initScale = dictionaryButton.transform.localScale;
				
				// Assigning transform.parent keeps the world transform, so the prefab's position,
				// rotation and scale are reapplied as local values under the holder.
				dictionaryButton.transform.parent = dictionaryButtonHolder.transform;
				dictionaryButton.transform.localPosition = initPosition;
				dictionaryButton.transform.localRotation = initRotation;
				dictionaryButton.transform.localScale = initScale;
				
				dictionaryButtons.Add(dictionaryButton.GetComponent<DictionarySelectButton>());
				dictionaryButtons[i].Initialize(i);
			}
			
			// Adjust Panel
			dictionaryPanel.localPosition = new Vector3(0, 86.666664f * WordDictionaryData.DictionaryNames.Count, 0);
			// With three dictionary names the panel sits near y 260 and the background is 40 + 3 ×
			// 240 = 760 units tall.
			dictionaryPanel.FindChild("BG").localScale = new Vector3(1010, 40 + (WordDictionaryData.DictionaryNames.Count * 240), 1);
			dictionaryPanel.FindChild("TABLE").GetComponent<UITable>().Reposition();
			
			contentPosition = dictionaryPanel.localPosition;
		}
	}
	
	public void UpdateDictionary(int oldDictionary, int newDictionary)
	{
		foreach (var button in dictionaryButtons) 
		{
			if(button.Dictionary == oldDictionary)
			{
				// When old and new match, the button is released and then pressed again, so it
				// ends pressed.
				button.Down(false);
			}
			
			if(button.Dictionary == newDictionary)
			{
				button.Down(true);
			}
		}
	}

	public override void Back()
	{
		MenuManager.Instance.ChangeMenu(
		                                MenuManager.Instance.MenuScripts["InviteMenu"],
		                                MenuManager.TransitionTypes.SWIPE_RIGHT,
		                                MenuManager.DisableTypes.DISABLE,
		                                MenuManager.EnableTypes.ENABLE
		                                );
	}
}
