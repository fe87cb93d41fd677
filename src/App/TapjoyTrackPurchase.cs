/*
 * Sends each validated store purchase to Tapjoy purchase tracking, using the receipt's product ID
 * and the product's local currency code and price. The listener is added in Start, after
 * injection, and removed in OnDisable.
 */
namespace App {
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

using LorvaTor;
using LorvaTor.Injection;
using TapjoyUnity;

	public class TapjoyTrackPurchase : MonoBehaviour  {

		[Inject(false)] Store store = null;


		private void Start() {
			
			Injector.Inject(this);

			store.onPurchaseValidated.AddListener(TrackIAPPurchase);
		}

		
		private void OnDisable() {

			store.onPurchaseValidated.RemoveListener(TrackIAPPurchase);
		}


		public void TrackIAPPurchase(PurchaseEventArgs purchaseEvent, IPurchaseReceipt receipt) {
			
			// Create item details from purchase event args
			string productId = receipt.productID;
			string currencyCode = purchaseEvent.purchasedProduct.metadata.isoCurrencyCode;
			// localizedPrice is a decimal; it is cast to double for the SDK call.
			double price = (double) purchaseEvent.purchasedProduct.metadata.localizedPrice;

			Tapjoy.TrackPurchase(productId, currencyCode, price, null );
		}
	}
}
