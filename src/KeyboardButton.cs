using UnityEngine;

/// <summary>
/// One keyboard layout in KeyboardSelectMenu; its object is named after the layout.
/// </summary>
public class KeyboardButton : MonoBehaviour
{
	private KeyboardData.KeyboardTypes keyboardType;

	public void Initialize(KeyboardData.KeyboardTypes _keyboardType)
	{
		keyboardType = _keyboardType;

		transform.FindChild("Label").GetComponent<UILabel>().text = keyboardType.ToString();
	}

	public void Down(bool isDown)
	{
		transform.FindChild("Selected").gameObject.SetActive(isDown);
	}

	public void OnClick()
	{
		((KeyboardSelectMenu)MenuManager.Instance.MenuScripts["KeyboardSelectMenu"]).SelectKeyboard(keyboardType);
	}
}
