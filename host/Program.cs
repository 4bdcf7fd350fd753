using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: plays Unity's part and no more. It loads the scene, runs frames, and passes each line
/// typed on standard input to the game as a tap, a text or a key (see README).
/// </summary>
public static class Program
{
	private const float FRAME = 1f / 30f;

	private static Menu shownMenu;
	private static readonly Dictionary<Menu, string> shownPopups = new Dictionary<Menu, string>();

	public static int Main(string[] args)
	{
		if (args.Length == 2 && args[0] == "--build-dictionaries")
			return DictionaryBuilder.Build(args[1]);

		Scene.Load();
		Settle(2f);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			Run(line);
		}
		Engine.Quit();
		return 0;
	}

	/// <summary>
	/// One input line: wait, show, key, type, or a tap.
	/// </summary>
	public static void Run(string line)
	{
		string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		switch (words[0])
		{
			case "wait":
				Settle(float.Parse(words[1], CultureInfo.InvariantCulture));
				return;
			case "show":
				// "show BaseElements" (any menu's name) shows that menu, e.g. the credits in the top bar.
				Menu menu = CurrentScreen();
				if (words.Length > 1 && !MenuManager.Instance.MenuScripts.TryGetValue(words[1], out menu))
					Console.WriteLine("(no screen named " + words[1] + ")");
				else
					Show(menu);
				return;
			case "key":
				foreach (string key in line.Split(' ').Skip(1).Where(k => k.Length > 0))
				{
					Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), key, true));
					Frames(2);
				}
				break;
			case "type":
				TypeText(words[1], words.Length > 2 ? words[2] : "");
				break;
			case "pull":
				Pull(CurrentScreen().transform);
				break;
			case "touch":
				TouchAt(words[1]);
				break;
			default:
				Tap(words[0]);
				break;
		}
		Settle(0.5f);
	}

	/// <summary>
	/// The screen the player sees: an open popup, else the current menu.
	/// </summary>
	private static Menu CurrentScreen()
	{
		MenuManager menus = MenuManager.Instance;
		foreach (Menu popup in new Menu[] { menus.ConfirmPopup, menus.Popup, menus.LargePopup })
			if (popup != null && popup.gameObject.activeSelf)
				return popup;
		return menus.CurrentMenu;
	}

	/// <summary>
	/// A tap sends a button's message to the screen, or OnClick to a named object under it
	/// ("Object" or "Object.Message").
	/// </summary>
	private static void Tap(string name)
	{
		Menu screen = CurrentScreen();
		string[] parts = name.Split('.');
		if (parts.Length == 1 && HasMethod(screen.gameObject, name))
		{
			screen.SendMessage(name);
			return;
		}
		if (parts.Length == 1 && screen != MenuManager.Instance.CurrentMenu && HasMethod(MenuManager.Instance.CurrentMenu.gameObject, name))
		{
			MenuManager.Instance.CurrentMenu.SendMessage(name);
			return;
		}
		// Else an object of the scene's root, as a button's message target (the "Tutorial" object).
		Transform target = Find(screen.transform, parts[0]) ?? Find(MenuManager.Instance.CurrentMenu.transform, parts[0])
			?? Engine.Roots.FirstOrDefault(g => g.name == parts[0] && g.activeInHierarchy)?.transform;
		if (target == null)
			Console.WriteLine("(nothing to tap named " + name + ")");
		else
			target.gameObject.SendMessage(parts.Length > 1 ? parts[1] : "OnClick", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// A finger pulls the screen's list down past its top as far as it springs, then lets go; the
	/// list notes how far past the top it went, as the project's NGUI does while it is dragged.
	/// </summary>
	private static void Pull(Transform screen)
	{
		UIDraggablePanel list = screen.GetComponentsInChildren<UIDraggablePanel>().FirstOrDefault();
		if (list == null)
		{
			Console.WriteLine("(no list to pull)");
			return;
		}
		for (int i = 1; i <= 10; i++)
		{
			list.LastTopSpringConstraint = list.topSpringConstraint * i / 10f;
			Engine.Touch(Vector2.zero, i == 1 ? TouchPhase.Began : TouchPhase.Moved);
			Frames(1);
		}
		Engine.Touch(Vector2.zero, TouchPhase.Ended);
		Frames(1);
	}

	/// <summary>
	/// A finger touches the screen where the menu's camera shows the object (its collider's centre if it has
	/// one), holds it there a few frames, and lets go.
	/// </summary>
	private static void TouchAt(string name)
	{
		Menu screen = CurrentScreen();
		Transform target = Find(screen.transform, name);
		if (target == null)
		{
			Console.WriteLine("(nothing to touch named " + name + ")");
			return;
		}
		Collider collider = target.GetComponents<Collider>().FirstOrDefault();
		Vector3 place = screen.MenuCamera.GetComponent<Camera>().WorldToScreenPoint(collider != null ? collider.bounds.center : target.position);
		for (int i = 0; i < 4; i++)
		{
			Engine.Touch(place, i == 0 ? TouchPhase.Began : i < 3 ? TouchPhase.Stationary : TouchPhase.Ended);
			Frames(1);
		}
	}

	/// <summary>
	/// Text typed into an input field, named by the menu's field or by its object.
	/// </summary>
	private static void TypeText(string name, string text)
	{
		Menu screen = CurrentScreen();
		FieldInfo field = screen.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		UIInput input = field?.GetValue(screen) as UIInput;
		if (input == null)
			input = Find(screen.transform, name)?.GetComponents<UIInput>().FirstOrDefault();
		if (input == null)
			Console.WriteLine("(no input field named " + name + ")");
		else
		{
			// Typing selects the field; the tap that ends it deselects it.
			input.selected = true;
			Frames(1);
			input.text = text;
			Frames(1);
			input.selected = false;
		}
	}

	private static bool HasMethod(GameObject gameObject, string name)
	{
		return gameObject.GetComponents<MonoBehaviour>().Any(c => c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null);
	}

	/// <summary>
	/// The first active object of that name under the parent; "Slot/Button" names one under another.
	/// </summary>
	private static Transform Find(Transform parent, string name)
	{
		int slash = name.IndexOf('/');
		if (slash > 0)
		{
			Transform outer = Find(parent, name.Substring(0, slash));
			return outer == null ? null : Find(outer, name.Substring(slash + 1));
		}
		foreach (Transform child in parent)
		{
			if (child.name == name && child.gameObject.activeInHierarchy)
				return child;
			Transform found = Find(child, name);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// Runs frames for some seconds of game time, and on while requests are in flight.
	/// </summary>
	public static void Settle(float seconds)
	{
		// What the input opened at once is seen before the next frame can close it.
		Report();
		float end = Time.time + seconds;
		int guard = 0;
		while (Time.time < end || ((Engine.PendingRequests > 0 || Loading()) && guard++ < 3000))
		{
			// Game time runs on while a reply is awaited; what the reply sets off (a popup's minimum
			// time, the next request) gets two more seconds after it, however slow the server was.
			if (Engine.PendingRequests > 0)
			{
				Thread.Sleep(2);
				end = Math.Max(end, Time.time + 2f);
			}
			Frames(1);
		}
	}

	/// <summary>
	/// The loading screen covers the menus: nothing can be tapped until it is gone.
	/// </summary>
	private static bool Loading()
	{
		LoadingScreen loading = MenuManager.Instance == null ? null : MenuManager.Instance.Transition.LoadingScreen;
		return loading != null && loading.gameObject.activeSelf;
	}

	private static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.Step(FRAME);
			Report();
		}
	}

	/// <summary>
	/// Prints each change of menu and each popup that opens, as the player would read them.
	/// </summary>
	private static void Report()
	{
		MenuManager menus = MenuManager.Instance;
		if (menus == null)
			return;
		if (menus.CurrentMenu != shownMenu)
		{
			shownMenu = menus.CurrentMenu;
			if (shownMenu != null)
				Console.WriteLine("== " + shownMenu.GetType().Name);
		}
		foreach (Menu popup in new Menu[] { menus.ConfirmPopup, menus.Popup, menus.LargePopup })
		{
			if (popup == null)
				continue;
			string text = popup.gameObject.activeSelf ? string.Join(" | ", Labels(popup.transform)) : null;
			shownPopups.TryGetValue(popup, out string shown);
			if (text != shown && text != null)
				Console.WriteLine("[" + popup.GetType().Name + "] " + text);
			shownPopups[popup] = text;
		}
	}

	private static IEnumerable<string> Labels(Transform parent)
	{
		foreach (Transform child in parent)
		{
			if (!child.gameObject.activeSelf)
				continue;
			UILabel label = child.GetComponents<UILabel>().FirstOrDefault();
			if (label != null && !string.IsNullOrEmpty(label.text))
				yield return label.text.Replace("\n", " ");
			foreach (string text in Labels(child))
				yield return text;
		}
	}

	private static void Show(Component screen)
	{
		Console.WriteLine("-- " + screen.GetType().Name);
		foreach (Transform child in screen.transform)
			ShowLabels(child, child.name);
	}

	private static void ShowLabels(Transform transform, string path)
	{
		if (!transform.gameObject.activeSelf)
			return;
		UILabel label = transform.GetComponents<UILabel>().FirstOrDefault();
		if (label != null && !string.IsNullOrEmpty(label.text))
			Console.WriteLine("  " + path + ": " + label.text.Replace("\n", " / "));
		UICheckbox checkbox = transform.GetComponents<UICheckbox>().FirstOrDefault();
		if (checkbox != null)
			Console.WriteLine("  " + path + ": " + (checkbox.isChecked ? "[x]" : "[ ]"));
		// An input field shows its text, as NGUI's label inside it would.
		UIInput input = transform.GetComponents<UIInput>().FirstOrDefault();
		if (input != null && input.text.Length > 0)
			Console.WriteLine("  " + path + ": [" + input.text + "]");
		// A sprite the code chose (a flag, an icon) shows its name.
		UISprite sprite = transform.GetComponents<UISprite>().FirstOrDefault();
		if (sprite != null && sprite.spriteName.Length > 0)
			Console.WriteLine("  " + path + ": <" + sprite.spriteName + ">");
		// A list that has scrolled shows where its view is (the centre of NGUI's clip area).
		UIDraggablePanel list = transform.GetComponents<UIDraggablePanel>().FirstOrDefault();
		if (list != null && list.panel.clipRange.y != 0)
			Console.WriteLine("  " + path + ": (scrolled to " + list.panel.clipRange.y.ToString(CultureInfo.InvariantCulture) + ")");
		foreach (Transform child in transform)
			ShowLabels(child, path + "/" + child.name);
	}
}
