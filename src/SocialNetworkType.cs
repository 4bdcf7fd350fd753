/// <summary>
/// Names two social networks: Facebook is 0 and Twitter is 1.
/// </summary>
public enum SocialNetworkType
{
	Facebook,
	Twitter
}
