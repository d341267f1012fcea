/*
 * Drives the poker table and splash scenes through the Host with simulated time, and checks scene
 * changes, credits, holds, draws, payouts and the store. Each test reads the effects from three
 * places: the game objects, the credits kept in PlayerPrefs, and the lines the game prints to the
 * captured output, such as "[sound] Flip Card". Calling Table again restarts the engine but keeps
 * PlayerPrefs, so credits carry over to the next round within the same test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

public class TableTests : PlayTest
{
    /// <summary>
    /// Maps the hand name shown in debugOutput to the credits it pays on a one-credit bet. The
    /// empty name is a losing hand and pays 0, so a randomly drawn hand can always be looked up.
    /// </summary>
    static readonly Dictionary<string, int> payouts = new Dictionary<string, int>
    {
        { "", 0 }, { "Jacks or Better", 1 }, { "2 Pairs", 2 }, { "Three of a Kind", 3 }, { "Straight", 4 }, { "Flush", 5 },
        { "Full House", 7 }, { "Four of a Kind", 25 }, { "Straight Flush", 50 }, { "Royal Flush", 250 }
    };

    /// <summary>
    /// Counts only whole output lines equal to the given text after trimming. A sound logged twice
    /// counts 2, and a line that merely contains the text counts 0.
    /// </summary>
    int Count(string line)
    {
        return output.ToString().Split('\n').Count(l => l.Trim() == line);
    }

    [Fact]
    public void SplashOpensTheTableAfterThreeSecondsAndTheWalletStays()
    {
        Host.Start("Splash", false);
        // At 2.8 s the three-second timer has not fired yet. The further 0.4 s crosses it.
        Host.Run(2.8f);
        var ioc = Object.FindObjectOfType(typeof(IOCoin));
        Assert.Equal("Splash", SceneManager.activeSceneName);

        Host.Run(0.4f);
        Assert.Equal("Poker", SceneManager.activeSceneName);
        Assert.Null(Object.FindObjectOfType(typeof(OpenSceneAfterTime)));
        // The same IOCoin instance must survive the scene load, so the wallet is not created a
        // second time.
        Assert.Same(ioc, Object.FindObjectOfType(typeof(IOCoin)));
    }

    [Fact]
    public void FirstBootGivesFiftyCreditsAndARestartKeepsThem()
    {
        Table();
        // The first boot grants 50 credits, and the deal made on opening costs 1, leaving 49.
        Assert.Equal("49", CreditsController.instance.creditsText.text);

        // The restart keeps PlayerPrefs, so its opening deal takes another credit, and creditsLost
        // counts both deals.
        Table();
        Assert.Equal("48", CreditsController.instance.creditsText.text);
        Assert.Equal(2, PlayerPrefs.GetInt("creditsLost", 0));
    }

    [Fact]
    public void DealShufflesTheDeckAndFlipsFiveCardsOneByOne()
    {
        Host.Start("Poker", false);
        Host.Run(0.25f);
        // At 0.25 s only the first card has flipped, which shows the cards turn one after another
        // rather than all at once.
        Assert.Single(Poker.cardsInHand, card => card.GetComponent<CardModel>().faceUp);

        Host.Run(Host.settleTime);
        var poker = Poker;
        Assert.Equal(52, poker.deck.Select(card => card.cardName).Distinct().Count());
        // The shuffled deck differs in order from a freshly generated one. The dealt hand is the
        // first five cards of the shuffled deck.
        Assert.NotEqual(poker.GenerateDeck().Select(card => card.cardName), poker.deck.Select(card => card.cardName));
        Assert.Equal(poker.deck.Take(5).Select(card => card.cardName), poker.cardsInHand.Select(card => card.GetComponent<SpriteRenderer>().sprite.name));
        Assert.Equal(5, Count("[sound] Flip Card"));
        Assert.Equal("Hold and draw cards", poker.debugOutput.text);
        Assert.Equal("DRAW", poker.dealButtonText.text);
        Assert.Equal(49, Credits);
    }

    [Fact]
    public void ClickingACardTogglesItsHold()
    {
        var card = Table().cardsInHand[2].GetComponent<CardModel>();

        Host.Do("hold 2");
        Assert.True(card.hold && card.holdIndicator.activeInHierarchy);
        Assert.Equal(1, Count("[sound] Hold Card"));

        Host.Do("hold 2");
        Assert.False(card.hold || card.holdIndicator.activeInHierarchy);
    }

    [Fact]
    public void DrawReplacesTheUnheldCardsAndPaysTheHand()
    {
        var poker = Table();
        var held = poker.cardsInHand[0];

        Host.Do("hold 0");
        // Calls the draw directly. During the draw animation the deal button stays disabled.
        poker.NewRound();
        Host.Run(0.1f);
        Assert.False(poker.dealButton.interactable);
        Host.Run(Host.settleTime);
        Assert.Same(held, poker.cardsInHand[0]);
        // The four unheld places take deck cards 5 to 8 in order, because cards 0 to 4 were dealt.
        Assert.Equal(poker.deck.Skip(5).Take(4).Select(card => card.cardName), poker.cardsInHand.Skip(1).Select(card => card.name));
        Assert.Equal(49 + payouts[poker.debugOutput.text], Credits);
        Assert.Equal("DEAL", poker.dealButtonText.text);
        // After the draw, cards that are not part of the win are dimmed to half alpha.
        Assert.All(poker.cardsInHand.Except(poker.cardsWinning), card => Assert.Equal(0.5f, card.GetComponent<SpriteRenderer>().color.a));
    }

    [Fact]
    public void AddCreditsOpensTheStoreAndGivesTen()
    {
        var poker = Table();
        Host.Do("credits");
        Assert.True(poker.IAPCanvas.activeInHierarchy);
        // Opening the store adds 10 credits at once: 49 + 10 = 59.
        Assert.Equal(59, Credits);

        poker = Table(isIOCoin: true);
        Host.Do("credits");
        Assert.True(poker.IOCCanvas.activeInHierarchy);
        Assert.False(poker.IAPCanvas.activeInHierarchy);
    }

    [Fact]
    public void TheAppStoreAnswersUnpaidUnlessATestMakesItPay()
    {
        var poker = Table();
        Host.Do("credits");
        Host.Do("coffee");
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'coffee'", output.ToString());
        Assert.Equal(59, Credits);
        Assert.True(poker.IAPCanvas.activeInHierarchy);

        // While testStorePays is false, a purchase fails and leaves both the credits and the store
        // untouched. Once it is true, coffee pays 15 (59 to 74), beer 40 and whiskey 90, and each
        // reopening of the store adds another 10.
        UnityPurchasing.testStorePays = true;
        Host.Do("coffee");
        Assert.Equal(74, Credits);
        Assert.False(poker.IAPCanvas.activeInHierarchy);
        Assert.Contains("Spawned: Thanks(Clone)", Host.Screen());
        foreach (var product in new[] { "beer", "whiskey" })
        {
            Host.Do("credits");
            Host.Do(product);
        }
        Assert.Equal(74 + 10 + 40 + 10 + 90, Credits);
    }

    [Fact]
    public void EscapeQuitsTheGame()
    {
        var quit = false;
        System.Action onQuit = () => quit = true;
        Table();
        // The handler is attached only around the escape command and removed afterwards, because
        // the engine's state is static and shared.
        Application.quitting += onQuit;
        Host.Do("escape");
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Theory]
    [InlineData("JC JH 2C 5S 9D", "Jacks or Better", 1, "Win Good", 1, 2)]
    [InlineData("3C 3H 8C 8H KD", "2 Pairs", 2, "Win Good", 1, 4)]
    [InlineData("4C 4H 4S 9C KD", "Three of a Kind", 3, "Win Good", 1, 3)]
    [InlineData("5C 6H 7S 8D 9C", "Straight", 4, "Win Better", 2, 5)]
    [InlineData("2C 5C 8C JC KC", "Flush", 5, "Win Better", 2, 5)]
    [InlineData("QC QH QS 6C 6H", "Full House", 7, "Win Better", 2, 5)]
    [InlineData("7C 7H 7S 7D 2C", "Four of a Kind", 25, "Win Awesomeness", 3, 4)]
    [InlineData("5H 6H 7H 8H 9H", "Straight Flush", 50, "Win Awesomeness", 3, 5)]
    [InlineData("10S JS QS KS AS", "Royal Flush", 250, "Win Awesomeness", 3, 5)]
    [InlineData("10C 10H 2S 5D 8C", "", 0, null, 0, 0)]
    public void EachHandIsNamedAndPaid(string hand, string name, int pays, string sound, int level, int shown)
    {
        var poker = Table(Hand(hand));
        // Heads Up sounds once on the deal only when the dealt hand already pays.
        Assert.Equal(pays > 0 ? 1 : 0, Count("[sound] Heads Up"));

        // Holding all five cards makes the draw keep the debug hand. For example, JC JH 2C 5S 9D
        // is named Jacks or Better, ends at 49 + 1 = 50 credits, plays Win Good, spawns particle
        // level 1 and leaves the 2 jacks at full alpha.
        for (var i = 0; i < 5; i++)
            Host.Do("hold " + i);
        Host.Do("deal");
        Assert.Equal(name, poker.debugOutput.text);
        Assert.Equal(49 + pays, Credits);
        Assert.Equal(sound == null ? 0 : 1, Count("[sound] " + sound));
        Assert.Equal(shown, poker.cardsInHand.Count(card => card.GetComponent<SpriteRenderer>().color.a == 1f));
        Assert.Equal(level > 0, Host.Screen().Contains("Spawned: Win Particle " + level + "(Clone)"));
    }

    [Fact]
    public void HoldIsIgnoredWhileTheStoreIsOpenAndInTheDealRound()
    {
        var poker = Table();
        Host.Do("credits");
        Host.Do("hold 0");
        Assert.False(poker.cardsInHand[0].GetComponent<CardModel>().hold);

        Host.Do("close");
        Host.Do("deal");
        Host.Do("hold 0");
        Assert.False(poker.cardsInHand[0].GetComponent<CardModel>().hold);
        Assert.Equal(0, Count("[sound] Hold Card"));
    }

    [Fact]
    public void DealIsDisabledAtZeroCreditsUntilCreditsComeBack()
    {
        // Setting hasGottenStartCredits prevents the 50-credit grant, so the opening deal spends
        // the only credit. The pair of tens then pays nothing.
        PlayerPrefs.SetInt("credits", 1);
        PlayerPrefs.SetInt("hasGottenStartCredits", 1);
        var poker = Table(Hand("10C 10H 2S 5D 8C"));
        for (var i = 0; i < 5; i++)
            Host.Do("hold " + i);
        Host.Do("deal");
        Assert.Equal(0, Credits);
        Assert.False(poker.dealButton.interactable);
        Assert.Equal("The Deal button is disabled.\n", Host.Do("deal"));

        // A restart deals no hand on a credit that is not there
        poker = Table();
        Assert.Equal(0, Credits);
        Assert.False(poker.dealButton.interactable);

        // The store's 10 credits re-enable the deal. The accepted command prints nothing, and the
        // deal costs one credit, leaving 9.
        Host.Do("credits");
        Host.Do("close");
        Assert.Equal("", Host.Do("deal"));
        Assert.Equal(9, Credits);
        Assert.Equal("DRAW", poker.dealButtonText.text);
    }
}
