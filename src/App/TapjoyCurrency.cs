/*
 * Connects app code to the Tapjoy virtual-currency API. GetCurrencyBalance, SpendCurrency and
 * AwardCurrency forward straight to Tapjoy, and the results arrive later through the static events
 * subscribed in Start. Each response handler logs what it receives. HandleEarnedCurrency also asks
 * the SDK to show its default earned-currency alert. OnDisable removes every subscription that
 * Start adds.
 */
namespace App {
using UnityEngine;
using TapjoyUnity;

	public class TapjoyCurrency : MonoBehaviour {

		private void Start() {

			// Tapjoy events are static, so the SDK holds these delegates until they are removed in
			// OnDisable.
			Tapjoy.OnAwardCurrencyResponse += HandleAwardCurrencyResponse;
			Tapjoy.OnAwardCurrencyResponseFailure += HandleAwardCurrencyResponseFailure;

			Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
			Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;

			Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
			Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;

			TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
			TJPlacement.OnRewardRequest += HandleOnRewardRequest;

			Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;
		}

		private void OnDisable() {

			Tapjoy.OnAwardCurrencyResponse -= HandleAwardCurrencyResponse;
			Tapjoy.OnAwardCurrencyResponseFailure -= HandleAwardCurrencyResponseFailure;

			Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
			Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;

			Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
			Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;

			TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
			TJPlacement.OnRewardRequest -= HandleOnRewardRequest;

			Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;
		}

		/// <summary>
		/// Returns nothing; the balance or the error arrives through
		/// HandleGetCurrencyBalanceResponse or HandleGetCurrencyBalanceResponseFailure.
		/// </summary>
		public void GetCurrencyBalance() {

			Tapjoy.GetCurrencyBalance();
		}


		/// <summary>
		/// The outcome is reported asynchronously through HandleSpendCurrencyResponse or its
		/// failure handler, which receives an error string.
		/// </summary>
		public void SpendCurrency(int amount) {

			Tapjoy.SpendCurrency(amount);
		}


		/// <summary>
		/// The outcome is reported asynchronously through HandleAwardCurrencyResponse or its
		/// failure handler.
		/// </summary>
		public void AwardCurrency(int amount) {

			Tapjoy.AwardCurrency(amount);
		}


		public void HandleAwardCurrencyResponse(string currencyName, int balance) {
			
			Debug.Log("TapjoyIntegration :: HandleAwardCurrencySucceeded: currencyName: " + currencyName + ", balance: " + balance);
		}


		public void HandleAwardCurrencyResponseFailure(string error) {
			
			Debug.Log("TapjoyIntegration :: HandleAwardCurrencyResponseFailure: " + error);
		}
		
		
		public void HandleSpendCurrencyResponse(string currencyName, int balance) {
			
			Debug.Log("TapjoyIntegration :: HandleSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance);
		}
		
		
		public void HandleSpendCurrencyResponseFailure(string error) {
			
			Debug.Log("TapjoyIntegration :: HandleSpendCurrencyResponseFailure: " + error);
		}


		public void HandleGetCurrencyBalanceResponse(string currencyName, int balance) {
			
			Debug.Log("TapjoyIntegration :: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);			
		}
		
		
		public void HandleGetCurrencyBalanceResponseFailure(string error) {
			
			Debug.Log("TapjoyIntegration :: HandleGetCurrencyBalanceResponseFailure: " + error);
		}

		public void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId) {
			
		}
		
		
		public void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity) {
			
			Debug.Log("TapjoyPlacement :: Request reward : "+itemId+" x"+quantity);
		}


		/// <summary>
		/// Logs the earned amount, then lets the SDK show its own alert for it.
		/// </summary>
		public void HandleEarnedCurrency(string currencyName, int amount) {

			Debug.Log("TapjoyCurrency :: HandleEarnedCurrency: currencyName: " + currencyName + ", amount: " + amount);
			Tapjoy.ShowDefaultEarnedCurrencyAlert ();
		}
	}
}
