/*
 * Holds the current player's account: login type, per-network ids, credentials, display details,
 * stats and welcome-bonus flags. Initialize with a type and id sets the login identity, marks the
 * player logged in, applies server key/value data and saves. Initialize with only data applies
 * server data. Merge folds another account's stats into this one. SetData and GetData restore and
 * save the locally persisted subset (type, ids, alias, password, bonus flag) as "KEY=value"
 * columns.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserProfile {
	/// <summary>
	/// Friend records store a type by its integer value, Profile records by its name.
	/// </summary>
	public enum UserTypes {
		Email,
		Twitter,
		Facebook,
		Anonymous
	}

	private UserTypes userType;
	public UserTypes UserType {
		get { return userType; }
	}

	private string id = string.Empty;
	public string ID {
		get { return id; }
		set {
			id = value;
		}
	}

	private string alias = string.Empty; // Anonymous login ID / Display name
	public string Alias {
		get { return alias; }
		set {
			alias = value;
		}
	}
	/// <summary>
	/// Returns alias when one is set. Otherwise it builds an alias once and caches it: "E_"+id when
	/// id is a valid email, "T_"+id otherwise, so id "12345" gives "T_12345". Later changes to id
	/// do not refresh the cached value.
	/// </summary>
	private string tempAlias = string.Empty;
	public string TempAlias {
		get { 
			if(!string.IsNullOrEmpty(alias))
				return alias;
			
			if(!string.IsNullOrEmpty(tempAlias))
				return tempAlias;
			
			if(StringValidator.IsEmailValid(id))
				tempAlias = "E_"+id;
			else
				tempAlias = "T_"+id;

			return tempAlias;
		}
	}

	/// <summary>
	/// Stays -1 until server data supplies "userid".
	/// </summary>
	private int userID = -1;
	public int UserID {
		get { return userID; }
	}

	private string emailID = string.Empty;
	public string EmailID {
		get { return emailID; }
		set {
			emailID = value;
		}
	}

	private string facebookID = string.Empty;
	public string FacebookID {
		get { return facebookID; }
		set {
			facebookID = value;
		}
	}

	private string twitterID = string.Empty;
	public string TwitterID {
		get { return twitterID; }
		set {
			twitterID = value;
		}
	}

	private string password = string.Empty;
	public string Password {
		get { return password; }
		set {
			password = value;
		}
	}

	private string displayName = string.Empty;
	public string DisplayName {
		get {
			// An empty name falls back to id and is stored, so later changes to id do not show
			// here.
			if(displayName.Length == 0)
				displayName = id;
			return displayName;
		}
		set { displayName = value; }
	}

	private string imageURL = string.Empty;
	public string ImageURL {
		get { return imageURL; }
		set { imageURL = value; }
	}

	private int language = 0;
	public int Language {
		get { return language; }
		set { language = value; }
	}

    private string version = "PAID";
    public string Version
    {
        get { return version; }
        set { version = value; }
    }

	private int credits = 0;
	public int Credits {
		get { return credits; }
		set { credits = value; }
	}

	private int wins = 0;
	public int Wins {
		get { return wins; }
		set { wins = value; }
	}

	private int draws = 0;
	public int Draws {
		get { return draws; }
		set { draws = value; }
	}

	private int losses = 0;
	public int Losses {
		get { return losses; }
		set { losses = value; }
	}

	private int highscore = 0;
	public int Highscore {
		get { return highscore; }
		set { highscore = value; }
	}
	
	private bool loggedIn = false;
	public bool LoggedIn {
		get { return loggedIn; }
	}

	private bool firstLogin = false;
	public bool FirstLogin {
		get { return firstLogin; }
		set { firstLogin = value; }
	}

	/// <summary>
	/// Defaults to true, so a profile only becomes eligible for the bonus when server data marks
	/// the account new or a saved BONUS column says False.
	/// </summary>
	private bool receivedWelcomeBonus = true;
	public bool ReceivedWelcomeBonus {
		get { return receivedWelcomeBonus; }
		set { receivedWelcomeBonus = value; }
	}

	/// <summary>
	/// Email and Facebook logins add their login bonus to the base; Twitter and Anonymous get only
	/// the base.
	/// </summary>
	public int WelcomeBonus {
		get {
			switch(userType) {
			case UserTypes.Email:
				return Constants.WELCOME_BONUS+Constants.EMAIL_LOGIN_BONUS;
			case UserTypes.Facebook:
				return Constants.WELCOME_BONUS+Constants.FACEBOOK_LOGIN_BONUS;
			default:
				return Constants.WELCOME_BONUS;
			}
		}
	}

	public UserProfile() {
	}


	/// <summary>
	/// Copies id into the matching network id field; Anonymous sets only id. Saving comes last, so
	/// the stored record includes ids that arrived in the server data.
	/// </summary>
	public void Initialize(UserTypes _userType, string _id, Dictionary<string, object> data, string _password = "") {
		userType = _userType;
		id = _id;

		switch(userType) {
		case UserTypes.Email:
			emailID = _id;
			password = _password;
			break;
		case UserTypes.Facebook:
			facebookID = _id;
			break;
		case UserTypes.Twitter:
			twitterID = _id;
			break;
		}

		loggedIn = true;

		Initialize(data);

		HandleData.SaveGame();
	}

	public void Initialize(Dictionary<string, object> data) {
		if(data != null) {
			// Handle known keys and discard others
			foreach(KeyValuePair<string, object> element in data) {
				// Null values are skipped, so an absent field keeps its current value.
				if(element.Value != null) {
					switch (element.Key) {
						case "facebook_id":
							facebookID = element.Value.ToString();
							break;
						case "twitter_id":
							twitterID = element.Value.ToString();
							break;
						case "user_id":
							emailID = element.Value.ToString();
							break;
						case "alias":
							alias = element.Value.ToString();
							break;
						case "display_name":
							displayName = element.Value.ToString();
							break;
						case "picture":
							imageURL = element.Value.ToString();
							break;
						case "credits":
							// Counts here replace the current values; Merge adds to them instead.
							credits = HandleData.StringToInt(0, element.Value.ToString());
							break;
						case "wins":
							wins = HandleData.StringToInt(0, element.Value.ToString());
							break;
						case "draws":
							draws = HandleData.StringToInt(0, element.Value.ToString());
							break;
						case "losses":
							losses = HandleData.StringToInt(0, element.Value.ToString());
							break;
						case "highscore":
							highscore = HandleData.StringToInt(0, element.Value.ToString());
							break;
						// Either key marks a freshly created account: the bonus becomes due and
						// the turn tutorial starts.
						case "new":
						case "newlycreated":
							firstLogin = true;
							receivedWelcomeBonus = false;

							TutorialData.BeginTurnTutorial = true;
							break;
						case "userid":
							userID = HandleData.StringToInt(userID, element.Value.ToString());
							break;
                        case "ispremium":
                            bool isPremium = HandleData.StringToBool(false, element.Value.ToString());
                            if(Debug.isDebugBuild)
                            {
                                Debug.Log("user is premium?: " + isPremium);
                            }
                            // A premium account turns ads off and sets the version type to PAID;
                            // any other value turns ads on and sets FREE.
                            GameManager.Instance.AdvertSystem.AdsEnabled = !isPremium;
                            Constants.VERSION_TYPE = isPremium ? Constants.VersionType.PAID : Constants.VersionType.FREE;
                            break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Email and password are replaced by the given ones. Counters add up: 3 wins plus 4 merged
	/// wins gives 7. highscore keeps the larger value. Keys such as alias or display_name are
	/// ignored here, and userType and id stay unchanged.
	/// </summary>
	public void Merge(string _emailID, string _password, Dictionary<string, object> data) {
		emailID = _emailID;
		password = _password;

		if(data != null) {
			// Handle known keys and discard others
			foreach(KeyValuePair<string, object> element in data) {
				if(element.Value != null) {
					switch (element.Key) {
						case "facebook_id":
							facebookID = element.Value.ToString();
							break;
						case "twitter_id":
							twitterID = element.Value.ToString();
							break;
						case "credits":
							credits += HandleData.StringToInt(0, element.Value.ToString());
							break;
						case "wins":
							wins += HandleData.StringToInt(0, element.Value.ToString());
							break;
						case "draws":
							draws += HandleData.StringToInt(0, element.Value.ToString());
							break;
						case "losses":
							losses += HandleData.StringToInt(0, element.Value.ToString());
							break;
						case "highscore":
							int newHighscore = HandleData.StringToInt(0, element.Value.ToString());
							if(newHighscore > highscore)
								highscore = newHighscore;
							break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Column order matters: id is copied only from the network id that matches the current
	/// userType, so TYPE must come first. GetData writes it first, so
	/// "TYPE=Facebook,..,FACEBOOK_ID=42" sets id to 42.
	/// </summary>
	public void SetData(string[] columns) {
		foreach(string column in columns) {
			string[] data = column.Split(new char[]{'='});
			switch(data[0]) {
				case "TYPE":
					userType = HandleData.StringToEnum<UserTypes>(UserTypes.Email, data[1]);
					break;
				case "EMAIL_ID":
					emailID = data[1];
                    if (userType == UserTypes.Email)
                    {
                        id = emailID;
                    }
					break;
				case "FACEBOOK_ID":
					facebookID = data[1];
                    if (userType == UserTypes.Facebook)
                    {
                        id = facebookID;
                    }
					break;
				case "TWITTER_ID":
					twitterID = data[1];
                    if (userType == UserTypes.Twitter)
                    {
                        id = twitterID;
                    }
					break;
				case "ANON_ID":
					// The anonymous alias is restored but id is not, so an Anonymous profile keeps
					// its previous id.
					alias = data[1];
					break;
				case "PASS":
					password = data[1];
					break;
				case "BONUS":
					receivedWelcomeBonus = HandleData.StringToBool(true, data[1]);
					break;
			}
		}
	}

	/// <summary>
	/// Writes one record such as "\nProfile|TYPE=Facebook,EMAIL_ID=,FACEBOOK_ID=42,..,BONUS=True".
	/// Stats, display name and picture are not saved; Initialize(data) fills them from the server.
	/// </summary>
	public string GetData() {
		string data = string.Empty;

		data += "\nProfile|";
		data += "TYPE="+userType.ToString();
		data += ",EMAIL_ID="+emailID;
		data += ",FACEBOOK_ID="+facebookID;
		data += ",TWITTER_ID="+twitterID;
		data += ",ANON_ID="+alias;
		data += ",PASS="+password;
		data += ",BONUS="+receivedWelcomeBonus;

		return data;
	}

	public void Clear() {
	}
}
