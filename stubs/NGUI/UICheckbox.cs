// Stand-in for NGUI's UICheckbox: a toggle that tells its receiver the new state, with the project's
// SuppressedEventSet, which sets the state without telling anyone.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	bool mChecked;

	/// <summary>Gets the message functionName with the new state; its own object when left null.</summary>
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (mChecked == value) return;
			mChecked = value;
			if (string.IsNullOrEmpty(functionName)) return;
			GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
			receiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void SuppressedEventSet(bool state) { mChecked = state; }

	/// <summary>A tap toggles it, unless it is disabled.</summary>
	void OnClick() { if (enabled) isChecked = !isChecked; }
}
