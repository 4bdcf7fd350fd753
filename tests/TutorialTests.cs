/*
 * Checks that an anonymous first start plays the tutorial, with its popups and the replayed word
 * LATER, and ends on the main menu with the 50 credit bonus. A later start of the same phone then
 * goes straight to the main menu with those credits kept.
 */
using System.Linq;
using Xunit;

public class TutorialTests
{
	[Fact]
	public void ANewAccountPlaysTheTutorialFirstAndALaterLoginGoesToTheMainMenu()
	{
		Player player = new Player();
		string first = player.Play(new[] { "AnonymousLogin", "wait 2" }.Concat(Player.Tutorial).Concat(new[] { "wait 2" }).ToArray());
		Assert.Matches(@"== InGameMenu\n(.|\n)*\[Popup\] Zo speel je(.|\n)*> key T A F E L Return\n\[Popup\] Goed zo!(.|\n)*"
			+ @"> key W A T E R Return\n\[Popup\] Goed zo!(.|\n)*\[Popup\] Jouw beurt!(.|\n)*PlayWord: LATER replay: True\n== EndTurnMenu"
			+ @"(.|\n)*> Continue\n== MainMenu\n\[Popup\] Credits verdiend \| Je hebt 50 credits verdiend!", first);
		string later = player.Play("wait 2", "show BaseElements");
		Assert.Contains("== MainMenu", later);
		Assert.DoesNotContain("InGameMenu", later);
		Assert.Contains("CREDITS/Label: 50", later);
	}
}
