using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI; // New UI namespace
using CielaSpike; // Multithreading in Unity

using SimpleJSON; // Fastest Unity JSON I found :)

public class IOCoinApi : MonoBehaviour
{
	private string walletDirectory = "IOCoin";
	private string daemonPath;
	private string daemonArgBase;
	private string appdata;
	private string configPath;

	public IOCoinWallet wallet = new IOCoinWallet();

	private string rpcUser = "iocoinrpc";
	private string rpcPassword;
	private bool autoStart;
	private string tickerUrl;

	/**
	 * Load
	 */
	public void Load()
	{
		//
		// Get platform specific folders and filenames
		//

		// Defaults for Windows
		daemonPath = @"C:\Program Files (x86)\DIONS HTML5 Wallet\iocoind";
		// The trailing backslash lets configPath be appended directly; on Windows configPath
		// starts with "/" so the joined path mixes separators.
		appdata = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\";
		configPath = "/" + GetDir() + "/iocoin.conf";

		// Path for macOS and Linux
		if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor
			|| Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.LinuxEditor) {
			daemonPath = "/usr/local/bin/iocoind";
			appdata = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Library/";
			// On macOS and Linux appdata already ends in "/", so configPath has no leading slash here.
			configPath = GetDir() + "/iocoin.conf";
		}

