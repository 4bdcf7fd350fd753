using UnityEngine;

public class WebviewButton : MonoBehaviour
{
	public string URL;
	
	public WebviewButton()
	{
	}
	
	/// <summary>
	/// The click opens the URL set on this component.
	/// </summary>
	void OnClick()
	{
		PlatformUtility.OpenURL(URL);
	}
}
