/*
 * Opens the URL set on this component through PlatformUtility when the object receives OnClick.
 */
using UnityEngine;

public class WebViewButton : MonoBehaviour
{
	public string URL;
	
	void OnClick()
	{
		PlatformUtility.OpenURL(URL);
	}
}
