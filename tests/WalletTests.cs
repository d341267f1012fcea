/*
 * Tests the I/O Coin wallet against a sample wallet copied into a temporary home, with simulated
 * time. Poll advances time in half-second steps and sleeps between them, so the daemon calls made
 * on worker threads can answer before the next check. InstallWallet must run before Host.Start so
 * the scripts find the wallet. ChangeWallet can edit single settings later, and WalletFile reads
 * the file back to check balances.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class WalletTests : PlayTest
{
    const string exampleAddress = "iEXAMPLEaddress0000000000000000000";
    // The daemon is started without waiting for it: when the first getinfo comes before it serves,
    // the wallet is online from the 20 s poll and ready from the 25 s one, not the 10 s and 15 s ones
    const float readyAfter = 26;
    readonly string walletDir;

    public WalletTests()
    {
        // The wallet directory is under the per-test HOME set by the base constructor, so it must
        // be built after that constructor has run.
        walletDir = Path.Combine(home, "Documents", "Library", "iocoin-games");
    }

    static IOCoin Ioc
    {
        get { return (IOCoin)UnityEngine.Object.FindObjectOfType(typeof(IOCoin)); }
    }

    // The sample wallet of stubs/, where the scripts read it, with the given settings changed
    void InstallWallet(params string[] settings)
    {
        var sample = AppContext.BaseDirectory;
        // Walks up from the test binary's directory until a folder containing stubs/wallet is
        // found.
        while (!Directory.Exists(Path.Combine(sample, "stubs", "wallet")))
            sample = Path.GetDirectoryName(sample);
        Directory.CreateDirectory(walletDir);
        foreach (var file in Directory.GetFiles(Path.Combine(sample, "stubs", "wallet")))
            File.Copy(file, Path.Combine(walletDir, Path.GetFileName(file)));
        foreach (var setting in settings)
            ChangeWallet(setting);
    }

    void ChangeWallet(string setting)
    {
        var file = Path.Combine(walletDir, "wallet");
        var key = setting.Split('=')[0] + "=";
        // Replaces each line that begins with the setting's key and its "=" with the whole
        // setting. For example, "balance=20" replaces "balance=100".
        File.WriteAllLines(file, File.ReadAllLines(file).Select(line => line.StartsWith(key) ? setting : line));
    }

    string WalletFile
    {
        get { return File.ReadAllText(Path.Combine(walletDir, "wallet")); }
    }

    // Lets the time pass, and the daemon's calls on worker threads the time to answer
    static void Poll(float seconds)
    {
        for (float passed = 0; passed < seconds; passed += 0.5f)
        {
            Host.Run(0.5f);
            Thread.Sleep(20);
        }
    }

    static void Pay(string address, float amount)
    {
        Ioc.wallet.PreparePayment(address, amount);
        Ioc.InsertCoin();
       
        // Pay allows 10 seconds for the daemon to settle the payment before the test reads the
        // message.
        Poll(10);
    }

    [Fact]
    public void TheWalletIsCheckedUntilItIsReady()
    {
        InstallWallet();
        Host.Start("Splash", false);
        Host.Run(Host.frameTime);
        Assert.Equal("Checking wallet status.", Ioc.uiWalletStatus.text);

        Poll(readyAfter);
        // Code 1337 is the wallet's ready status.
        Assert.Equal(1337, Ioc.wallet.status.code);
        Assert.Equal("Your balance is 100, ready to play.", Ioc.uiWalletStatus.text);
    }

    [Fact]
    public void TheBalanceIsPricedByTheTicker()
    {
        InstallWallet();
        Host.Start("Example", false);
        Poll(readyAfter);
        var balance = Ioc.wallet.balance;
        // At the ticker's rates the 100 IOC balance is 0.001234 BTC, 85 USD and 78 EUR.
        Assert.Equal(100 * 0.00001234f, balance.btc, 1e-9f);
        Assert.Equal(100 * 0.85f, balance.usd, 1e-3f);
        Assert.Equal(100 * 0.78f, balance.eur, 1e-3f);
    }

    [Fact]
    public void CoffeeOnTheIocTablePaysFiveIocForFiveCredits()
    {
        InstallWallet();
        Host.Start("Splash", true);
        Poll(readyAfter);
        var poker = Poker;
        Host.Do("credits");
        Assert.Contains("IOC Wallet Status: Wallet is ready. Balance IOC 100", Host.Screen());

        Host.Do("coffee");
        // On the IOC table, opening the store adds 10 credits and coffee adds 5, for 64. The
        // wallet balance drops from 100 to 95 only after later polls.
        Assert.Equal(49 + 10 + 5, Credits);
        Assert.False(poker.IOCCanvas.activeInHierarchy);
        Assert.Contains("Spawned: Thanks(Clone)", Host.Screen());
        Poll(25);
        Assert.Contains("balance=95\n", WalletFile);
        Assert.Equal(95, Ioc.wallet.balance.ioc);
    }

    [Fact]
    public void InsertingACoinInTheExamplePaysOneIoc()
    {
        InstallWallet();
        Host.Start("Example", false);
        Host.Run(Host.frameTime);
        var cube = ((Example)UnityEngine.Object.FindObjectOfType(typeof(Example))).transform;
        var turned = cube.rotation;
        Poll(readyAfter);
        // The cube is already turning while the wallet gets ready.
        Assert.NotEqual(turned, cube.rotation);

        Host.Do("insert");
        Poll(10);
        Assert.Single(output.ToString().Split('\n'), line => line == "Start your next scene (or whatever) now!");
        Assert.False(Ioc.wallet.payment.paid);
        Assert.Contains("balance=99\n", WalletFile);
    }

    [Theory]
    [InlineData(null, true, 404, "No I/O Coin wallet configuration found, can not start wallet.")]
    [InlineData("balance=100", false, -1, "Wallet offline, please start wallet.")]
    [InlineData("blocks=990", true, 200, "Wallet is syncing. 10 Blocks to go (990 / 1000).")]
    [InlineData("balance=0", true, 301, "Not enough balance, you need at least 1 IOC to play.")]
    [InlineData("unlocked_until=0", true, 400, "Wallet is ready, please unlock.")]
    public void TheStatusTellsWhatTheWalletLacks(string setting, bool autoStart, int code, string message)
    {
        // A null setting installs no wallet at all, which gives 404. The balance=100 line keeps
        // the sample's balance unchanged, so only the daemon not being started makes that wallet
        // offline.
        if (setting != null)
            InstallWallet(setting);
        Host.Start("Example", false);
        // autoStart is set before any time passes, so the first status check already sees it.
        Ioc.autoStart = autoStart;
        Poll(readyAfter);
        Assert.Equal(code, Ioc.wallet.status.code);
        Assert.Equal(message, Ioc.uiWalletStatus.text);
    }

    [Fact]
    public void PaymentWaitsForTheWalletAndFailsWhenTheDaemonIsGone()
    {
        InstallWallet();
        Host.Start("Example", false);
        Host.Run(Host.frameTime);
        Host.Do("insert");
        // At 21 s the wallet is not ready yet, so the coin inserted early is refused.
        Poll(readyAfter - 5);
        Assert.Equal("Wallet not ready for payment.", Ioc.wallet.payment.message);

        Poll(5);
        // Once .iocoind is gone from the home, the next payment reports that no wallet was found.
        File.Delete(Path.Combine(home, ".iocoind"));
        Pay(exampleAddress, 1);
        Assert.Equal("No wallet found, please start your I/O Coin wallet.", Ioc.wallet.payment.message);
    }

    [Fact]
    public void PaymentErrorsOfTheAddressTheAmountAPaymentUnresetAndALockedWallet()
    {
        InstallWallet();
        Host.Start("Example", false);
        Poll(readyAfter);

        Pay("", 1);
        Assert.Equal("No target address set.", Ioc.wallet.payment.message);
        Pay("iEXAMPLE; rm -rf ~", 1);
        Assert.Equal("Invalid target address.", Ioc.wallet.payment.message);
        // 1000 IOC is more than the balance of 100 and gives daemon error 6. Until
        // ResetPaymentStatus is called, every following payment fails with the reset message.
        Pay(exampleAddress, 1000);
        Assert.Equal("Unknown I/O Coin wallet error (6).", Ioc.wallet.payment.message);
        Pay(exampleAddress, 1);
        Assert.Equal("Payment failed, reset and try again.", Ioc.wallet.payment.message);
        Ioc.wallet.ResetPaymentStatus();
        ChangeWallet("unlocked_until=0");
        Pay(exampleAddress, 1);
        Assert.Equal("Your wallet is locked, please unlock your I/O Coin wallet.", Ioc.wallet.payment.message);
        // None of the attempts paid, so the balance is still 100.
        Assert.Contains("balance=100\n", WalletFile);
    }

    [Fact]
    public void TheIocButtonsWaitForTheWalletAndCheckTheBalance()
    {
        InstallWallet("balance=20");
        Host.Start("Splash", true);
        // At 4 s the wallet is not ready yet, so the coffee button asks the player to wait.
        Host.Run(4);
        Host.Do("credits");
        Host.Do("coffee");
        var paymentStatus = ((IocoinController)UnityEngine.Object.FindObjectOfType(typeof(IocoinController))).PaymentStatus;
        Assert.Equal("Please wait for the wallet to be ready.", paymentStatus.text);

        Poll(readyAfter - 6);
        Host.Do("whiskey");
        // With 20 IOC the whiskey is refused, and only the store's 10 credits were added.
        Assert.Equal("Not enough balance.", paymentStatus.text);
        Assert.Equal(49 + 10, Credits);
    }
}