		//
		// Try to load configuration and perform wallet check if found
		//
		if (LoadConfig()) {
			// Passing a string makes UpdateStatus show it verbatim instead of deriving a message
			// from the status flags.
			wallet.UpdateStatus("Checking I/O Coin wallet status");

			// Add rcp user and password to daemonArgBase
			daemonArgBase = "-rpcuser=" + GetRpcUser () + " -rpcpassword=" + GetRpcPassword () + " ";

			// Start daemon if requested.
			if (autoStart) {
				// StartDaemon launches the process and ends immediately; it does not wait for the
				// daemon to accept RPC calls, so early polls may report offline.
				StartCoroutine (StartDaemon());
			}

			// UpdateWallet reschedules itself, so it must be started exactly once; a second start
			// doubles the polling.
			StartCoroutine (UpdateWallet()); // always start this after the daemon and before updating the wallet
		} else {
			// Code 404 is set only here; UpdateWallet never runs in this branch, so nothing
			// overwrites it.
			wallet.status.code = 404;
			wallet.status.message = "No config found, can not start wallet";
			wallet.UpdateStatus("No I/O Coin wallet configuration found, can not start wallet.");
		}
	}

	/**
	 * Load configuration file
	 **/
	private bool LoadConfig()
	{
		try
		{
			string line;
			// Create a new StreamReader, tell it which file to read and what encoding the file
			// was saved as
			StreamReader theReader = new StreamReader(appdata + configPath, Encoding.Default);

			// Immediately clean up the reader after this block of code is done.
			// You generally use the "using" statement for potentially memory-intensive objects
			// instead of relying on garbage collection.
			// (Do not confuse this with the using directive for namespace at the 
			// beginning of a class!)
			using (theReader)
			{
				// While there's lines left in the text file, do this:
				do
				{
					line = theReader.ReadLine();

					if (line != null)
					{
						// Split the line into key and value at the first '='
						string[] entries = line.Split(new char[] { '=' }, 2);
						if (entries.Length > 1)
						{
							if (entries[0] == "rpcuser")
							{
								SetRpcUser (entries [1]);
							}

							if (entries[0] == "rpcpassword")
							{
								SetRpcPassword (entries[1]);
							}
						}
					}
				}
				while (line != null);

				// Done reading, close the reader and return true to broadcast success
				theReader.Close();
					
				// Rpc credentials are mandatory in the config file, check them:
				if (rpcUser.Length == 0 || rpcPassword.Length == 0) {
					// A config without rpcpassword leaves rpcPassword null, so this check throws
					// and the catch returns false.
					return false;
				}

				return true;
			}
		}

		// If anything broke in the try block, log the message and report failure
		catch (Exception e)
		{
			// Any read failure, including a missing config file, ends here and is reported only as
			// false.
			UnityEngine.Debug.Log(e.Message);
			return false;
		}
	}

	/**
	 * Start I/O Coin daemon
	 */
	private IEnumerator StartDaemon() {
		new Process
		{
			StartInfo =
			{
				FileName = daemonPath,
				Arguments = "-datadir=\"" + appdata + GetDir() + "\" -server=1",
				CreateNoWindow = true,
				UseShellExecute = false
			}
		}.Start();

		yield break;
	}

	/**
	 * UPDATE WALLET!
	 **/
	private IEnumerator UpdateWallet()
	{
		// Poll interval in seconds: 10 normally, 5 while online but not yet synced.
		float timer = 10f;

		// Check getinfo
		this.StartCoroutineAsync(GetInfo());

		// If online, perform more checks
		if (wallet.status.online)
		{
			// Check syncing
			this.StartCoroutineAsync(GetSynced());

			// Get price
			StartCoroutine (GetIOCoin());

			// If payment is scheduled, perform next step
			if (wallet.payment.start)
			{
				// Try to do payment
				this.StartCoroutineAsync(SendToAddress());
			}

			// If not synced, shorten timer
			if (!wallet.status.synced)
			{
				// The synced flag read here is the one left by the previous cycle.
				timer = 5f;
			}
		}
		else
		{
			// GetInfo and the other checks run asynchronously, so the online flag tested above
			// reflects the previous cycle, not this one.
			wallet.status.synced = false;
		}

		// Update wallet before next loop
		wallet.UpdateStatus();

		// Wait for timer...
		yield return new WaitForSeconds(timer);
		
		// Loop
		StartCoroutine(UpdateWallet());
	}

	/**
	 * GET INFO
	 * Check balance and online status
	 */
	private IEnumerator GetInfo() {
		Process process = new Process
		{
			StartInfo =
			{
				FileName = daemonPath,
				Arguments = daemonArgBase + "getinfo",
				CreateNoWindow = true,
				UseShellExecute = false,
				RedirectStandardError = true,
				RedirectStandardOutput = true
			}
		};
		process.Start ();
		// WaitForExit blocks until the daemon CLI returns; this method is run through
		// StartCoroutineAsync so the wait stays off the main thread.
		process.WaitForExit ();
		// Output is read only after exit, so a very large getinfo reply could fill the pipe before
		// the process ends.
		string output = process.StandardOutput.ReadToEnd();
		int exitCode = process.ExitCode;
		process.Close();
			
		// Check if daemon works
		if (exitCode != 0) {
			// -1 marks the balance as unknown; UpdateBalance skips conversion while it holds this
			// value.
			wallet.balance.ioc = -1f;
			wallet.status.online = false;

			yield break;
		}

		var N = JSON.Parse(output);
			
		wallet.status.online = true;
		wallet.balance.ioc = N ["balance"].AsFloat;

		// Unset locked status
		wallet.status.locked = true;

		// Check unlocked
		if (N["unlocked_until"].AsInt > 0)
		{
			wallet.status.locked = false;
		}
	}
		
	/**
	 * GET SYNCED
	 * When synced correctly
	 */
	private IEnumerator GetSynced() {
		int currentBlock = 0;
		int blocksFromPeers = 0;

		// Get current block
		Process process = new Process
		{
			StartInfo =
			{
				FileName = daemonPath,
				Arguments = daemonArgBase + "getblockcount",
				CreateNoWindow = true,
				UseShellExecute = false,
				RedirectStandardError = true,
				RedirectStandardOutput = true
			}
		};
		process.Start ();
		process.WaitForExit ();
		// Standard error is read before standard output; both are consumed only after the process
		// has exited.
		string outputError = process.StandardError.ReadToEnd();
		string output = process.StandardOutput.ReadToEnd();
		int exitCode = process.ExitCode;
		process.Close();
			
		// Check if daemon works
		if (exitCode != 0) {
			wallet.block = 0;
			wallet.balance.ioc = -1f;
			wallet.status.online = false;
			wallet.status.synced = false;
			wallet.status.message = outputError;
			yield break;
		}

		// The CLI prints the block count as a bare integer; Int32.Parse throws on anything else.
		currentBlock = Int32.Parse (output);
		wallet.block = currentBlock;

		// A count of 0 leaves the synced flag as it was.
		if (currentBlock == 0)
		{
			yield break;
		}

		// Get blocks of peers
		process = new Process
		{
			StartInfo =
			{
				FileName = daemonPath,
				Arguments = daemonArgBase + "getnumblocksofpeers",
				CreateNoWindow = true,
				UseShellExecute = false,
				RedirectStandardError = true,
				RedirectStandardOutput = true
			}
		};
		process.Start ();
		process.WaitForExit ();
		outputError = process.StandardError.ReadToEnd();
		output = process.StandardOutput.ReadToEnd();
		exitCode = process.ExitCode;
		process.Close();

		// Check if daemon works
		if (exitCode != 0) {
			wallet.status.synced = false;
			wallet.status.message = outputError;
			yield break;
		}

		blocksFromPeers = Int32.Parse (output);
		if (blocksFromPeers == 0)
		{
			wallet.status.synced = false;
			yield break;
		}

		// Example: peers report 1000, local is 996, delta 4, so the wallet counts as synced; at
		// 990 the delta is 10 and it does not.
		int delta = blocksFromPeers - currentBlock;
		wallet.block = currentBlock;
		wallet.blocksFromPeers = blocksFromPeers;

		// If delta is larger than 5 then we are not synced yet
		// Is generating blocks faster than syncing?
		if (delta > 5)
		{
			wallet.status.synced = false;
			yield break;
		}
			
		// Update wallet
		wallet.status.synced = true;
	}

	/**
	 * Setter/getter for wallet configuration directory
	 * Eg. IOCoin (Windows/Linux) or .IOCoinWallet (macOS)
	 */
	public void SetDir(string walletDirectory) {
		this.walletDirectory = walletDirectory;
	}
	private string GetDir() {
		return this.walletDirectory;
	}

	/**
	 * Setter/getter for rpc credentials
	 */
	private void SetRpcUser(string rpcUser) {
		this.rpcUser = rpcUser;
	}
	private string GetRpcUser() {
		return this.rpcUser;
	}
	private void SetRpcPassword(string rpcPassword) {
		this.rpcPassword = rpcPassword;
	}
	private string GetRpcPassword() {
		return this.rpcPassword;
	}

	/**
	 * Setter for start daemon flag
	 */
	public void SetAutoStart (bool autoStart) {
		this.autoStart = autoStart;
		// Mirrored into the wallet so UpdateStatus can report "checking" instead of "offline"
		// while the daemon starts.
		this.wallet.autoStart = autoStart;
	}

	/**
	 * Setter for the price ticker url
	 */
	public void SetTickerUrl (string tickerUrl) {
		this.tickerUrl = tickerUrl;
	}

	/**
	 * GET COIN
	 */
	private IEnumerator GetIOCoin() {
		if (!wallet.status.online) {
			yield break;
		}

		using (UnityWebRequest webRequest = UnityWebRequest.Get(tickerUrl))
		{
			yield return webRequest.SendWebRequest();

			if (webRequest.isNetworkError || webRequest.isHttpError) {
				wallet.status.message = webRequest.error;
			}
			else
			{
				var N = JSON.Parse(webRequest.downloadHandler.text);
				// Prices are parsed with the invariant culture because the ticker returns
				// dot-decimal strings regardless of the player's locale.
				wallet.UpdatePrice(float.Parse (N [0] ["price_btc"].Value, CultureInfo.InvariantCulture), float.Parse (N [0] ["price_usd"].Value, CultureInfo.InvariantCulture), float.Parse (N [0] ["price_eur"].Value, CultureInfo.InvariantCulture));
			}
		}
	}
		
	/**
	 * SEND ME TO ADDRESS!
	*/
	private IEnumerator SendToAddress() {
		// Check if ready to go...
		wallet.payment.start = false;
		// 1337 is set only by UpdateStatus when online, synced, funded and unlocked.
		if (wallet.status.code != 1337) {
			wallet.SetPaymentError ("-1", "Wallet not ready for payment.");
			yield break;
		}

		if (wallet.payment.targetAddress == "")
		{
			wallet.SetPaymentError ("-1", "No target address set.");
			yield break;
		}

		// The address is concatenated into the command line, so only letters and digits are
		// accepted to keep it a single argument.
		if (!IsPlainAddress (wallet.payment.targetAddress))
		{
			wallet.SetPaymentError ("-1", "Invalid target address.");
			yield break;
		}

		// Blocks a second send until ResetPaymentStatus clears inProgress and paid.
		if (wallet.payment.inProgress || wallet.payment.paid)
		{
			wallet.SetPaymentError ("-1", "Payment failed, reset and try again.");
			yield break;
		}

		// Prepare payment = call api
		wallet.SetPaymentInProgress();

		// Prepare process, set daemon, etc
		Process process = new Process();

		// Process settings
		process.StartInfo.FileName = daemonPath;
		// Amount uses the invariant culture so the daemon always receives a dot as decimal
		// separator, e.g. "0.25".
		process.StartInfo.Arguments = daemonArgBase + "sendtoaddress " + wallet.payment.targetAddress + " " + wallet.payment.targetAmount.ToString(CultureInfo.InvariantCulture);
		process.StartInfo.CreateNoWindow = true;
		process.StartInfo.UseShellExecute = false;
		process.StartInfo.RedirectStandardError = true;
		process.StartInfo.RedirectStandardOutput = true;

		// Other non OS specific code
		process.Start();
		process.WaitForExit();
		string outputError = process.StandardError.ReadToEnd();
		string output = process.StandardOutput.ReadToEnd();
		int exitCode = process.ExitCode;
		process.Close ();

		// Check Exit Code
		// Wallet not found: 87
		// Wallet locked: 13

		if (exitCode != 0)
		{
			// Wallet not found error
			if (exitCode == 87)
			{
				wallet.SetPaymentError (outputError, "No wallet found, please start your I/O Coin wallet.");
			}
			else if (exitCode == 13)
			{
				wallet.SetPaymentError (outputError, "Your wallet is locked, please unlock your I/O Coin wallet.");
			}
			else
			{
				wallet.SetPaymentError (outputError, "Unknown I/O Coin wallet error (" + exitCode + ").");
			}

			yield break;
		}

		// On success the daemon output is stored as the response and paid becomes true; inProgress
		// stays true until reset.
		wallet.SetPaymentSuccess (output);

		// Done...
		yield break;
	}

	/**
	 * Only letters and digits may be passed to the daemon as address
	 */
	private static bool IsPlainAddress (string address) {
		if (string.IsNullOrEmpty (address)) {
			return false;
		}

		foreach (char c in address) {
			if (!char.IsLetterOrDigit (c)) {
				return false;
			}
		}

		return true;
	}

	/**
	 * Obtain I/O Coin credentials from statusList using alias name
	 */
	private IEnumerator GetAlias (string alias) {
		// The lookup result stays local to this coroutine and is not returned.
		Dictionary<string, string> dic = new Dictionary<string, string>();

		Process process = new Process
		{
			StartInfo =
			{
				FileName = daemonPath,
				Arguments = daemonArgBase + "statusList",
				CreateNoWindow = true,
				UseShellExecute = false,
				RedirectStandardError = true,
				RedirectStandardOutput = true
			}
		};
		process.Start ();
		process.WaitForExit ();
		string output = process.StandardOutput.ReadToEnd();
		int exitCode = process.ExitCode;
		process.Close();
			
		// Check if daemon works
		if (exitCode != 0) {
			yield break;
		}

		// Create empty dictionary
		dic.Add("alias", "");
		dic.Add("address", "");
		dic.Add("encrypted", "");
			
		// Loop the list
		var N = JSON.Parse(output);
			
		// First entry whose alias matches wins; with no match all three values remain empty.
		for (int Index = 0; Index < N.Count; Index++) {
			if (N[Index]["alias"].Value == alias)
			{
				dic["alias"] = N[Index]["alias"].Value;
				dic["address"] = N[Index]["address"].Value;
				dic["encrypted"] = N[Index]["encrypted"].Value;
				break;
			}
		}
	}
}
