/*
 * Converts an orthographic camera size plus an offset into world-space screen corners, refreshing
 * the static aspect ratio from Screen before each corner is computed.
 */
using UnityEngine;

public class CameraSettings 
{

	private static Camera gameCamera;
	public static Camera GameCamera
	{
		get{return gameCamera;}
		set{gameCamera = value;}
	}
	
	private static float resolution;
	private static float baseResolution = 0.75f;
	private static float resolutionDiff;
	public static float ResolutionDiff
	{
		get{return resolutionDiff;}
	}
	
	public static void SetResolution()
	{
		resolution = (float)Screen.width / (float)Screen.height;
		// Aspect relative to 0.75: a 1080x1920 screen gives 0.5625 / 0.75 = 0.75.
		resolutionDiff = resolution / baseResolution;
	}
	
	public static Vector2 TopLeft(float orthographicSize, float x, float y)
	{
		SetResolution();
		return new Vector2(-(orthographicSize * resolution) + x, orthographicSize + y);
	}
	
	public static Vector2 BottomRight(float orthographicSize, float x, float y)
	{
		SetResolution();
		return new Vector2(orthographicSize * resolution + x, -orthographicSize + y);
	}
	
	public static Vector2 ScreenSize(float orthographicSize, float x, float y)
	{
		// Width is 2 * size * aspect and height comes out negative: size 5 at aspect 0.5 gives (5,
		// -10).
		return BottomRight(orthographicSize, x, y) - TopLeft(orthographicSize, x, y);
	}
}
