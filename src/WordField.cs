/*
 * Scores a word laid out in a row of slot tiles and checks it against the word dictionary.
 * Validate rebuilds the entry, score and valid flag from the occupied slots on each call, applying
 * the boosters held by the in-game menu; Clear resets all three.
 */
using System.Collections.Generic;

public class WordField
{
	// Variables
	private int score = 0;
	private List<SlotTile> slotTiles;
	private string entry = string.Empty;
	private InGameMenu gameMenu;
	private bool valid = false;

	// Properties
	public string Entry { get { return entry; } }
	public int Score { get { return score; } }
	public bool Valid { get { return valid; } }

	// Constructor
	public WordField(List<SlotTile> _slotTiles, InGameMenu _gameMenu)
	{
		slotTiles = _slotTiles;
		gameMenu = _gameMenu;
	}

	public void Validate(TutorialSession tutorialSession)
	{
		score = 0;
		entry = string.Empty;

		foreach (SlotTile slotTile in slotTiles)
		{
			if (slotTile.Occupied)
			{
				// Both boosters can apply to one tile and they stack: a tile scoring 3 that
				// matches both gets 3 × BOOSTER_KEYMULT × BOOSTER_SLOTMULT.
				int multiplied = slotTile.GameTileAssigned.MyTile.Score;

				// Handle Double Letter Booster
				if (gameMenu.KeyMultKeyboardTile != null)
				{
					// Applies to every unlocked tile of the chosen letter, not just one.
					if (gameMenu.KeyMultKeyboardTile.MyTile.Letter == slotTile.GameTileAssigned.MyTile.Letter && !slotTile.GameTileAssigned.IsLocked)
						multiplied = multiplied * Constants.BOOSTER_KEYMULT;
				}

				// Handle Triple Letter Booster
				if (gameMenu.SlotMultSlotIndex == slotTile.Index)
					multiplied = multiplied * Constants.BOOSTER_SLOTMULT;

				score += multiplied;
				entry+=slotTile.GameTileAssigned.MyTile.Letter;
			}
		}
		// Empty slots are skipped, so the entry is the occupied letters joined without gaps.
		valid = WordDictionaryData.IsValid(entry);

		if (tutorialSession != null && tutorialSession.TutorialEvents.Count > 0)
		{
			if (!tutorialSession.TutorialEvents[0].FeedbackPopupShown && entry == tutorialSession.TutorialEvents[0].Word)
			{
				// Show a small popup to show that the word submitted was correct
				MenuManager.Instance.OpenPopup("SESSION_TUTORIAL_WORD_CORRECT_TITLE", "SESSION_TUTORIAL_WORD_CORRECT_POPUP", "POPUP_BUTTON_CONTINUE");
				// Marked here so the popup shows only once per tutorial event.
				tutorialSession.TutorialEvents[0].FeedbackPopupShown = true;
			}
		}
	}

	public void Clear()
	{
		score = 0;
		entry = string.Empty;
		valid = false;
	}
}
