/*
 * Static registry of friends, grouped by network type. Initialize must run exactly once before any
 * add or lookup, because it creates the Email, Facebook and Twitter lists that AddFriend and
 * GetFriend index directly; a second call throws on duplicate keys. GetData writes contacts as
 * lines that AddFriend(columns) reads back.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendData {
	private static Dictionary<UserProfile.UserTypes, List<Friend>> friends = new Dictionary<UserProfile.UserTypes, List<Friend>>();
	public static Dictionary<UserProfile.UserTypes, List<Friend>> Friends {
		get { return friends; }
	}


	public static void Initialize() {
		friends.Add(UserProfile.UserTypes.Email, new List<Friend>());
		friends.Add(UserProfile.UserTypes.Facebook, new List<Friend>());
		friends.Add(UserProfile.UserTypes.Twitter, new List<Friend>());
	}

	/// <summary>
	/// Nothing checks for duplicates: adding the same id twice stores two entries, and GetFriend
	/// returns the first.
	/// </summary>
	public static void AddFriend(UserProfile.UserTypes userType, string id, string displayName, string imageURL) {
		friends[userType].Add(new Friend(userType, id, displayName, imageURL));
	}

	public static void AddFriend(string[] columns) {
		Friend newFriend = new Friend(columns);
		friends[newFriend.UserType].Add(newFriend);
	}

	public static Friend GetFriend(UserProfile.UserTypes userType, string id) {
		foreach(Friend friend in friends[userType])
			if(friend.ID == id)
				return friend;

		return null;
	}

	/// <summary>
	/// Each contact becomes one line such as "\nFriend|TYPE=2,ID=..,NAME=..,IMAGE=..", where 2 is
	/// Facebook's value in UserTypes. Non-contacts are left out.
	/// </summary>
	public static string GetData() {
		string data = string.Empty;
		
		foreach(List<Friend> friendList in friends.Values)
			foreach(Friend friend in friendList)
			if(friend.IsContact) {
				data += "\nFriend|";
				data += "TYPE="+(int)friend.UserType;
				data += ",ID="+friend.ID;
				data += ",NAME="+friend.DisplayName;
				data += ",IMAGE="+friend.ImageURL;
				}

		return data;
	}
}
