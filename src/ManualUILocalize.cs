using UnityEngine;

/// <summary>
/// Localizes its label only when asked, for labels whose key the code changes.
/// </summary>
public class ManualUILocalize : MonoBehaviour
{
	public string key;

	public void Localize()
	{
		GetComponent<UILabel>().text = Localization.instance.Get(key);
	}
}
