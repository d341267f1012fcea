using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI; // New UI namespace
using CielaSpike; // Multithreading in Unity

using SimpleJSON; // Fastest Unity JSON I found :)

public class IOCoinWallet
{
	/// <summary>
	/// Fields are public and written both by the polling code and by callers such as Example.
	/// </summary>
	public Status status = new Status();
	public Price price = new Price();
	public Balance balance = new Balance();
	public Payment payment = new Payment();

	private UnityEngine.UI.Text uiWalletStatus;
	public int block;
	public int blocksFromPeers;
	public bool autoStart;

	public class Status {
		// Online?
		public bool online;

		// Synced?
		public bool synced;

		// Status code
		public int code = 0;

		// Unlocked?
		public bool locked = true;

		// Status message
		public string message = "";
	}

	public class Price {
		public float btc;
		public float usd;
		public float eur;
	}

	public class Balance {
		public float ioc;
		public float btc;
		public float usd;
		public float eur;
		/// <summary>
		/// Minimum IOC balance required before the status can reach 301 or above.
		/// </summary>
		public float min = 0.01f;
	}

	public class Payment {
		// Payment?
		public bool start = false;
		public bool inProgress = false;
		public bool paid = false;

		// Result
		public bool error = false;
		public string response = "";
		public string message = "";

		// Where to sent IOC
		public string targetAddress = "iEXAMPLEaddress0000000000000000000"; // Default target address
		public float targetAmount = 0.01f; // Default to minimum IOC value, change if you want e.g. 0.25 for when a player clicks 'Game Over' or 1.00 when a player wins
	}

	/**
	 * Callback from wallet when started
	 */
	private void Start()
	{
		// This class is not a MonoBehaviour, so Unity never calls this Start.
		payment.targetAmount = balance.min;
	}

	/**
	 * Callback from wallet for updating price
	 */
	public void UpdatePrice(float btc, float usd, float eur) {
		this.price.btc = btc;
		this.price.usd = usd;
		this.price.eur = eur;

		UpdateBalance ();
	}
		
	/**
	 * Any balance update triggers a price update too
	 */
	public void UpdateBalance() {
		// Skipped while the balance is -1 so an offline wallet never yields negative converted
		// values.
		if (this.balance.ioc != -1f) {
			this.balance.btc = this.balance.ioc * this.price.btc;
			this.balance.usd = this.balance.ioc * this.price.usd;
			this.balance.eur = this.balance.ioc * this.price.eur;
		}
	}

	/**
	 * PAYMENT WRAPPERS
	 */
	public void PreparePayment (string targetAddress, float targetAmount) {
		this.payment.targetAddress = targetAddress;
		this.payment.targetAmount = targetAmount;
	}

	public void ResetPaymentStatus () {
		this.payment.start = false;
		this.payment.inProgress = false;
		this.payment.paid = false;
		this.payment.response = "";
		this.payment.error = false;
		this.payment.message = "";
	}

	public void SetPaymentInProgress () {
		this.payment.inProgress = true;
	}

	public void SetPaymentSuccess (string response) {
		this.payment.paid = true;
		this.payment.response = response;
	}

	public void SetPaymentError (string response, string message) {
		this.payment.response = response;
		this.payment.error = true;
		this.payment.message = message;
	}

	/**
	 * Setter for UI wallet text
	 */
	public void SetUIWalletStatus (UnityEngine.UI.Text uiWalletStatus) {
		this.uiWalletStatus = uiWalletStatus;
	}

	/**
	 * Update Status
	 */
	public void UpdateStatus(string walletStatus = null) {
		// Auto updating wallet status
		if(walletStatus == null)
		{
			// Check online status
			if (!status.online)
			{
				// If autostart is on we are not offline, just checking.
				if (this.autoStart)
				{
					// Code 0 means still checking, -1 offline, 100 online, 200 syncing, 300
					// synced, 301 too little balance, 400 locked, 1337 ready to pay.
					status.code = 0;
					status.message = "Checking wallet status.";
				}
				else
				{
					status.code = -1;
					status.message = "Wallet offline, please start wallet.";
				}
			}
			else
			{
				// Online
				status.message = "Wallet online, checking syncing status.";
				status.code = 100;

				// Check synced
				if (!status.synced)
				{
					// Unfinished info
					if (this.block == 0)
					{
						status.message = "Checking syncing status.";
					}
					else
					{
						if (this.block > 0 && this.blocksFromPeers > 0)
						{
							// Example: block 990 and peers 1000 give "10 Blocks to go (990 /
							// 1000)".
							int blocksToGo = this.blocksFromPeers - this.block;
							status.message = "Wallet is syncing. " + blocksToGo + " Blocks to go (" + this.block + " / " + this.blocksFromPeers + ").";
						}
						else
						{
							status.message = "Wallet is syncing.";
						}
						status.code = 200;
					}
				}
				else
				{
					// Synced!
					status.message = "Wallet synced, checking balance.";
					status.code = 300;

					// Minimum balance?
					if (balance.ioc < balance.min)
					{
						// The check compares against balance.min, 0.01 by default, not 1 IOC as
						// the message says.
						status.message = "Not enough balance, you need at least 1 IOC to play.";
						status.code = 301;
					}
					// Is wallet locked?
					else if (status.locked)
					{
						status.message = "Wallet is ready, please unlock.";
						status.code = 400;
					}
					else
					{
						// Everything is OK, let's go
						status.message = "Your balance is " + balance.ioc + ", ready to play.";
						status.code = 1337;
					}
				}
			}
		}
		else
		{
			// An explicit message leaves status.code unchanged.
			status.message = walletStatus;
		}

		// Check if UI wallet is set
		if (this.uiWalletStatus != null)
		{
			this.uiWalletStatus.text = status.message;
		}
	}
}
