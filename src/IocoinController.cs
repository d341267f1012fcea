/*
 * Trades IOC from the scene's IOCoin wallet for game credits. Start looks up the IOCoin component
 * once, Update mirrors the wallet status on screen, and each buy handler passes a fixed amount to
 * TransferIoc, which pays targetWalletAddress, adds the same number of credits and hides the
 * purchase canvas through Poker.
 */
using UnityEngine;
using UnityEngine.UI;

public class IocoinController : MonoBehaviour {
	private IOCoin ioc;

	public Text walletStatus;
	public Text PaymentStatus;
	public string	targetWalletAddress;
    public GameObject thanks;

	// Use this for initialization
	void Start () 
	{
		PaymentStatus.text = "";
		ioc = (IOCoin)GameObject.FindObjectOfType(typeof(IOCoin));
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(ioc!=null)
		{
			// Only code 1337 counts as ready; any other code shows the wallet's own message.
			if(ioc.wallet.status.code==1337)
			{
				walletStatus.text = "Wallet is ready. Balance IOC "+ioc.wallet.balance.ioc;
			}
			else
			{
				walletStatus.text = ioc.wallet.status.message;
			}
		}
	}

	//BUY ME BUTTONS
	public void BuyCoffee()
	{ 
		TransferIoc(5);
	}

	public void BuyBeer()
	{
		TransferIoc(10);
	}

	public void BuyWhiskey()
	{
		TransferIoc(25);
	}

	//Payment Methods
	private void TransferIoc(int amount)
	{ 
		string msg = "Please wait for the wallet to be ready.";

		if(ioc.wallet.status.code==1337)
		{ 
            //check balance is enough
            if (ioc.wallet.balance.ioc >= amount)
            {
                ioc.wallet.ResetPaymentStatus();
                // Payment is reset and prepared before SendToAddress sets the start flag;
                // BuyWhiskey pays 25 IOC and grants 25 credits.
                ioc.wallet.PreparePayment(targetWalletAddress, amount);	//preparing before transaction
                ioc.SendToAddress();					//to must called in here
                CreditsController.instance.BuyCredits(amount);

                Poker.instance.HideIAPCanvas();
                Instantiate(thanks);
            }
            else
            {
                msg = "Not enough balance.";
                PaymentStatus.text = msg;
            }

		} 
		else
		{
			// Codes above 300 replace the default wait message with the wallet's message.
			if(ioc.wallet.status.code>300)
			{
				msg = ioc.wallet.status.message;
			}
			PaymentStatus.text = msg;
		}
	}
}
