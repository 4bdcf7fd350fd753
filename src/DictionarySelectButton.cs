/*
 * One language choice in the InviteMenu's dictionary list. Initialize maps a localization language
 * index to a dictionary, shows its name and flag, picks the normal or inverted button style and
 * presses the button if it matches the InviteMenu's current dictionary. Down switches the Selected
 * and UnSelected visuals and shifts the content, and OnClick passes a new choice to the
 * InviteMenu.
 */
using UnityEngine;

public class DictionarySelectButton : MonoBehaviour
{
  [SerializeField]
  private UISprite flag;
  [SerializeField]
  private UILabel label;
  [SerializeField]
  private GameObject normalButton;
  [SerializeField]
  private GameObject invertButton;
  private Transform currentButton;

  private int dictionary;
  private int languageIndex;

  [SerializeField]
  private Vector3 downOffset = new Vector3(0f, -10f, 0f);

  public int Dictionary
  {
    get
    {
      return this.dictionary;
    }
  }

  public int LanguageIndex
  {
    get
    {
      return this.languageIndex;
    }
  }

  public void Initialize(int _languageIndex)
  {
    this.languageIndex = _languageIndex;
    // Requires the localization language name to appear in WordDictionaryData.DictionaryNames.
    this.dictionary = WordDictionaryData.DictionaryNames.IndexOf(Localization.instance.languages[this.languageIndex].name);
    this.label.text = WordDictionaryData.DictionaryNames[this.dictionary];
    this.flag.spriteName = "flag_" + label.text.ToLower();

    // Even indices use the normal style and odd ones the inverted style, so the styles alternate
    // down the list.
    if (_languageIndex % 2 == 0)
    {
      currentButton = normalButton.transform;
      normalButton.SetActive(true);
      invertButton.SetActive(false);
      currentButton.FindChild("Selected").gameObject.SetActive(false);
    }
    else
    {
      currentButton = invertButton.transform;
      normalButton.SetActive(false);
      invertButton.SetActive(true);
      currentButton.FindChild("Selected").gameObject.SetActive(false);
    }

    Down((MenuManager.Instance.MenuScripts["InviteMenu"] as InviteMenu).Dictionary == this.dictionary);
  }

  public void Down(bool isDown)
  {
    currentButton.FindChild("Selected").gameObject.SetActive(isDown ? true : false);
    currentButton.FindChild("UnSelected").gameObject.SetActive(isDown ? false : true);

    // Shifts every child of the sibling Content by downOffset when pressed and back when released;
    // with the default offset, a press moves the content 10 down. Repeated calls with the same
    // value keep adding up.
    foreach(Transform t in currentButton.parent.FindChild("Content"))
    {
      t.localPosition += isDown ? downOffset : downOffset * -1f;
    }
  }

  public void OnClick()
  {
    // Clicking the dictionary that is already chosen does nothing.
    if ((MenuManager.Instance.MenuScripts["InviteMenu"] as InviteMenu).Dictionary != this.dictionary)
    {
      (MenuManager.Instance.MenuScripts["InviteMenu"] as InviteMenu).UpdateDictionary(this.dictionary);
    }
  }
}
