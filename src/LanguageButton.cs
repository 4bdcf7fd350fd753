using UnityEngine;

/// <summary>
/// One language in LanguageSelectMenu; its object is named after the language.
/// </summary>
public class LanguageButton : MonoBehaviour
{
	private string language;

	public void Initialize(string _language)
	{
		language = _language;

		transform.FindChild("Label").GetComponent<UILabel>().text = language;
	}

	public void Down(bool isDown)
	{
		transform.FindChild("Selected").gameObject.SetActive(isDown);
	}

	public void OnClick()
	{
		((LanguageSelectMenu)MenuManager.Instance.MenuScripts["LanguageSelectMenu"]).SelectLanguage(language);
	}
}
