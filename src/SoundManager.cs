using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour {

    // SoundManager singleton
    public static SoundManager instance;

    // Audio sources = Win sounds
    public AudioSource winGood;
    public AudioSource winBetter;
    public AudioSource winAwesomeness;

    // Audio source = Both winning sound, cause player deserve it
    // And only for second round, so the player can know if they are on to something - So heads up
    public AudioSource headsUp;

    // Make sound when player holds a card
    public AudioSource holdCard;

    // Its time to start to play the sounds
    void Start () {
        // Set in Start, so callers must not use instance before this Start has run.
        instance = this;
    }

    // Winning level - 1, 2 or 3 - Based on combo on the second round
    public void PlayWin(int level)
    {
        // Who can't jump high when he hears this :)
        if (level == 2)
        {
            // Any level other than 2 or 3, including 1, falls through to winGood.
            winBetter.Play();
        }

        // The player is on fire
        else if (level == 3)
        {
            winAwesomeness.Play();
        }

        // player good - Keep playing
        else
            winGood.Play();
        
    }

    // Sound on second round if player is on to something
    public void PlayHeadsUp()
    {
        // Played after the deal for any combo flag, including pair, which counts only A, J, Q and
        // K pairs.
        headsUp.Play();
    }

    // Sound when the player decides to go for it
    public void PlayHoldCard()
    {
        holdCard.Play();
    }
}
