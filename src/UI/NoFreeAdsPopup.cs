/*
 * A popup that tells the player how long to wait before the next ad. ShowNoFreeAdsPopup pushes the
 * scene with time briefly running. Set then builds the description from the limiter's remaining
 * wait and its limits.
 */
namespace UI {
using UnityEngine;
using LorvaTor;
using LorvaTor.Injection;

	public class NoFreeAdsPopup : BasePopupScene {

		public const string SCENE = "TapjoyNoFreeAdsPopup";

		[Header("Layout")]
		public I2.Loc.Localize title = null;
		public I2.Loc.Localize description = null;

		[Inject(false)] App.TapjoyIntegration tapjoy = null;


        public static void ShowNoFreeAdsPopup( Scenes scenes ) {
			
			// If the game was paused, time runs during the push and is paused again once the scene
			// is loaded and filled.
			var stopped = Time.timeScale <= 0;
			
			// Time scale must be set at 1 for animations
			if ( stopped ) Time.timeScale = 1f;

			scenes.Push(SCENE,
				(SceneResult result) => {
					var popup = result.controller as NoFreeAdsPopup;

					popup.Set();

					if ( stopped ) Time.timeScale = 0;
				}
			);
		}


		public void Set() {

			var desc = description.GetComponent<UnityEngine.UI.Text>();
			var t = tapjoy.adsLimiter.GetShortestDelaiString();
			var format = string.Empty;

			// Example: a wait of 1 h 10 min 0 s gives 1, 10 and 0 with localized unit words,
			// joined by commas. Seconds always appear; hours and minutes appear only when
			// non-zero.
			if ( t.Hours > 0 ) format += t.Hours+" "+App.Localization.Localize("time_hours");
			if ( t.Minutes > 0 ) {
				if ( !format.IsNullOrEmpty() ) format += ", ";
				format += t.Minutes+" "+App.Localization.Localize("time_minutes");
			}
			if ( !format.IsNullOrEmpty() ) format += ", ";
			format += t.Seconds+" "+App.Localization.Localize("time_seconds");

			// Format arguments: the wait text, the minimum delay in minutes (15), the maximum
			// count (5) and the expiry window in hours (24).
			desc.text = string.Format(App.Localization.Localize("tapjoy_nofreeads_desc"),
				format,
				App.TapjoyAdsLimiter.MIN_DELAY_BETWEEN_AD/60,
				App.TapjoyAdsLimiter.MAX_LISTED_ITEMS,
				Mathf.RoundToInt(App.TapjoyAdsLimiter.MAX_TIMESTAMP_DURATION/3600f)
			);
		}


        public void ClickOk() {

			Close();
		}

    }
}
