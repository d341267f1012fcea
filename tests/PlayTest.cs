using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The engine's state is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays from a fresh engine in a home of its own, with what the game prints kept
public abstract class PlayTest : IDisposable
{
    protected readonly string home = Directory.CreateTempSubdirectory("poker-home-").FullName;
    protected readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected PlayTest()
    {
        Environment.SetEnvironmentVariable("HOME", home);
        Console.SetOut(output);
        UnityPurchasing.testStorePays = false;
        Host.realTime = false;
        // The wallet's daemon calls block worker threads while the clock runs fast
        System.Threading.ThreadPool.SetMinThreads(16, 16);
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    protected static Poker Poker
    {
        get { return (Poker)UnityEngine.Object.FindObjectOfType(typeof(Poker)); }
    }

    // The table scene; a hand, when given, is dealt first through the table's own debug cards
    protected static Poker Table(int[] hand = null, bool isIOCoin = false)
    {
        Host.Start("Poker", isIOCoin);
        if (hand != null)
        {
            Poker.debug = true;
            Poker.debugCards = hand;
        }
        Host.Run(Host.settleTime);
        return Poker;
    }

    protected static int Credits
    {
        get { return CreditsController.instance.GetCredits(); }
    }

    // The debug cards of a hand written as "JC JH 2C 5S 9D": value, then suit
    protected static int[] Hand(string cards)
    {
        return Array.ConvertAll(cards.Split(' '), card => Array.IndexOf(Poker.suits, card.Substring(card.Length - 1)) * 13 + Array.IndexOf(Poker.values, card.Substring(0, card.Length - 1)));
    }
}
