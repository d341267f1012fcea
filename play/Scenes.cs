/*
 * Builds each scene of the build in code, giving SceneManager one builder per name; a load runs
 * that builder at the end of a frame, after the old root objects are gone. Splash and Example both
 * make the wallet object first, and Splash then adds a script pointed at Poker. The Poker builder
 * wires up the table: credits, sounds, prefabs under an inactive holder, the two purchase
 * canvases, five placeholders, and the Poker script with its references and the isIOCoin flag that
 * Register captured. A script added here gets Awake at once if its object is active, and Start on
 * the next frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The game's scenes as Unity would load them, with blank sprites and plain objects for the art
public static class Scenes
{
    // Registers the scenes of the build; isIOCoin picks the table paid with I/O Coin
    public static void Register(bool isIOCoin)
    {
        SceneManager.scenesInBuild["Splash"] = Splash;
        // The lambda keeps the isIOCoin of this call, so every later load of Poker builds the same
        // kind of table until Register runs again.
        SceneManager.scenesInBuild["Poker"] = () => Table(isIOCoin);
        SceneManager.scenesInBuild["Example"] = Example;
    }

    static void Splash()
    {
        Wallet();
        // This must match a key registered above, since Build looks the builder up by name and an
        // unknown name throws.
        new GameObject("Splash").AddComponent<OpenSceneAfterTime>().sceneToLoad = "Poker";
    }

    static void Example()
    {
        Wallet();
        new GameObject("Cube").AddComponent<Example>();
    }

    // The price ticker cannot be reached from here: the stand-in's file, in the ticker's shape
    public static readonly string tickerUrl = new System.Uri(System.IO.Path.Combine(System.AppContext.BaseDirectory, "ticker.json")).AbsoluteUri;

    // The wallet object with its status text as a child, so that both outlive the splash
    static void Wallet()
    {
        var ioc = new GameObject("IOCoin").AddComponent<IOCoin>();
        ioc.tickerUrl = tickerUrl;
        // The status Text is a child of the wallet object, so a scene load destroys or keeps it
        // together with its root.
        ioc.uiWalletStatus = Child<Text>(ioc.gameObject, "Wallet Status");
    }

    static void Table(bool isIOCoin)
    {
        // Credits and sounds first: the table's Start uses them
        var credits = new GameObject("Credits").AddComponent<CreditsController>();
        credits.creditsText = Child<Text>(null, "Credits Text");
        var sound = new GameObject("Sound Manager").AddComponent<SoundManager>();
        sound.winGood = Child<AudioSource>(sound.gameObject, "Win Good");
        sound.winBetter = Child<AudioSource>(sound.gameObject, "Win Better");
        sound.winAwesomeness = Child<AudioSource>(sound.gameObject, "Win Awesomeness");
        sound.headsUp = Child<AudioSource>(sound.gameObject, "Heads Up");
        sound.holdCard = Child<AudioSource>(sound.gameObject, "Hold Card");

        // Prefabs are assets, not live objects: they are kept under an inactive holder
        var prefabs = new GameObject("Prefabs");
        // Deactivated before any child is added, so AddComponent on the children runs no Awake and
        // Live and FindObjectOfType skip them; Clone copies each child's own activeSelf, which
        // makes an instantiated card active and awake.
        prefabs.SetActive(false);
        var card = Child<CardModel>(prefabs, "Card");
        card.gameObject.tag = "Card";
        card.cardBack = new Sprite { name = "back" };
        card.gameObject.AddComponent<SpriteRenderer>().sprite = card.cardBack;
        card.flipCardSound = Child<AudioSource>(card.gameObject, "Flip Card");
        card.holdIndicator = Child(card.gameObject, "Hold Indicator");
        // Hidden on the prefab, so a new clone starts without the held mark that Host.Card looks
        // for.
        card.holdIndicator.SetActive(false);
        var thanks = Child(prefabs, "Thanks");

        var iapCanvas = Child(null, "IAP Canvas");
        iapCanvas.SetActive(false);
        new GameObject("IAP Manager").AddComponent<IAPManager>().thanks = thanks;
        var iocCanvas = Child(null, "IOC Canvas");
        iocCanvas.SetActive(false);
        var ioc = iocCanvas.AddComponent<IocoinController>();
        ioc.walletStatus = Child<Text>(iocCanvas, "IOC Wallet Status");
        ioc.PaymentStatus = Child<Text>(iocCanvas, "IOC Payment Status");
        ioc.targetWalletAddress = "iPOKERtableADDRESS0000000000000000";
        ioc.thanks = thanks;

        // Poker's fields are set after AddComponent, so its Awake, which runs inside AddComponent,
        // sees them unset; only its Start on the next frame sees the wiring.
        var poker = new GameObject("Poker").AddComponent<Poker>();
        poker.debug = false;
        poker.cardFaces = Poker.suits.SelectMany(suit => Poker.values.Select(value => new Sprite { name = suit + value })).ToArray();
        poker.cardPrefab = card.gameObject;
        poker.cardsInHand = new List<GameObject>();
        poker.cardsWinningCurrent = new List<GameObject>();
        poker.cardsWinning = new List<GameObject>();
        poker.cardPlaceholder = Enumerable.Range(0, 5).Select(i => Placeholder(i, iapCanvas)).ToArray();
        poker.dealButton = Child<Button>(null, "Deal Button");
        poker.dealButtonText = Child<Text>(poker.dealButton.gameObject, "Deal Label");
        poker.debugOutput = Child<Text>(null, "Output Text");
        poker.winParticle1 = Child(prefabs, "Win Particle 1");
        poker.winParticle2 = Child(prefabs, "Win Particle 2");
        poker.winParticle3 = Child(prefabs, "Win Particle 3");
        poker.IAPCanvas = iapCanvas;
        poker.IOCCanvas = iocCanvas;
        poker.isIOCoin = isIOCoin;
    }

    static GameObject Placeholder(int position, GameObject iapCanvas)
    {
        var hodl = Child<Hodl>(null, "Placeholder " + position);
        hodl.holdPosition = position;
        hodl.IAPCanvas = iapCanvas;
        return hodl.gameObject;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // Setting parent also adds the child to the parent's children list, which AwakeAll, Copy
        // and DestroyNow follow; a null parent makes a root object.
        child.transform.parent = parent?.transform;
        return child;
    }

    static T Child<T>(GameObject parent, string name) where T : Component, new()
    {
        return Child(parent, name).AddComponent<T>();
    }
}
