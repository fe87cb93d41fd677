/*
 * Runs the last-chance offer after a lost level: the player can watch a rewarded ad, pay price in
 * hard currency, or cancel, and each path ends in Complete. Start preloads the extend-play
 * placement and animates the sidekick and both actions in, disabling the paid action when the
 * wallet is short. The ad and buy paths grant bonusLives through gameplay.LastChance and set
 * positive, while cancel leaves it false. The complete flag lets Complete run only once, and
 * onComplete is raised from OnHideComplete rather than from Complete.
 */
using System;
using App;
using Sound;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;
using I2.Loc;
using LorvaTor;
using LorvaTor.Injection;

namespace UI {
    public class WinChancePopup : BasePopupScene {
        public enum LastChanceChoice {
            Ad,
            Buy,
            Cancel
        }

        public const string SCENE = "WinChancePopup";
        public Action<WinChancePopup> onComplete;

        public Transform popFrom;

        [Header("Win Chance Popup")]
        public int bonusLives = 5;
        [HideInInspector]
        public bool positive = false;

        /// <summary>
        /// This field is private and not serialized, so the inspector cannot change it, and every
        /// affordability check and debit uses hard currency.
        /// </summary>
        App.Store.Currency currency = Store.Currency.hard;
        public int price = 150;

        [Header("Components")]
        public MainResources resources;
        public Localize title;
        public RectTransform sidekick;
        public RectTransform action1;
        public RectTransform action2;
        public ResourceCounter priceCounter;
        public BaseCounter livesCounter;

        [Header("Other")]
        public ConnectionCallout connectionCalloutPrefab;

        // Injection
        [Inject(false)]
        private GameSound gameSound;

        [Inject(false)]
        private App.GameAnalytics analytics;

        [Inject(false)]
        private App.Wallet wallet;

        [Inject(false)]
        private App.Gameplay gameplay;

        [Inject(false)]
        private App.TapjoyPlacements tapjoyPlacements;

        // Internal
        protected bool complete;
        protected bool placementLaunched;

        protected override void Awake() {
            base.Awake();

            positive = false;

            // The three groups start fully transparent so nothing shows before the Start sequence
            // slides them in.
            sidekick.GetComponent<CanvasGroup>().alpha = 0f;
            action1.GetComponent<CanvasGroup>().alpha = 0f;
            action2.GetComponent<CanvasGroup>().alpha = 0f;
        }

        protected override void Start() {
            base.Start();

            RequestExtendPlayPlacement();

            priceCounter.value = price;
            livesCounter.SetText("+" + bonusLives);

            Sequence seq = DOTween.Sequence();
            // Runs on unscaled time, so the entrance still plays while Time.timeScale is 0.
            seq.SetUpdate(true);

            // Animate Bottom Image
            seq.InsertCallback(0.2f, () => { Animations.slide.SlideIn(sidekick, new Vector2(-50, 0), 0.9f, Ease.OutQuint); });

            // Animate Actions
            seq.InsertCallback(0.7f, () => {
                float delay = 2f;
                // action2 is the paid option. When funds fall short it is made non-interactive,
                // its floater is stopped and its price is tinted red with a 75% alpha icon, but it
                // still slides in.
                if (!wallet.HasEnough(price, currency)) {
                    action2.GetComponent<Button>().interactable = false;
                    action2.GetComponentInChildren<SineFloater>().enabled = false;
                    ResourceCounter actionCounter = action2.GetComponentInChildren<ResourceCounter>();
                    if (actionCounter != null) {
                        actionCounter.counter.color = Color.red;
                        actionCounter.icon.color = new Color(1, 1, 1, 0.75f);
                    }
                }

                Animations.slide.SlideIn(action1, new Vector2(0, -50), 0.9f, Ease.OutQuint);
                Animations.slide.SlideIn(action2, new Vector2(0, -50), 1.2f, Ease.OutQuint, 0f, delay);
            });

            seq.Play();
        }

        public bool RequestExtendPlayPlacement() {
            return tapjoyPlacements.Preload(TapjoyPlacementType.LevelLoseExtendPlay);
        }

        public void StartExtendPlayPlacement() {
            analytics.LastChanceChoice(LastChanceChoice.Ad);
            // The returned flag gates OnAdComplete, so ad callbacks are ignored unless Show
            // reported a launch.
            placementLaunched = tapjoyPlacements.Show(TapjoyPlacementType.LevelLoseExtendPlay, () => { OnAdComplete(true); }, () => { OnAdComplete(false); });
        }

        public void Buy() {
            analytics.LastChanceChoice(LastChanceChoice.Buy);
            if (complete)
                return;

            // The debit happens 0.4s later inside this callback, and complete is checked again
            // there because Cancel or an ad may have finished the popup in the meantime.
            Delay.DelayCallTo(() => {
                if (complete)
                    return;
                // If the debit fails, no lives are granted, positive stays false and the popup
                // still closes.
                positive = wallet.Debit(price, currency, new Wallet.UpdateReason("level_last_chance", null), true);
                if (positive)
                    gameplay.LastChance(bonusLives, popFrom);
                Complete();
            }, 0.4f, transform);
        }

        protected void OnAdComplete(bool watched) {
            if (complete || !placementLaunched)
                return;

            Debug.Log("WinChancePopup :: OnAdComplete");

            if (watched) {
                // Lives are granted as soon as a watched ad reports back, while positive and
                // Complete wait 0.4s. A skipped ad closes the popup with positive false.
                gameplay.LastChance(bonusLives, popFrom);
            }

            Delay.DelayCallTo(() => {
                this.positive = watched;
                Complete();
            }, 0.4f, transform);
        }

        public void Cancel() {
            analytics.LastChanceChoice(LastChanceChoice.Cancel);
            if (complete)
                return;

            this.positive = false;
            Complete();
        }

        public override void Close() {
            // Closing by any route counts as a Cancel choice and is logged to analytics.
            Cancel();
        }

        protected void Complete() {
            // This guard keeps visibility.Hide and the onComplete chain to a single run even when
            // Buy, an ad callback and Cancel overlap.
            if (complete)
                return;
            complete = true;

            visibility.Hide();
        }

        protected override void OnHideComplete() {
            if (onComplete != null)
                onComplete(this);

            base.OnHideComplete();
        }

    }
}
