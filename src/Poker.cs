using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;

/// <summary>
/// Two-step video poker. firstRound true means the button deals for 1 credit; after the deal it is
/// false and the button draws, replacing unheld cards, then it is true again and the hand is paid
/// out.
/// </summary>
public class Poker : MonoBehaviour {
    // Poker singleton
    public static Poker instance;

    // if this is the first round
    public bool firstRound = true;
    // Enable debug mode
    public bool debug = true;
    // So we can test different combos by sorting the deck the way we want
    public int[] debugCards = { 0, 1, 2, 3, 4 };

    // The cards to display
    public Sprite[] cardFaces;
    /// <summary>
    /// cardFaces needs 52 sprites ordered C, H, S, D, each from A to K, because GenerateDeck takes
    /// them by a running index.
    /// </summary>
    public GameObject cardPrefab;

    /// <summary>
    /// The first cardPlaceholder.Length cards are dealt; replacements on the draw are taken from
    /// the following indexes in order.
    /// </summary>
    public List<Card> deck;

    // The deck of cards
    public static string[] suits = new string[] { "C", "H", "S", "D" };
    /// <summary>
    /// The position in this array becomes intValue: A is 1, 10 is 10, K is 13.
    /// </summary>
    public static string[] values = new string[] {"A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K"};

    public List<GameObject> cardsInHand;
    public List<GameObject> cardsWinningCurrent;
    /// <summary>
    /// After a check assigns cardsWinning = cardsWinningCurrent, both names refer to one list, so
    /// every later Clear of cardsWinningCurrent also empties cardsWinning; the same holds after
    /// cardsWinning = cardsInHand.
    /// </summary>
    public List<GameObject> cardsWinning;

    public GameObject[] cardPlaceholder;

    public Button dealButton;
    public Text dealButtonText;

    // Combos
    bool pair = false;
    bool doublePair = false;
    bool threeOfKind = false;
    bool straight = false;
    bool flush = false;
    bool fullHouse = false;
    bool fourOfKind = false;
    bool straightFlush = false;
    bool royalFlush = false;

    // Text output - When we win or lose notify the player
    public Text debugOutput;

    // Win particles
    public GameObject winParticle1;
    public GameObject winParticle2;
    public GameObject winParticle3;

    // Canvas with product - Thanks!
    public GameObject IAPCanvas;
    public GameObject IOCCanvas;

    // if we use paid options
    public bool isIOCoin = false;

    /// <summary>
    /// Deck entry as plain data; Deal and DealSecondRound copy its fields onto a CardModel.
    /// </summary>
    public class Card
    {
        public string suit;
        public string value;
        public int intValue;
        public string cardName;
        public Sprite face;
        public bool hold;
    }

    // Use this for initialization
    void Start () {
        // Start reads CreditsController.instance, which that class sets in its own Start, so that
        // Start has to run first.
        instance = this;

        // Deal the first hand only when there is a credit to bet
        if (CreditsController.instance.GetCredits() > 0)
            NewRound();
    }
	
	// Update is called once per frame
	void Update () {

        // Disable the button if we don't have any credits - Until we have some credits
        if(firstRound && CreditsController.instance.GetCredits() == 0)
            dealButton.interactable = false;
        // Enable it again once there are credits and all the cards of the round have been dealt
        else if(firstRound && cardsInHand.All(card => card.GetComponent<CardModel>().faceUp))
            dealButton.interactable = true;

        // Change text, deal or draw cards
        if (firstRound)
            dealButtonText.text = "DEAL";
        else
            dealButtonText.text = "DRAW";


        // Close game if user press the phones back button
        if (Input.GetKey("escape"))
        {
            // On Android the back key arrives as escape.
            QuitGame();
        }
    }

    // Handler for the hold buttons
    public void HoldButtonHandler(int id)
    {
        // Only dodo the holds the second round not on the first round
        if (firstRound == false)
        {
            // If the card is not held, hold it - Else cancel the hold
            if (!cardsInHand[id].GetComponent<CardModel>().hold)
            {
                // Play the sound - Hold card sound
                SoundManager.instance.PlayHoldCard();

                // Set the card to hold
                cardsInHand[id].GetComponent<CardModel>().hold = true;
                cardsInHand[id].GetComponent<CardModel>().holdIndicator.SetActive(true);
            }
            else
            {
                // Play the sound - Hold card sound
                SoundManager.instance.PlayHoldCard();

                // Release the hold on the card
                cardsInHand[id].GetComponent<CardModel>().hold = false;
                cardsInHand[id].GetComponent<CardModel>().holdIndicator.SetActive(false);
            }
        }
    }

