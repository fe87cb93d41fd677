/*
 * Offers a second daily reward in exchange for a video. DailyReward pushes this popup and calls
 * Setup, which reveals the title and description hidden in Awake. WatchVideo records the choice
 * and closes the popup. Once hiding completes, it either shows the preloaded video placement and
 * reports that placement's success or failure callback, or reports false right away, to
 * DailyReward.OnVideoPopupEnd.
 */
using LorvaTor;
using LorvaTor.Injection;
using Swipe;
using UnityEngine;
using UnityEngine.Events;

namespace UI
{
    public class DailyRewardVideoPopup : BasePopupScene
    {
        public const string SCENE = "DailyRewardPopup";

        [Header("Layout")]
        public I2.Loc.Localize title;
        public I2.Loc.Localize description;

        /// <summary>
        /// Only WatchVideo sets this; closing any other way leaves it false, which counts as
        /// declining.
        /// </summary>
        bool watchVideo;
        App.Store.Currency currency;
        DailyReward dailyReward;

        [Inject(false)]
        App.TapjoyPlacements tapjoyPlacements;

        protected override void Awake ()
        {
            base.Awake ();
            Injector.Inject (this);

            if (title != null) title.gameObject.SetActive (false);
            if (description != null) description.gameObject.SetActive (false);

            // Preloaded here so the placement can be shown when the popup finishes hiding.
            tapjoyPlacements.Preload(App.TapjoyPlacementType.DailyDoubleReward);
        }

        public void Setup(DailyReward dailyReward)
        {
            this.dailyReward = dailyReward;

            UpdateLayout ();
        }

        void UpdateLayout()
        {
            if (title != null) title.gameObject.SetActive (true);
            if (description != null) description.gameObject.SetActive (true);
        }

        public void WatchVideo()
        {
            watchVideo = true;
            Close ();
        }

        protected override void OnHideComplete ()
        {
            // Without Setup there is nothing to report to, so only the base hide completion runs.
            if (dailyReward != null)
            {
                if (watchVideo)
                {
                    tapjoyPlacements.Show(App.TapjoyPlacementType.DailyDoubleReward, delegate()
                        {
                            dailyReward.OnVideoPopupEnd(true);
                        }
                        , delegate()
                        {
                            dailyReward.OnVideoPopupEnd(false);
                        });
                }
                else
                {
                    dailyReward.OnVideoPopupEnd(false);
                }
            }

            base.OnHideComplete ();
        }
    }
}
