/*
 * Lists two enable choices: do nothing is 0, enable then play is 1.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay
	}
}
