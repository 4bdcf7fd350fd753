/*
 * Holds one character of the jump slider, along with its label, hit box and the friend button it
 * jumps to.
 */
using UnityEngine;

public class FacebookSliderObject : MonoBehaviour
{
    private FacebookInviteButton anchor;
    public FacebookInviteButton Anchor { get { return anchor; } }
    private UILabel label;
    public UILabel Label { get { return label; } }

    private BoxCollider boxCollider;
    public BoxCollider BoxCollider { get { return boxCollider; } }

    private char character = '#';

    public void Initialize(char _character)
    {
        character = _character;
        label = transform.FindChild("Label").GetComponent<UILabel>();

        boxCollider = GetComponent<BoxCollider>();
        // The box is as tall as the label and twice its x scale wide, centred half a label height
        // down. Its 5000 depth lets the projected touch point fall inside whatever its z.
        boxCollider.center = new Vector3(0f, label.cachedTransform.localScale.y * -0.5f, 0f);
        boxCollider.size = new Vector3(label.cachedTransform.localScale.x * 2, label.cachedTransform.localScale.y, 5000f);

        label.text = character.ToString();
    }

    public void SetAnchor(FacebookInviteButton _anchor)
    {
        anchor = _anchor;

        // Only a null anchor changes the look; setting a real anchor afterwards does not restore
        // the color or re-enable the collider.
        if (_anchor == null)
        {
            label.color = Color.gray;
            boxCollider.enabled = false;
        }
    }

    public void Down(bool isDown)
    {
        // Highlighting puts an NGUI color tag before the character, and releasing restores the
        // plain character.
        label.text = isDown ? "[D46000]" + character.ToString() : character.ToString();
    }
}
