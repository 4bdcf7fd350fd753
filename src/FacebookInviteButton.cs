/*
 * Represents one Facebook friend row in the invite list. Initialize fills the name, the crown and
 * the alternating background, and hands the row to the shared scroll panel. UpdateImage pulls the
 * friend's picture from the image system once it is available. A click opens a new game session
 * with that friend unless the current menu is busy.
 */
using UnityEngine;

public class FacebookInviteButton : MonoBehaviour
{
    [SerializeField]
    private GameObject normalBackground;
    [SerializeField]
    private GameObject invertBackground;
    [SerializeField]
    private UILabel nameLabel;
    [SerializeField]
    private UITexture image;
    [SerializeField]
    private GameObject crown;
    [SerializeField]
    private UIDraggablePanel panel;

    private Transform cachedTransform;

    private Friend friend;
    public Transform CachedTransform { get { return cachedTransform; } }

    public void Initialize(Friend _friend, int _index)
    {
        cachedTransform = transform;

        friend = _friend;

        // The crown is only ever switched on here; a row that is not Installed keeps whatever
        // state the prefab had.
        if (friend.Installed)
            crown.SetActive(true);

        nameLabel.text = FormatString.FormatPlayerName(nameLabel.font, 60, friend.DisplayName);
        // Even indexes show the normal background and odd ones the inverted one (index 3 →
        // inverted). A negative index gives -1 and shows neither.
        normalBackground.SetActive(_index % 2 == 0);
        invertBackground.SetActive(_index % 2 == 1);

        // Lets drags on this row scroll the shared friends panel.
        GetComponent<UIDragPanelContents>().draggablePanel = panel;
    }

    public void UpdateImage()
    {
        image.mainTexture = GameManager.Instance.ImageSystem.GetImage(friend.ImageURL);

        // Turning the object off and on again makes it run its disable and enable handling with
        // the new texture. This happens only when it is already visible in the hierarchy.
        if (image.transform.gameObject.activeInHierarchy)
        {
            image.transform.gameObject.SetActive(false);
            image.transform.gameObject.SetActive(true);
        }
    }

    public void OnClick()
    {
        // Ignored while the current menu is handling a request; otherwise the session uses
        // InviteMenu's Dictionary and this friend's ID, name and image URL.
        if (!MenuManager.Instance.CurrentMenu.HandlingRequest)
            GameManager.Instance.SessionSystem.CreateSession(
                ((InviteMenu)MenuManager.Instance.MenuScripts["InviteMenu"]).Dictionary,
                UserProfile.UserTypes.Facebook,
                friend.ID,
                friend.DisplayName,
                friend.ImageURL);
    }
}
