using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part: runs the frames, turns typed commands into the clicks and key presses that Unity
// would deliver, and prints the scene as a text screen
public static class Host
{
    public const float frameTime = 1f / 30;
    // Long enough for the cards to flip and the table to answer
    public const float settleTime = 1.2f;
    // The program plays in real time; tests let the time pass at once
    public static bool realTime;

    // Loads the first scene; its scripts start with the next frame
    public static void Start(string scene, bool isIOCoin)
    {
        EngineLoop.Reset();
        Scenes.Register(isIOCoin);
        SceneManager.LoadScene(scene);
        EngineLoop.Frame(0);
    }

    public static void Run(float seconds)
    {
        for (float passed = 0; passed < seconds; passed += frameTime)
        {
            EngineLoop.Frame(frameTime);
            if (realTime)
                Thread.Sleep(33);
        }
    }

    // Carries out one command and lets the game answer it; returns what the player is told
    public static string Do(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var poker = (Poker)UnityEngine.Object.FindObjectOfType(typeof(Poker));
        var command = words.FirstOrDefault();
        if (command == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
        {
            Run(seconds);
            return "";
        }
        if (command == "escape")
        {
            // The back key, pressed for one frame
            EngineLoop.keysHeld.Add("escape");
            Run(frameTime);
            EngineLoop.keysHeld.Clear();
        }
        else if (command == "insert" && UnityEngine.Object.FindObjectOfType(typeof(Example)) != null)
            ((IOCoin)UnityEngine.Object.FindObjectOfType(typeof(IOCoin))).InsertCoin();
        else if (poker == null)
            return "Commands: insert, escape, wait N\n";
        else if (command == "deal" && poker.dealButton.interactable)
            poker.NewRound();
        else if (command == "deal")
            return "The Deal button is disabled.\n";
        else if (command == "hold" && words.Length == 2 && int.TryParse(words[1], out var position) && position >= 0 && position < poker.cardPlaceholder.Length)
            poker.cardPlaceholder[position].SendMessage("OnMouseUp");
        else if (command == "credits")
            poker.AddCredits();
        else if (command == "close")
            poker.HideIAPCanvas();
        else if ((command == "coffee" || command == "beer" || command == "whiskey") && (poker.IAPCanvas.activeInHierarchy || poker.IOCCanvas.activeInHierarchy))
        {
            // The buttons of the open canvas: the app store's or I/O Coin's
            var buttons = poker.IAPCanvas.activeInHierarchy ? IAPManager.instance.gameObject : poker.IOCCanvas;
            buttons.SendMessage("Buy" + char.ToUpper(command[0]) + command.Substring(1));
        }
        else
            return "Commands: deal, hold 0-4, credits, coffee, beer, whiskey (on an open canvas), close, escape, wait N\n";
        Run(settleTime);
        return "";
    }

    public static string Screen()
    {
        var screen = new StringBuilder("== " + SceneManager.activeSceneName + " ==\n");
        var live = EngineLoop.Live().ToList();
        foreach (var text in live.Select(go => go.GetComponent<Text>()).Where(text => text != null))
            screen.AppendLine(text.name + ": " + text.text);
        var poker = (Poker)UnityEngine.Object.FindObjectOfType(typeof(Poker));
        if (poker != null)
        {
            screen.AppendLine("Deal Button: " + (poker.dealButton.interactable ? "enabled" : "disabled"));
            screen.AppendLine("Cards: " + string.Join("  ", poker.cardsInHand.Select(Card)));
            foreach (var canvas in new[] { poker.IAPCanvas, poker.IOCCanvas }.Where(canvas => canvas.activeInHierarchy))
                screen.AppendLine(canvas.name + ": open");
        }
        var spawned = live.Where(go => go.transform.parent == null && go.name.EndsWith("(Clone)")).Select(go => go.name).ToList();
        if (spawned.Count > 0)
            screen.AppendLine("Spawned: " + string.Join(", ", spawned));
        var ioc = (IOCoin)UnityEngine.Object.FindObjectOfType(typeof(IOCoin));
        if (ioc != null && ioc.wallet != null)
        {
            var balance = ioc.wallet.balance;
            screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "Wallet: {0} IOC = {1} BTC = {2} USD = {3} EUR", balance.ioc, balance.btc, balance.usd, balance.eur));
            if (ioc.wallet.payment.paid || ioc.wallet.payment.error)
                screen.AppendLine("Payment: " + (ioc.wallet.payment.paid ? "paid " + ioc.wallet.payment.response.Trim() : ioc.wallet.payment.message));
        }
        var example = (Example)UnityEngine.Object.FindObjectOfType(typeof(Example));
        if (example != null)
            screen.AppendLine("Cube rotation: " + example.transform.rotation);
        return screen.ToString();
    }

    // A card as it shows: its sprite, its hold indicator, dimmed
    static string Card(GameObject card)
    {
        var renderer = card.GetComponent<SpriteRenderer>();
        return (renderer.sprite == null ? "back" : renderer.sprite.name) + (card.GetComponent<CardModel>().holdIndicator.activeInHierarchy ? " held" : "") + (renderer.color.a < 1f ? " dimmed" : "");
    }
}
