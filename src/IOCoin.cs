using UnityEngine;
using UnityEngine.UI;

//instantiate using single object that can be called from anywhere
//run all wallet api and transaction        
public class IOCoin : MonoBehaviour 
{
	[HideInInspector]
	public IOCoinApi api;
	public IOCoinWallet wallet;
	public string	walletDir = "iocoin-games";
	public bool autoStart = true;
	public string tickerUrl = "https://api.coinmarketcap.com/v1/ticker/iocoin/?convert=EUR";

	public Text uiWalletStatus;
	
	// Use this for initialization
	void Start () 
	{	
		// Kept across scene loads; IocoinController finds it with FindObjectOfType.
		DontDestroyOnLoad(this.gameObject);
		//start only one time at begining
		
		api = this.gameObject.AddComponent<IOCoinApi>();
		api.SetDir(walletDir);
		api.SetAutoStart(autoStart);
		api.SetTickerUrl(tickerUrl);

		if(uiWalletStatus!=null)
		{
			api.wallet.SetUIWalletStatus(uiWalletStatus);
		}
		api.Load();

		//alias reference of the api wallet, shorter to call
		wallet=api.wallet;
	}
	
	public void SendToAddress()
	{
		// Only raises the start flag; the amount and address come from PreparePayment, which
		// IocoinController calls first.
		wallet.payment.start	= true; //to start the payment
	}

    public void InsertCoin()
    {
        SendToAddress();
    }
}
