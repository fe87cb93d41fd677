/*
 * Connects Tapjoy connection and video events to the game. Start injects dependencies, subscribes
 * to SDK events and listens for social sign-in; a successful sign-in sets the Tapjoy user ID to
 * the local user's ID. A successful connection makes the placement handlers, and each completed
 * video advances the watch-ads achievement until it is complete. The engagement methods report
 * fixed action IDs, but only while the SDK is connected.
 */
namespace App {

	using UnityEngine;
	using LorvaTor.Achievements;
	using LorvaTor;
	using LorvaTor.Injection;
	using TapjoyUnity;
	using UnityEngine.Events;

	using UI;

	/// <summary>
	/// Ads !
	/// </summary>
	public class TapjoyIntegration : MonoBehaviour {

		public TapjoyPlacements placements;
		public TapjoyCurrency currency;
		public TapjoyTrackPurchase trackPurchase;
		public TapjoyAdsLimiter adsLimiter;

		/// <summary>
		/// Assigned by Injector.Inject in Start, before its sign-in event is used.
		/// </summary>
		[Inject(false)] GameSocial social = null;

		[Space(4)]
		public Achievement watchAdsAchievement = null;

		/// <summary>
		/// Log writes only while this is true.
		/// </summary>
		private static bool showLog = false;

		private void Start () {

			Injector.Inject(this);

            Tapjoy.OnConnectSuccess += HandleConnectSuccess;
			Tapjoy.OnConnectFailure += HandleConnectFailure;

			Tapjoy.OnVideoStart += HandleVideoStart;
			Tapjoy.OnVideoError += HandleVideoError;
			Tapjoy.OnVideoComplete += HandleVideoComplete;

            // Sign-in succeeds only after a social login, so the Tapjoy user ID is set later than
            // connection.
            social.onSignInResult.AddListener(OnSocialSignIn);
		}


		private void OnDisable() {

			Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
			Tapjoy.OnConnectFailure -= HandleConnectFailure;

			Tapjoy.OnVideoStart -= HandleVideoStart;
			Tapjoy.OnVideoError -= HandleVideoError;
			Tapjoy.OnVideoComplete -= HandleVideoComplete;
		}

        private void OnSocialSignIn(bool success) {

			if ( success ) Tapjoy.SetUserID(Social.localUser.id);
        }

		private void HandleConnectSuccess() {
			Log("Handle Connect Success");

			// Tapjoy advises that once the Tapjoy SDK has connected, enable placement callbacks
			placements.InitHandlers();
		}


		private void HandleConnectFailure () {
			Log("Handle Connect Failure");
		}


		public void HandleVideoStart() {
			Log("HandleVideoStarted");
		}


		public void HandleVideoError(string status) {
			Log("HandleVideoError, status: " + status);
		}


		public void HandleVideoComplete() {
			Log("HandleVideoComplete");

			// The check stops increments once the achievement is complete.
			if ( !watchAdsAchievement.IsComplete() ) {
				watchAdsAchievement.Increment(1);
			}
		}


		public void CompleteEngagementFirstLevel() {
			CompleteEngagement("TAPJOY_ACTION_ID_1"); // engagement level 1
		}


		public void CompleteEngagement2() {
			CompleteEngagement("TAPJOY_ACTION_ID_2"); // engagement level 2
		}


		public void CompleteEngagement3() {
			CompleteEngagement("TAPJOY_ACTION_ID_3"); // engagement level 3
		}


		private void CompleteEngagement(string id) {

			// With no connection the action is not sent.
			if ( !Tapjoy.IsConnected ) return;

			Tapjoy.ActionComplete(id);
		}

		public static void Log(string text) {
			if ( showLog ) Debug.Log("TapjoyIntegration : "+text);
		}

	}
}