    // Custom methods
    // So we can just replace this method when replacing the cards
    public void NewRound()
    {
        // Disable button, we only want it enabled at the end of each round
        dealButton.GetComponent<Button>().interactable = false;

        // Reset combos
        pair = false;
        doublePair = false;
        threeOfKind = false;
        straight = false;
        flush = false;
        fullHouse = false;
        fourOfKind = false;
        straightFlush = false;
        royalFlush = false;

        // Only generate a new deck of cards if it's the firstRound
        if (!firstRound)
        {
            // Deal new cards if it's not the first round - build new cards from deck
            DealSecondRound();
            // The draw returns before LoseCredits, so only the deal costs a credit.
            return;
        }

        // Take away 1 credit when we bet / deal a new game
        CreditsController.instance.LoseCredits(1);

        // Reset values
        debugOutput.text = "";
        // If cardsWinning refers to this list it is emptied as well.
        cardsInHand.Clear();

        // Destroy any old cards
        GameObject[] cards = GameObject.FindGameObjectsWithTag("Card");
        // Only objects tagged Card are removed, so cardPrefab must carry that tag. Destroy takes
        // effect at the end of the frame.
        for(int i = cards.Length - 1; i >= 0; --i)
        {
            Destroy(cards[i]);
        }

        // Create a new deck of 52 cards
        deck = GenerateDeck();

        // if not in debug mode - Shuffle the cards
        if(debug == false)
            Shuffle(deck);


        // Display the first 5 cards on the table
        Deal();
    }

    // Method that return a list with cards
    public List<Card> GenerateDeck()
    {
        List<Card> newDeck = new List<Card>();
        int faceInt = 0;
        // iterate over every suit and value
        foreach (string suit in suits)
        {
            // Restarts at 1 for each suit, so intValue runs 1 to 13 four times.
            int valInt = 1;
            foreach (string value in values)
            {
                // Create a new card / object
                Card card = new Card();

                // Start to set it's different values
                card.suit = suit;        // The suit of that card
                card.value = value;      // The value of that card
                card.intValue = valInt;  // intValue starts at 1 for the Ace of each suit and goes up
                // E.g. "C" + "A" gives "CA", "D" + "10" gives "D10"; used as the GameObject name.
                card.cardName = suit + value; // The unique name of the card
                // faceInt runs 0 to 51 across all four suits.
                card.face = cardFaces[faceInt]; // The face sprite
                card.hold = false;

                // Store card in the newDeck
                newDeck.Add(card); // Make card "belong to" newDeck

                // Update faceInt value
                faceInt++;

                // Update intValue
                valInt++;
            }
        }
        return newDeck;
    }

    // Shuffle the deck from WikiPedia generic shuffle method - Fisher-Yates
    // https://en.wikipedia.org/wiki/Fisher%E2%80%93Yates_shuffle

