/*
 * Lets the player request a password reset by email. It is opened from another menu whose email
 * field it copies in, and it writes the edited text back on Back.
 */
using UnityEngine;

public class ForgotPasswordMenu : Menu
{
    private Menu previousMenu;
    private UIInput address;
    private UIInput emailAddress;

    protected override void Initialize()
    {
        if (!initialized)
        {
            base.Initialize();

            emailAddress = content.FindChild("EMAIL_INPUT").GetComponent<UIInput>();
        }
    }
    
    public void UpdateAddress(UIInput _address)
    {
        // Initialize runs first so emailAddress exists even if this menu has not been enabled yet.
        Initialize();

        address = _address;
        emailAddress.text = address.text;
    }

    public override void Enable()
    {
        previousMenu = MenuManager.Instance.PreviousMenu;
        // The previous menu is captured before base.Enable. The third UpdateAnchors flag is true
        // only when arriving from MergeAccountMenu.
        MenuManager.Instance.BaseElements.UpdateAnchors(true, true, previousMenu == MenuManager.Instance.MenuScripts["MergeAccountMenu"]);

        base.Enable();
    }

    public override void Back()
    {
        if (!HandlingRequest)
        {
            // Writes any edit back into the source field from UpdateAddress before returning to
            // the menu that opened this one.
            address.text = emailAddress.text;
            MenuManager.Instance.ChangeMenu(previousMenu, MenuManager.TransitionTypes.SWIPE_RIGHT, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.SHOW, null, string.Empty);
        }
    }

    public void Send()
    {
        if (!HandlingRequest)
        {
            // Only an address that StringValidator accepts is sent; anything else opens the
            // invalid-email popup instead.
            if (StringValidator.IsEmailValid(emailAddress.text))
            {
                GameManager.Instance.UserSystem.RequestPassword(emailAddress.text);
            }
            else
            {
                MenuManager.Instance.OpenPopup("POPUP_INVALID_ID_TITLE", "POPUP_INVALID_EMAIL_ADDRESS_DESCRIPTION", "POPUP_BUTTON_CONTINUE", (Session)null, 0);
            }
        }
    }
}
