/*
 * Maps Unity's runtime platform to a coarse device enum once at start-up and exposes category
 * flags derived from it; Initialize must run before the flags reflect the real platform.
 */
using UnityEngine;

public class DeviceData
{
	public enum Devices
	{
		EDITOR = 0,
		WINDOWS = 1,
		OSX = 2,
		IPHONE = 3,
		IPAD = 4,
		ANDROID_PHONE = 5,
		ANDROID_TABLET = 6,
		WEBPLAYER = 7,
		FLASH = 8
	}
	
	private static Devices device = Devices.EDITOR;
	public static Devices Device{get{return device;}}
	
	/// <summary>
	/// EDITOR belongs to no category, so every one of these flags is false in the editor.
	/// </summary>
	public static bool Desktop{get{return (device == Devices.WINDOWS || device == Devices.OSX) ? true : false;}}
	public static bool Mobile{get{return (device == Devices.ANDROID_PHONE || device == Devices.IPHONE) ? true : false;}}
	/// <summary>
	/// Tablet is false for every platform Initialize handles, since it never assigns IPAD or
	/// ANDROID_TABLET.
	/// </summary>
	public static bool Tablet{get{return (device == Devices.ANDROID_TABLET || device == Devices.IPAD) ? true : false;}}
	public static bool Web{get{return (device == Devices.WEBPLAYER || device == Devices.FLASH) ? true : false;}}
	public static bool iOS{get{return (device == Devices.IPHONE || device == Devices.IPAD) ? true : false;}}
	public static bool Android{get{return (device == Devices.ANDROID_TABLET || device == Devices.ANDROID_PHONE) ? true : false;}}
	
	public static void Initialize()
	{
		// Platforms with no case keep the previous value, EDITOR by default.
		switch(Application.platform)
		{
			case RuntimePlatform.OSXEditor: device = Devices.EDITOR; break;
			case RuntimePlatform.WindowsEditor: device = Devices.EDITOR; break;
			
			case RuntimePlatform.WindowsPlayer: device = Devices.WINDOWS; break;
			case RuntimePlatform.OSXPlayer: device = Devices.OSX; break;
			
			// Every iOS device maps to IPHONE, as every Android device maps to ANDROID_PHONE below.
			case RuntimePlatform.IPhonePlayer: device = Devices.IPHONE; break;
			
			case RuntimePlatform.Android: device = Devices.ANDROID_PHONE; break;
			
			case RuntimePlatform.OSXWebPlayer: device = Devices.WEBPLAYER; break;
			// Both web players collapse to one value, so Web cannot tell the host OS apart.
			case RuntimePlatform.WindowsWebPlayer: device = Devices.WEBPLAYER; break;
			
			case RuntimePlatform.FlashPlayer: device = Devices.FLASH; break;
		}
	}
}
