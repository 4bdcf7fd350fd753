using UnityEngine;

/// <summary>
/// Follows the touch on the screen (one finger: multi-touch is off). A touch that begins on a
/// keyboard, game or ghost tile starts that tile, and its end stops the same tile.
/// </summary>
public class InputSystem : MonoBehaviour
{
	private static readonly System.Type[] tileTypes = { typeof(KeyboardTile), typeof(GameTile), typeof(GhostTile) };

	/// <summary>
	/// Slot 0 holds the current or last touch; a script that has handled an ended touch sets it to
	/// null.
	/// </summary>
	private TouchData[] touches = new TouchData[1];
	public TouchData[] Touches { get { return touches; } }

	private GameObject touchedTile;

	public bool TouchingScreen()
	{
		return Input.touchCount > 0 && Input.GetTouch(0).phase != TouchPhase.Ended && Input.GetTouch(0).phase != TouchPhase.Canceled;
	}

	public bool TouchEnded()
	{
		return touches[0] != null && touches[0].TouchEnded;
	}

	private void Update()
	{
		if (Input.touchCount == 0)
			return;

		Touch touch = Input.GetTouch(0);
		switch (touch.phase)
		{
			case TouchPhase.Began:
				touches[0] = new TouchData();
				touches[0].InitTouchData(touch);
				touchedTile = TileAt(touch.position);
				if (touchedTile != null)
					touchedTile.SendMessage("StartTouch", SendMessageOptions.DontRequireReceiver);
				break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				if (touches[0] != null)
				{
					touches[0].UpdateTouchData(touch);
					touches[0].TouchEnded = true;
				}
				if (touchedTile != null)
					touchedTile.SendMessage("StopTouch", SendMessageOptions.DontRequireReceiver);
				touchedTile = null;
				break;
			default:
				if (touches[0] != null)
					touches[0].UpdateTouchData(touch);
				break;
		}
	}

	/// <summary>
	/// The tile whose collider lies under the screen position, seen through any camera.
	/// </summary>
	private GameObject TileAt(Vector3 position)
	{
		foreach (Camera camera in FindObjectsOfType(typeof(Camera)))
		{
			Vector3 point = camera.ScreenToWorldPoint(position);
			foreach (System.Type type in tileTypes)
			{
				foreach (Component tile in FindObjectsOfType(type))
				{
					foreach (Collider tileCollider in tile.GetComponents<Collider>())
					{
						Bounds bounds = tileCollider.bounds;
						point.z = bounds.center.z;
						if (tileCollider.enabled && bounds.Contains(point))
							return tile.gameObject;
					}
				}
			}
		}

		return null;
	}
}
