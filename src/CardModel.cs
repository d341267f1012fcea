using UnityEngine;

/// <summary>
/// Scene copy of one dealt card. Update reassigns the sprite every frame from faceUp, so setting
/// faceUp alone switches between face and back.
/// </summary>
public class CardModel : MonoBehaviour {
    // face and back of the card
    public Sprite cardFace;
    public Sprite cardBack;

    // suit card category
    public string suit;
    // value A, 2-10, J, Q, K
    public string value;
    public int intValue;
    // card face CardBack = false, CardFace is true
    public bool faceUp = false;

    // if the card is held
    public bool hold;

    // visual indicator of when the card is held
    public GameObject holdIndicator;

    // render the card
    private SpriteRenderer sr;

    // audio source which plays the card flip sound
    public AudioSource flipCardSound;

    // Use this for initialization
    void Start () {
        sr = GetComponent<SpriteRenderer>();
    }
	
	// Update is called once per frame
	void Update () {
        // If the card is set to faceUp display the card front
		if(faceUp == true)
        {
            sr.sprite = cardFace;
        }
        else
        {
            sr.sprite = cardBack;
        }
	}

    /// <summary>
    /// Only stores the face; it shows on the next frame once faceUp is true.
    /// </summary>
    public void SetSprite(Sprite cardFaceToSet)
    {
        cardFace = cardFaceToSet;
    }

    public void FlipCardOpen()
    {
        flipCardSound.Play();
        faceUp = true;
    }
}