    void Shuffle<T>(List<T> list)
    {
        System.Random rng = new System.Random();

        int n = list.Count;
        while (n > 1) { 
            // k is drawn from 0 to n-1 before n drops, so the last unsorted slot may swap with
            // itself; with 52 cards the first pass fills index 51 from any of 52 positions.
            int k = rng.Next(n);
            n--;
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    // Deal the cards
    void Deal()
    {
        // Dealt output - On the second round <i>Hold</i> and <i>Draw</i> some cards
        StartCoroutine(OutputText("Hold and draw cards", 1));

        // Deal cards to the placeholders
        int cardPlaceholderIndex = 0;
        // Deal and draw take at most twice cardPlaceholder.Length cards, e.g. 10 of 52 with five
        // placeholders, so the deck must hold at least that many.
        int debugCount = 0;

        // Report debug mode in the console
        if (debug)
        {
            Debug.Log("Using debug cards");
        }

        // Take one card from the top of the deck for each placeholder
        foreach (Card card in deck.GetRange(0, cardPlaceholder.Length))
        {
            Card currentCardObject = card;

            // if debugging, use the debug cards - Used to test different types of card combations
            if (debug)
            {
                // debugCards index into the unshuffled deck, one entry per placeholder, each below
                // 52; the defaults 0 to 4 give clubs A to 5, a straight flush. Indexes from
                // cardPlaceholder.Length upward overlap the cards the draw deals.
                currentCardObject = deck[debugCards[debugCount]];
                debugCount++;
            }

            // Show the cards as sprites
            GameObject newCardSprite = Instantiate(cardPrefab, cardPlaceholder[cardPlaceholderIndex].transform.position, cardPlaceholder[cardPlaceholderIndex].transform.rotation);
            newCardSprite.name = currentCardObject.cardName; // Make the cardSprite's name equal to currentCardObject

            // Needed to do card manipulation
            CardModel cardClickScript = newCardSprite.GetComponent<CardModel>();

            // Transfer variables from the card object to the card sprite
            cardClickScript.suit = currentCardObject.suit;
            cardClickScript.value = currentCardObject.value;
            cardClickScript.intValue = currentCardObject.intValue;

            // Give the sprite the right front of the card
            cardClickScript.SetSprite(currentCardObject.face);
            cardClickScript.hold = false;

            // Hide the hold indicator
            cardClickScript.holdIndicator.SetActive(false);

            // Update placeholder index up one
            cardPlaceholderIndex++;

            // add cards to the hand
            cardsInHand.Add(newCardSprite);
        }
        // Cleared before the flip coroutine, so CheckForCombos sees the post-deal state and plays
        // hints instead of paying out.
        firstRound = false;

        // Display the cards in our hand
        StartCoroutine(ShowCardsInHand());
    }

    /// <summary>
    /// Replaces every unheld card at its own placeholder index, so cardsInHand order must match
    /// cardPlaceholder order. New cards start with faceUp false and get flipped; held cards stay
    /// face up.
    /// </summary>
    void DealSecondRound()
    {
        // Reset values
        debugOutput.text = "";

        // Where we are in the deck from the firstRound
        int deckIndex = cardPlaceholder.Length;
        List<GameObject> newHand = new List<GameObject>();

        // All cards that isn't held at the second round gets replaced by new cards
        for (int i = 0; i < cardsInHand.Count; i++)
        {
            // Get the current card
            CardModel cardClickScript = cardsInHand[i].GetComponent<CardModel>();

            // Check whether we should deal a new card or hold on to the card
            if (!cardClickScript.hold)
            {
                // The old card
                Destroy(cardClickScript.gameObject);

                // Make a newCard for that given spot
                Card newCardObject = deck[deckIndex];
                // The next card in the deck
                deckIndex++; 

                // Show the cards as sprites
                GameObject newCardSprite = Instantiate(cardPrefab, cardPlaceholder[i].transform.position, cardPlaceholder[i].transform.rotation);
                // Make the cardSprite's name equal to currentCardObject
                newCardSprite.name = newCardObject.cardName; 


                // Needed to do card manipulation
                CardModel newCardClickScript = newCardSprite.GetComponent<CardModel>();

                // Transfer variables from the card object to the card sprite
                newCardClickScript.suit = newCardObject.suit;
                newCardClickScript.value = newCardObject.value;
                newCardClickScript.intValue = newCardObject.intValue;

                // Give the sprite the right front of the card
                newCardClickScript.SetSprite(newCardObject.face);
                newCardClickScript.hold = false;

                // add cards to the new hand
                newHand.Add(newCardSprite);
            }
            else
            {
                // It's a held card - Add a card that is being held
                newHand.Add(cardsInHand[i]);

                // Hide the hold indicator
                cardsInHand[i].GetComponent<CardModel>().holdIndicator.SetActive(false);
            }

        }

        // clear out old hand from the list
        cardsInHand.Clear();
        // Populate the list with a new hand
        cardsInHand = newHand;
        // Set before the flip coroutine, so CheckForCombos pays out and the next press deals a new
        // hand.
        firstRound = true;

        // Animate the cards flipping opne
        StartCoroutine(ShowCardsInHand());
    }

    /// <summary>
    /// Waits 0.15 s before each face-down card, e.g. 0.75 s for a fresh deal of five or 0.45 s for
    /// three replacements, and only then checks combos.
    /// </summary>
    IEnumerator ShowCardsInHand()
    {
        // Loop through our handcards on the table...
        for (int currentCard = 0; currentCard < cardsInHand.Count; currentCard++)
        {
            // ...flip each one of them
            // but only flip the cards that are not flipped yet
            if(!cardsInHand[currentCard].GetComponent<CardModel>().faceUp)
            {
            // Delay each cards flip
                yield return new WaitForSeconds(0.15f);
                cardsInHand[currentCard].GetComponent<CardModel>().FlipCardOpen();
            }

        }
        // Wait with combo checking until all the cards have flipped up
        CheckForCombos();
    }

    /// <summary>
    /// Order matters: each check clears the weaker flags found before it, and full house and flush
    /// read flags set by earlier checks.
    /// </summary>
    void CheckForCombos()
    {
        CheckForPairs();
        CheckForThreeOfKind();
        // Must run before CheckForFullHouse: a four of a kind also has two distinct values, and
        // clearing pair and threeOfKind here keeps it out of that check.
        CheckForFourOfKind();
        CheckForFullHouse();
        CheckForStraight();
        // Runs after CheckForStraight because it combines straight and flush into one result.
        CheckForFlush();

        // The deal's hint text is written by OutputText after 1 s, later than this clear after
        // five 0.15 s flips, so it stays visible.
        debugOutput.text = "";

        // Play sound after the first deal
        if(firstRound == false)
        {
            // Only a hint sound after the deal; the combo is paid only after the draw.
            if(pair)
            {
                SoundManager.instance.PlayHeadsUp();
            }
            else if(doublePair)
            {
                SoundManager.instance.PlayHeadsUp();
            }
            else if(threeOfKind)
            {
                SoundManager.instance.PlayHeadsUp();
            }
            else if(straight)
            {
                SoundManager.instance.PlayHeadsUp();
            }
            else if(flush)
            {
                SoundManager.instance.PlayHeadsUp();
            }
            else if(fullHouse)
            {
                SoundManager.instance.PlayHeadsUp();
            }
            else if(fourOfKind)
            {
                SoundManager.instance.PlayHeadsUp();
            }
            else if(straightFlush)
            {
                SoundManager.instance.PlayHeadsUp();
            }
            else if(royalFlush)
            {
                SoundManager.instance.PlayHeadsUp();
            }
        }

        // Pay out the winnings on the last round
        else
        {
            // Kind of hide all the cards since we only want a few to be highlighted
            for (int i = 0; i < cardsInHand.Count; i++)
            {
                // Transparency of the card
                cardsInHand[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
            }

            // Against the 1-credit bet: pair 1, two pairs 2, three 3, straight 4, flush 5, full
            // house 7, four 25, straight flush 50, royal flush 250.
            if (pair)
            {
                // Dispay combo on the screen
                debugOutput.text = "Jacks or Better";

                // Show the cards that makes up the combo
                ShowWinningCards();
                // Give the player 1 credit back - Since they lost 1 credit when they pressed deal
                CreditsController.instance.WinCredits(1);

                // Play win sound - 1
                SoundManager.instance.PlayWin(1);

                // Instantiate particles - Win 1
                Instantiate(winParticle1);
              
            }
            else if (doublePair)
            {
                // Dispay combo on the screen
                debugOutput.text = "2 Pairs";

                // Show the cards that makes up the combo
                ShowWinningCards();
                // Give the player the credits for the combo
                CreditsController.instance.WinCredits(2);

                // Play win sound - 1
                SoundManager.instance.PlayWin(1);

                // Instantiate particles - Win 1
                Instantiate(winParticle1);
            }
            else if (threeOfKind)
            {
                // Dispay combo on the screen
                debugOutput.text = "Three of a Kind";

                // Show the cards that makes up the combo
                ShowWinningCards();
                // Give the player the credits for the combo
                CreditsController.instance.WinCredits(3);

                // Play win sound - 1
                SoundManager.instance.PlayWin(1);

                // Instantiate particles - Win 1
                Instantiate(winParticle1);
            }
            else if (straight)
            {
                // Dispay combo on the screen
                debugOutput.text = "Straight";

                // Show the cards that makes up the combo
                ShowWinningCards();
                // Give the player the credits for the combo
                CreditsController.instance.WinCredits(4);

                // Play win sound - 2
                SoundManager.instance.PlayWin(2);

                // Instantiate particles - Win 2
                Instantiate(winParticle2);
            }
            else if (flush)
            {
                // Dispay combo on the screen
                debugOutput.text = "Flush";

                // Show the cards that makes up the combo
                ShowWinningCards();
                // Give the player the credits for the combo
                CreditsController.instance.WinCredits(5);

                // Play win sound - 2
                SoundManager.instance.PlayWin(2);

                // Instantiate particles - Win 2
                Instantiate(winParticle2);
            }
            else if (fullHouse)
            {
                // Dispay combo on the screen
                debugOutput.text = "Full House";

                // Show the cards that makes up the combo
                ShowWinningCards();
                // Give the player the credits for the combo
                CreditsController.instance.WinCredits(7);

                // Play win sound - 2
                SoundManager.instance.PlayWin(2);

                // Instantiate particles - Win 2
                Instantiate(winParticle2);
            }
            else if (fourOfKind)
            {
                // Dispay combo on the screen
                debugOutput.text = "Four of a Kind";

                // Show the cards that makes up the combo
                ShowWinningCards();
                // Give the player the credits for the combo
                CreditsController.instance.WinCredits(25);

                // Play win sound - 3
                SoundManager.instance.PlayWin(3);

                // Instantiate particles - Win 3
                Instantiate(winParticle3);
            }
            else if (straightFlush)
            {
                // Dispay combo on the screen
                debugOutput.text = "Straight Flush";

                // Show the cards that makes up the combo
                ShowWinningCards();
                // Give the player the credits for the combo
                CreditsController.instance.WinCredits(50);

                // Play win sound - 3
                SoundManager.instance.PlayWin(3);

                // Instantiate particles - Win 3
                Instantiate(winParticle3);
            }
            else if (royalFlush)
            {
                // Dispay combo on the screen
                debugOutput.text = "Royal Flush";

                // Show the cards that makes up the combo
                ShowWinningCards();
                // Give the player the credits for the combo
                CreditsController.instance.WinCredits(250);

                // Play win sound - 3
                SoundManager.instance.PlayWin(3);

                // Instantiate particles - Win 3
                Instantiate(winParticle3);
            }
        }

        // Enable deal button
        dealButton.GetComponent<Button>().interactable = true;
    }

    // Show the cards that makes up the winning combo
    void ShowWinningCards()
    {
        for (int i = 0; i < cardsWinning.Count; i++)
        {
            cardsWinning[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Counts every matching pair of positions: one pair gives 1, two pairs 2, three of a kind 3,
    /// full house 4, four of a kind 6. Only exactly 2 is taken as two pairs.
    /// </summary>
    void CheckForPairs()
    {
        // Help method - Eliminte cards that is not winning
        cardsWinningCurrent.Clear();

        // keep track of pairs
        int pairsAmount = 0;


        // Check each card agains all the other cards
        for (int target = 0; target < cardsInHand.Count - 1; target++)
        {
            string valueToCheck = (cardsInHand[target].GetComponent<CardModel>()).value;

            // Loop through cards and see if any has the same value as valueToCheck
            for (int check = target; check < cardsInHand.Count; check++)
            {
                // We will find a match against self in the loop so make sure we don't check for the card we want to check
                // We may however have multiple pairs
                if (check != target && valueToCheck == (cardsInHand[check].GetComponent<CardModel>()).value)
                {
                    // A card matching several others is added once per match.
                    cardsWinningCurrent.Add(cardsInHand[target]);
                    cardsWinningCurrent.Add(cardsInHand[check]);
                    // TryParse fails only for A, J, Q and K, so only those pairs set pair; a pair
                    // of 10s still counts toward pairsAmount but pays nothing alone.
                    int valueParsedToInt;

                    // if the value of the card can't be parsed to an int it's a J, Q, K, or A and hence worth a Jacks Or Better
                    if (!int.TryParse(valueToCheck, out valueParsedToInt))
                        pair = true;

                    pairsAmount++;
                }
            }
        }

        // if we discover two pairs
        if (pairsAmount == 2)
        {
            // We don't need this combo cause we only need to know that the player have 2 pairs
            pair = false;

            // now we know 100% that the player has two pairs and not 3 of a kind or something else
            doublePair = true;
        }

        // check if there are any winning cards, if there is -> set them to the global winning list
        if(pair || doublePair)
        {
            cardsWinning = cardsWinningCurrent;
        }

    }

    void CheckForThreeOfKind()
    {
        // Help method - Eliminte cards that is not winning
        cardsWinningCurrent.Clear();

        // Keep track of how many cards we have in what spot
        int cardAmount = 0;

        // Check each card agains all the other cards
        for (int target = 0; target < cardsInHand.Count - 1; target++)
        {
            // cardAmount counts the target plus matches after it, so for K, K, K only the first K
            // reaches 3.
            string valueToCheck = (cardsInHand[target].GetComponent<CardModel>()).value;
            // firstly we have found this value to be a match
            cardAmount = 1;
            // Loop through cards and see if any has the same value as valueToCheck
            if (threeOfKind == false)
            {
                for (int check = target; check < cardsInHand.Count; check++)
                {
                    // We will find a match against self in the loop so make sure we don't check for the card we want to check
                    // We may however have multiple pairs
                    if (check != target && valueToCheck == (cardsInHand[check].GetComponent<CardModel>()).value)
                    {
                        cardsWinningCurrent.Add(cardsInHand[target]);
                        cardsWinningCurrent.Add(cardsInHand[check]);
                        cardAmount++;

                        // found a three of a kind
                        if (cardAmount == 3)
                        {
                            // if there has been found three of a kind we dont need this combo
                            pair = false;
                            // if there has been found three of a kind we dont need this combo
                            doublePair = false;
                            // The winning combo
                            threeOfKind = true;
                        }
                    }
                }
            }
        }

        // check if there are any winning cards, if there is -> set them to the global winning list
        if (threeOfKind)
        {
            cardsWinning = cardsWinningCurrent;
        }

    }

    void CheckForFourOfKind()
    {
        // Help method - Eliminte cards that is not winning
        cardsWinningCurrent.Clear();

        // Keep track of how many cards we have in what spot
        int cardAmount = 0;

        // Check each card agains all the other cards
        for (int target = 0; target < cardsInHand.Count - 1; target++)
        {
            // Same scan as three of a kind; only the first card of the four reaches cardAmount 4.
            string valueToCheck = (cardsInHand[target].GetComponent<CardModel>()).value;
            // firstly we have found this value to be a match
            cardAmount = 1;
            // Loop through cards and see if any has the same value as valueToCheck
            if (fourOfKind == false)
            {
                for (int check = target; check < cardsInHand.Count; check++)
                {
                    // We will find a match against self in the loop so make sure we don't check for the card we want to check
                    // We may however have multiple pairs
                    if (check != target && valueToCheck == (cardsInHand[check].GetComponent<CardModel>()).value)
                    {
                        cardsWinningCurrent.Add(cardsInHand[target]);
                        cardsWinningCurrent.Add(cardsInHand[check]);
                        cardAmount++;

                        // found a four of a kind
                        if (cardAmount == 4)
                        {
                            // if there has been found four of a kind we dont need this combo
                            pair = false;
                            // if there has been found four of a kind we dont need this combo
                            doublePair = false;
                            // if there has been found four of a kind we dont need this combo
                            threeOfKind = false;
                            // The winning combo
                            fourOfKind = true;
                        }
                    }
                }
            }
        }

        // check if there are any winning cards, if there is -> set them to the global winning list
        if (fourOfKind)
        {
            cardsWinning = cardsWinningCurrent;
        }
    }

    /// <summary>
    /// A 3+2 hand always sets threeOfKind first; K, K, K, 2, 2 gives the two distinct values 13 and
    /// 2.
    /// </summary>
    void CheckForFullHouse()
    {
        // We only want to check if we have something that could make a three of a kind
        if (pair || threeOfKind)
        {
            List<int> cardToInt = new List<int>();

            // convert card values to intergers - So we can chekc between numbers lates on
            for (int i = 0; i < cardsInHand.Count; i++)
            {
                cardToInt.Add(cardsInHand[i].GetComponent<CardModel>().intValue);
            }

            // With 5 cards and a full house we need more pairs - so we remove duplicates value with distinct and then we see whether we end up with 2 unique values
            if (cardToInt.Distinct().ToList().Count == 2)
            {
                // if there has been found a full house we dont need the other combos
                pair = false;
                // if there has been found a full house we dont need the other combos
                threeOfKind = false;
                // The winning combo
                fullHouse = true;

                // All the cards are winning cards
                cardsWinning = cardsInHand;
            }
        }
    }

    void CheckForStraight()
    {
        // lets assume that we have found a straight
        straight = true;

        // Store all integer values for the cards in the value list
        List<int> cardToInt = new List<int>();

        // Populate value list - With intiger numbers
        for (int i = 0; i < cardsInHand.Count; i++)
        {
            // Populate value list
            cardToInt.Add(cardsInHand[i].GetComponent<CardModel>().intValue);
        }

        // Sort value list <Ace, 2, ... K>
        cardToInt.Sort();

        // Edge case - If we have a Royal Flush -> Ace, 10, J, Q, K
        // The Ace is curently handles as the smallest value
        if (cardToInt[0] == 1 && cardToInt[1] == 10)
        {
            //...make the Ace have an intValue of 14
            cardToInt[0] = 14; // Replace Ace
            cardToInt.Sort(); // Resort the list
            // Set on ranks alone, without checking suit. The loop below clears it if the run
            // breaks, CheckForFlush leaves it as the only flag for a suited hand, and for an
            // unsuited A, 10, J, Q, K straight stays set too and wins first in the payout chain.
            royalFlush = true; // if they match - Royal Flush it is
        }

        // Loop card hand
        int startPoint = cardToInt[0] + 1;
        // E.g. the Ace moved to 14 gives 10, 11, 12, 13, 14; startPoint walks 11 to 14 and matches
        // each. Any pair breaks the run.
        for (int i = 1; i < cardsInHand.Count; i++)
        {
            // if the current card drawn isn't one higher than the one drawn before it isn't
            if (startPoint != cardToInt[i])
            {
                // It's not a straight
                straight = false;
                // Neither is it a Royal Flush
                royalFlush = false;
            }
            startPoint++;
        }

        // All the cards are winning cards
        if (straight || royalFlush)
        {
            cardsWinning = cardsInHand;
        }

    }

    void CheckForFlush()
    {
        flush = true;
        string suitToCheck = (cardsInHand[0].GetComponent<CardModel>()).suit;

        for (int target = 1; target < cardsInHand.Count; target++)
        {
            if (suitToCheck != (cardsInHand[target].GetComponent<CardModel>()).suit)
            {
                flush = false;
            }
        }

        // Check if we have both flush and straight
        if (flush && straight)
        {
            // Both flags are cleared so the hand pays once, as straight flush or, with royalFlush
            // set, as royal flush.
            flush = false;
            straight = false;
            if (!royalFlush)
                straightFlush = true;
            else
                straightFlush = false;
        }

        // All the cards are winning cards
        if (flush || straightFlush)
        {
            cardsWinning = cardsInHand;
        }
            

    }


    // Method that simply add 10 credits to the player for free - So we can play more
    public void AddCredits()
    {
        // Shows the purchase canvas and also grants 10 credits at once through BuyCredits.
        ShowIAPCanvas();
        CreditsController.instance.BuyCredits(10);
    }

    // Output text after specific amount of time
    IEnumerator OutputText(string outputText, float outputTextDelay)
    {
        yield return new WaitForSeconds(outputTextDelay);
        debugOutput.text = outputText;

    }

    // Method that shows IAP Canvas
    public void ShowIAPCanvas()
    {
        // isIOCoin picks which purchase canvas is used; HideIAPCanvas follows the same choice.
        if(isIOCoin)
        {
            IOCCanvas.SetActive(true);
        }
        else
        {
            IAPCanvas.SetActive(true);
        }

    }

    // Method that hides IAP Canvas
    public void HideIAPCanvas()
    {
        if (isIOCoin)
        {
            IOCCanvas.SetActive(false);
        }
        else
        {
            IAPCanvas.SetActive(false);
        }
    }

    // Method that closes the application
    public void QuitGame()
    {
        // Has no effect in the Unity editor.
        Application.Quit();
    }
}
