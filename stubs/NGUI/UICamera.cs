// Stand-in for NGUI's UICamera: the event camera of a menu, switched off and on by the game; the host delivers taps itself.
using UnityEngine;

public class UICamera : MonoBehaviour { }
