/*
 * Builds the vertical '#'/A–Z index beside the Facebook friend list and turns finger drags over it
 * into jumps through the list. Initialize creates and stacks one FacebookSliderObject per
 * character. SetAnchors links each one to its first friend button. While the screen is touched,
 * Update projects the touch into the UI camera's world space and highlights the entry under it.
 * When an entry with an anchor is newly entered, it calls FacebookInviteMenu.MoveToAnchor.
 */
using System.Collections.Generic;
using UnityEngine;

public class FacebookSlider : MonoBehaviour
{
    [SerializeField]
    private GameObject sliderObjectPrefab;

    /// <summary>
    /// Starts at 0, so the '#' entry counts as already selected and touching it first does not
    /// scroll.
    /// </summary>
    private int selection;
    private Camera uiCamera;

    private bool initialized;

    private char[] input = "#ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
    private List<FacebookSliderObject> sliderObjects = new List<FacebookSliderObject>();

    public void Initialize(Camera _uiCamera)
    {
        uiCamera = _uiCamera;

        for (int i = 0; i < input.Length; i++)
        {
            GameObject slider = (GameObject)Instantiate(sliderObjectPrefab);
            slider.name = FormatString.FormatObjectID(i) + "_" + slider.name;

            Vector3 scale = slider.transform.position;
            Quaternion rotation = slider.transform.rotation;
            Vector3 parentScale = slider.transform.localScale;
            slider.transform.parent = transform;
            // Each entry moves down by one label height per index. For example, with a label
            // height of 30, entry 2 sits 60 below the prefab position.
            slider.transform.localPosition = scale - new Vector3(0f, slider.transform.FindChild("Label").transform.localScale.y * i, 0f);
            slider.transform.localRotation = rotation;
            slider.transform.localScale = parentScale;

            sliderObjects.Add(slider.GetComponent<FacebookSliderObject>());
            sliderObjects[sliderObjects.Count - 1].Initialize(input[i]);
        }

        initialized = true;
    }

    public void SetAnchors(Dictionary<char, FacebookInviteButton> anchors)
    {
        for (int i = 0; i < input.Length; i++)
            sliderObjects[i].SetAnchor(anchors.ContainsKey(input[i]) ? anchors[input[i]] : null);
    }

    private void Update()
    {
        if (initialized && GameManager.Instance.InputSystem.TouchingScreen())
        {
            Vector3 position = UnityPositionToNGUIPosition(Input.mousePosition);

            for (int i = 0; i < sliderObjects.Count; i++)
                if (sliderObjects[i].BoxCollider.bounds.Contains(position))
                {
                    if (selection != i)
                    {
                        sliderObjects[selection].Down(false);
                        sliderObjects[i].Down(true);
                        selection = i;

                        if (sliderObjects[selection].Anchor != null)
                            ((FacebookInviteMenu)MenuManager.Instance.MenuScripts["FacebookInviteMenu"]).MoveToAnchor(sliderObjects[selection].Anchor);
                    }

                    break;
                }
        }
    }

    public Vector3 UnityPositionToNGUIPosition(Vector3 position)
    {
        // The touch is first turned into viewport coordinates and clamped to 0–1, so a touch
        // beyond the screen edge maps onto the edge.
        position = new Vector3(Mathf.Clamp01(position.x / Screen.width), Mathf.Clamp01(position.y / Screen.height), 0);
        position = uiCamera.ViewportToWorldPoint(position);
        
        return position;
    }
}
