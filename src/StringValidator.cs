using System.Text.RegularExpressions;

/// <summary>
/// Checks email addresses and Twitter names; a check switched off in Constants lets every value pass.
/// </summary>
public static class StringValidator
{
	public static bool IsEmailValid(string email)
	{
		return !Constants.VALIDATE_EMAIL || (email != null && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"));
	}

	/// <summary>
	/// A Twitter name: 1 to 15 letters, digits or underscores, without the '@'.
	/// </summary>
	public static bool IsTwitterValid(string twitterID)
	{
		return !Constants.VALIDATE_TWITTER || (twitterID != null && Regex.IsMatch(twitterID, @"^[A-Za-z0-9_]{1,15}$"));
	}
}
