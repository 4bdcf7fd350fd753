/*
 * Friend holds one social contact: network type, id, display name and picture URL, plus flags for
 * whether the app is installed and whether the contact is saved. It is built either from network
 * data or from the saved "KEY=value" columns that FriendData.GetData writes. FriendComparer orders
 * friends by display name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Friend {
	private UserProfile.UserTypes userType;
	public UserProfile.UserTypes UserType {
		get { return userType; }
	}

	private string id = string.Empty;
	public string ID {
		get { return id; }
	}

	private string displayName = string.Empty;
	public string DisplayName {
		get { return displayName; }
	}

	private string imageURL = string.Empty;
	public string ImageURL {
		get { return imageURL; }
	}


	private bool installed = false;
	public bool Installed {
		get { return installed; }
		set { installed = value; }
	}

	private bool isContact = false;
	public bool IsContact {
		get { return isContact; }
		set { isContact = value; }
	}

	private bool firstIndex;
	public bool FirstIndex {
		get { return firstIndex; }
		set { firstIndex = value; }
	}

	public Friend(UserProfile.UserTypes _userType, string _id, string _displayName, string _imageURL) {
		userType = _userType;
		id = _id;
		displayName = _displayName;
		imageURL = _imageURL;
	}

	/// <summary>
	/// Each column is "KEY=value", split at the first '=' only, so a value that contains '=' (such
	/// as a URL query) stays whole. Unknown keys are ignored, and TYPE holds the enum's integer
	/// value.
	/// </summary>
	public Friend(string[] columns) {
		// Only contacts are saved, so a saved friend is one.
		isContact = true;
		foreach(string column in columns) {
			string[] data = column.Split(new char[]{'='}, 2);
			switch(data[0]) {
				case "TYPE":
					userType = (UserProfile.UserTypes)HandleData.StringToInt(0, data[1]);
					break;
				case "ID":
					id = data[1];
					break;
				case "NAME":
					displayName = data[1];
					break;
				case "IMAGE":
					imageURL = data[1];
					break;
			}
		}
	}
}

public class FriendComparer : IComparer<Friend> {
	private static Friend f1;
	private static Friend f2;

	/// <summary>
	/// Uses culture-sensitive string.Compare on DisplayName, so sorting with this comparer puts
	/// friends in alphabetical order. The static fields only hold the last pair compared.
	/// </summary>
	public int Compare(Friend a, Friend b) {
		f1 = a as Friend;
		f2 = b as Friend;
		return string.Compare(f1.DisplayName, f2.DisplayName);
	}
}
