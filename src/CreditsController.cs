using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Singleton for the credit balance. Every change is written to PlayerPrefs at once, so the balance
/// and the won and lost totals survive a restart.
/// </summary>
public class CreditsController : MonoBehaviour {

    public static CreditsController instance;

    public Text creditsText;

    private int credits;
    private int creditsLost;
    private int creditsWon;

    // Use this for initialization
    void Start () {
        // instance is set in Start, so other scripts must not read it before this Start has run;
        // Poker.Start reads it.
        instance = this;

        // Load the credits from PlayerPrefs playerpref, or if doesnt exist make 0
        credits = PlayerPrefs.GetInt("credits", 0);
        creditsLost = PlayerPrefs.GetInt("creditsLost", 0);
        creditsWon = PlayerPrefs.GetInt("creditsWon", 0);
        // PlayerPrefs has no bool, so this flag is stored as 0 or 1.
        int hasGottenStartCredits = PlayerPrefs.GetInt("hasGottenStartCredits", 0);

        // If it's the first time we boot the game i.e credits == 0
        if(credits == 0 && hasGottenStartCredits == 0)
        {
            // Set credits to 50
            credits = 50;
            // Store credits to playerpref
            PlayerPrefs.SetInt("credits", credits);
            // Set hasGottenStartCredits to true, so we dont give free credits when credits == 0
            PlayerPrefs.SetInt("hasGottenStartCredits", 1);
        }
        
        // Display credits
        creditsText.text = credits.ToString();
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public int GetCredits() { return credits; }

    /// <summary>
    /// amount is subtracted as given, with no lower bound on the balance.
    /// </summary>
    public void LoseCredits(int amount)
    {
        // Take credits away from the player
        credits -= amount;

        // Store credits to playerpref
        PlayerPrefs.SetInt("credits", credits);

        // Update credits text
        creditsText.text = (credits).ToString();

        // Update credits lost
        creditsLost += amount;
        PlayerPrefs.SetInt("creditsLost", creditsLost);
        Debug.Log("creditsLost : " + creditsLost);
    }

    public void WinCredits(int amount)
    {
        // Add credits to the player
        credits += amount;

        // Store credits to playerpref
        PlayerPrefs.SetInt("credits", credits);

        // Update credits text
        creditsText.text = (credits).ToString();

        // Update credits won
        creditsWon += amount;
        PlayerPrefs.SetInt("creditsWon", creditsWon);
        Debug.Log("creditsWon : " + creditsWon);
    }

    public void BuyCredits(int amount)
    {
        // Add credits to the player
        credits += amount;

        // Store credits to playerpref
        PlayerPrefs.SetInt("credits", credits);

        // Update credits text
        creditsText.text = (credits).ToString();

        // Update credits lost
        creditsLost += amount;
        PlayerPrefs.SetInt("creditsLost", creditsLost);
        Debug.Log("creditsLost : " + creditsLost);
    }
}
