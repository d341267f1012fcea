using UnityEngine;

public class Hodl : MonoBehaviour {

    // The num from what position in the holds, e.g 4rd card
    public int holdPosition;

    public GameObject IAPCanvas;

    /// <summary>
    /// Needs a Collider on this object; ignored while the purchase canvas is open.
    /// </summary>
    private void OnMouseUp()
    {
        // don't do anything when the IAPCanvas is accived
        if (IAPCanvas.activeInHierarchy)
            return;


        Poker.instance.HoldButtonHandler(holdPosition);

    }
}
