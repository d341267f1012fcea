using UnityEngine;

public class Example : MonoBehaviour {

	IOCoin ioc;

	// Use this for initialization
	void Start () {
		ioc = (IOCoin)FindObjectOfType (typeof(IOCoin));
		ioc.wallet.PreparePayment("iEXAMPLEaddress0000000000000000000", 1f);
	}
	
	// Update is called once per frame
	void Update () {
		// Check payment paid
		if (ioc.wallet.payment.paid) {
			// Reset at once so the paid branch runs only a single time per payment.
			ioc.wallet.ResetPaymentStatus ();
			UnityEngine.Debug.Log ("Start your next scene (or whatever) now!");
		}

		// Rotate the cube by converting the angles into a quaternion.
		transform.Rotate(Vector3.up, 90 * Time.deltaTime);
		transform.Rotate(Vector3.forward, 60 * Time.deltaTime);
	}
}
