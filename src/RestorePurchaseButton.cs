/*
 * Asks the store to restore earlier purchases when a pointer is released; with hideButtonOnAndroid
 * set, the button deactivates itself in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RestorePurchaseButton : MonoBehaviour, IPointerUpHandler {

	public bool hideButtonOnAndroid=true;

	public void Start()
	{
		if (hideButtonOnAndroid) {
			this.gameObject.SetActive (false);
		}
	}

	#region IPointerUpHandler implementation

	public void OnPointerUp (PointerEventData eventData)
	{
		// Result arrives in ZallalinSDK.onTransactionsRestoredEvent.
		ZallalinSDK.Instance ().RestoreTransactions();
	}

	#endregion


}
