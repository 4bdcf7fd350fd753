// Stand-in for part of the Unity engine: Camera, an orthographic camera of plain maths over the fixed Screen.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 1;
		float aspect { get { return (float)Screen.width / Screen.height; } }

		// Viewport (0..1) <-> world: the camera sees orthographicSize on each side of its position (times the aspect across).
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x * 2 - 1) * orthographicSize * aspect, c.y + (p.y * 2 - 1) * orthographicSize, p.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z)); }
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width, ((p.y - c.y) / orthographicSize + 1) / 2 * Screen.height, p.z);
		}
	}
}
