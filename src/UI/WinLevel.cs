/*
 * Shows the end-of-level screen from gameData.result. Start picks the title term, the reward to
 * display, the star count and win or fail music, then builds one unscaled DOTween timeline that
 * brings in the header, counters, stars, reward, a button and rays. The open-pack button grants
 * the reward pack through packManager and opens PackPopup, after which the continue button takes
 * over. Continue plays the outro once, shows an interstitial after a win, or goes straight to
 * Hide, which resets time scale and changes the scene to Hub. A separate video pack button,
 * offered after wins, gives videoPack once its placement reports completion.
 */
using App;
using Sound;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using LorvaTor;
using LorvaTor.Injection;

namespace UI {
    public class WinLevel : BasePopupScene {
        public const string SCENE = "WinLevel";

        [Header("Components")]
        public RectTransform header;
        public MainResources mainResources;
        public Image crownImage;
        public I2.Loc.Localize title;
        public ResourceCounter resources;
        public ResourceCounter lives;
        public WinStars stars;
        public GameObject starsHolder;
        public WinReward winReward;
        public CanvasGroup rays;
        public CanvasGroup continueButton;
        public CanvasGroup openPackButton;
        public CanvasGroup videoPackButton;
        public Pack videoPack;
        public Image videoPackImage;
        public Image videoPackGiftImage;

        /// <summary>
        /// Rest position of videoPackButton, captured in Awake; AutoAnimate offsets every hop from
        /// this y value.
        /// </summary>
        private Vector3 videoPackGiftImagePosition;
        /// <summary>
        /// Holds only the most recent AutoAnimate sequence, because each loop replaces it.
        /// </summary>
        private Sequence videoPackGiftSequence;

        [Header("Audio")]
        public AudioClip winMusic;
        public AudioClip failMusic;

        [Header("Other")]
        // Level that triggers Outro cinematic
        public Level finalLevel;
        // Level that triggers sending of Tapjoy First Level Complete event
        public Level firstLevel;

        // Injection
        [Inject(false)]
        private GameSound gameSound;

        [Inject(false)]
        private PackManager packManager;

        [Inject(false)]
        private TapjoyPlacements tapjoyPlacements;

        [Inject(false)]
        private TapjoyIntegration tapjoyIntegration;

        // Internal
        TapjoyPlacementHandler interlude;
        WinReward.Reward reward;
        /// <summary>
        /// Set once OpenPack grants the reward pack, so further taps cannot grant it again.
        /// </summary>
        bool hasOpenedPack;

        /// <summary>
        /// True only when this run won finalLevel and its first difficulty shows zero or fewer past
        /// stars. Continue then plays the outro before leaving.
        /// </summary>
        bool watchOutro;

        protected override void Awake() {
            base.Awake();

            lives.GetComponent<CanvasGroup>().alpha = 0f;
            resources.GetComponent<CanvasGroup>().alpha = 0f;
            mainResources.GetComponent<CanvasGroup>().alpha = 0f;

            continueButton.alpha = 0f;
            continueButton.interactable = false;
            continueButton.blocksRaycasts = false;

            openPackButton.alpha = 0f;
            openPackButton.interactable = false;
            openPackButton.blocksRaycasts = false;

            // The listener is added in code, and the (false, 0f) call snaps the button hidden and
            // non-interactive with no fade.
            videoPackButton.GetComponent<Button>().onClick.AddListener(OnVideoPackButton);
            ShowVideoPackButton(false, 0f);

            videoPackGiftImagePosition = (videoPackButton.transform as RectTransform).anchoredPosition;

            videoPackImage.enabled = false;
        }

        protected override void Start() {
            base.Start();

            if (gameData.result.won && gameData.level == finalLevel && finalLevel.difficulties[0].state.pastStars <= 0)
                watchOutro = true;

            GameResult result = gameData.result;

            this.reward = null;

            // Mission levels give a reward only on a win, built from missionReward. Other levels
            // take result.pack whether the level was won or lost.
            if (result.mission != null) {
                title.SetTerm(result.won ? "win_win_mission" : "win_fail_mission");

                if (result.won)
                    this.reward = new WinReward.Reward(result.missionReward);
                else
                    this.reward = null;
            } else {
                title.SetTerm(result.won ? "win_win" : "win_fail");

                if (result.pack != null) {
                    this.reward = new WinReward.Reward(result.pack);
                } else
                    this.reward = null;

                if (result.openNow)
                    winReward.SetPackSlotsFull(); // showing simple gift instead of pack, with text, when have nowhere to place pack
            }

            if (this.reward != null) {
                // openNow is copied onto the reward in both branches, and the continue callback
                // later combines it with reward.pack to choose the open-pack button.
                this.reward.openNow = result.openNow;
                if (this.reward.openNow)
                    winReward.SetInstantOpen(); // showing gift which opens instantly
            }

            winReward.Init(this.reward);

            if (starsHolder != null)
                starsHolder.SetActive(result.won);

            if (rays != null)
                rays.alpha = 0f;

            Sequence seq = DOTween.Sequence();
            seq.SetUpdate(true);

            if (crownImage != null) {
                crownImage.gameObject.SetActive(result.won);
            }

            // Animate Header
            seq.Append(Animations.pop.PopFadeIn(header, 0.8f, 0.8f, 1f, Ease.OutBack, 1));
            // From() moves the header from anchored y -350 to its placed position, starting at
            // 0.6s while the pop is still running.
            seq.Insert(0.6f, header.DOAnchorPosY(-350, 1.5f).From().SetEase(Ease.InOutQuint).SetUpdate(true));

            // Insert Counters
            seq.InsertCallback(1.3f, () => {
                Animations.slide.SlideIn(lives.GetComponent<RectTransform>(), new Vector2(0, -100f), 0.9f, Ease.OutQuint);
                Animations.slide.SlideIn(resources.GetComponent<RectTransform>(), new Vector2(0, -100f), 1.2f, Ease.OutQuint);

                // The counters count up to lives left and kill count, 0.2s and 0.4s after their
                // slides start.
                lives.AnimateTo(result.livesLeft, 1f, Ease.OutSine).SetDelay(0.2f);
                resources.AnimateTo(result.killCount, 1f, Ease.OutSine).SetDelay(0.4f);
            });

            // Star Count
            stars.total = result.stars;

            // 0.65f time is where animation of stars looks the most natural
            float stagger = stars.GetTotalTime() * 0.65f + 1.5f;

            // Animate Stars
            seq.InsertCallback(1.8f, () => {
                // Stars start at 1.8s. If stars.GetTotalTime() is 2s, stagger is 0.65·2 + 1.5 =
                // 2.8, so the reward and button follow at 3.3s and the rays at 4.3s.
                stars.Animate();
            });

            // Animate Win Reward
            seq.InsertCallback(stagger + 0.5f, () => {
                winReward.Animate();
            });

            // Animate Continue
            seq.InsertCallback(stagger + 0.5f, () => {
                // Open-pack is shown only when the reward opens instantly and carries a pack.
                // Otherwise continue is shown, and SetButton hides open-pack.
                if (reward != null && reward.openNow && reward.pack != null) {
                    SetButton(openPackButton);
                } else {
                    SetButton(continueButton);
                }
            });

            // Animate Rays
            seq.InsertCallback(stagger + 1.5f, () => {
                if (rays != null) {
                    // The rays are reparented under the background, keeping their world position,
                    // before they fade in.
                    rays.transform.SetParent(this.background.transform, true);
                    FadeRays(true);
                }
            });

            seq.Play();

            gameSound.PlayMusic(result.won ? winMusic : failMusic, 1f, false);

            // This fires whenever the screen is shown for firstLevel, won or lost.
            if (gameData.level == firstLevel)
                tapjoyIntegration.CompleteEngagementFirstLevel();

            // Preload after finished level
            tapjoyPlacements.Preload(TapjoyPlacementType.LevelWinFreePack);
        }

        void OnVideoPackButton() {
            // The callback runs only when the placement reports back. It locks mainResources,
            // grants and opens one videoPack, then pushes PackPopup with videoPackImage as the
            // visual source.
            bool showed = tapjoyPlacements.Show(TapjoyPlacementType.LevelWinFreePack, delegate {
                if (mainResources != null)
                    mainResources.LockAll(true);

                // Give and open video pack

                PackItem packItem = packManager.GiveAndOpen(videoPack, 1);

                scenes.Push("PackPopup", delegate (SceneResult result) {
                    mainResources.GetComponent<CanvasGroup>().DOFade(1f, 1f);

                    PackPopup popup = result.controller as PackPopup;

                    popup.SetPack(packItem, videoPackImage, false);
                });
            });

            // When Show launches, the button fades out over the default 1s and videoPackImage is
            // enabled for the popup.
            if (showed) {
                ShowVideoPackButton(false);
                videoPackImage.enabled = true;
            }
        }

        /// <summary>
        /// Interactivity changes at once. A nonzero delay is the fade length, starting from the
        /// opposite alpha, while zero snaps the alpha.
        /// </summary>
        void ShowVideoPackButton(bool show = true, float delay = 1f) {
            if (show) {
                videoPackButton.interactable = true;
                videoPackButton.blocksRaycasts = true;
                if (delay != 0) {
                    videoPackButton.alpha = 0f;
                    videoPackButton.DOFade(1f, delay).SetEase(Ease.InOutQuint).SetUpdate(true);
                } else {
                    videoPackButton.alpha = 1f;
                }
            } else {
                videoPackButton.interactable = false;
                videoPackButton.blocksRaycasts = false;
                if (delay != 0) {
                    videoPackButton.alpha = 1f;
                    videoPackButton.DOFade(0f, delay).SetEase(Ease.InOutQuint).SetUpdate(true);
                } else {
                    videoPackButton.alpha = 0f;
                }
            }
        }

        void FadeRays(bool state) {
            if (this.rays == null)
                return;

            // Fades over 1.25s on scaled time, unlike the main timeline.
            this.rays.DOFade(state ? 1 : 0, 1.25f);
        }

        void HideWinReward() {
            FadeRays(false);
            winReward.Hide();
        }

        void SetButton(CanvasGroup button) {
            button.interactable = true;
            button.blocksRaycasts = true;
            button.DOFade(1, 1f).SetEase(Ease.InOutQuint).SetUpdate(true);

            // Only the continue button after a win offers the video pack and starts its hop loop.
            if (button == continueButton && gameData.result.won) {
                ShowVideoPackButton(true);
                AutoAnimate();
            }

            // The main button that was not chosen is disabled and faded out, so only one of the
            // two is usable at a time.
            if (openPackButton != button) {
                openPackButton.interactable = false;
                openPackButton.blocksRaycasts = false;
                openPackButton.DOFade(0, 1f).SetEase(Ease.InOutQuint).SetUpdate(true);
            }

            if (continueButton != button) {
                continueButton.interactable = false;
                continueButton.blocksRaycasts = false;
                continueButton.DOFade(0, 1f).SetEase(Ease.InOutQuint).SetUpdate(true);
            }
        }

        protected override void OnShow() {
            base.OnShow();

            if (gameData.result.won) {
                // The interstitial is preloaded only after a win, which is the only case where
                // Continue shows it.
                tapjoyPlacements.Preload(TapjoyPlacementType.LevelCompletedInterstitial);
            }
        }

        public void OpenPack() {
            // Requires an instant-open reward with a pack and no earlier grant. hasOpenedPack is
            // set before the popup is pushed, so a second tap is rejected.
            if (!reward.openNow || reward.pack == null || hasOpenedPack)
                return;

            if (mainResources != null)
                mainResources.LockAll(true);

            PackItem packItem = packManager.GiveAndOpen(reward.pack, 1, gameData.result.missionReward);
            hasOpenedPack = true;

            scenes.Push("PackPopup", delegate (SceneResult result) {
                mainResources.GetComponent<CanvasGroup>().DOFade(1f, 1f);

                PackPopup popup = result.controller as PackPopup;

                popup.SetPack(packItem, winReward.packImage, false);
                winReward.HideReward();

                // When PackPopup finishes hiding, the rays and reward fade out. The continue
                // button is swapped in right away, while the popup is still open.
                popup.visibility.onHideComplete += HideWinReward;

                SetButton(continueButton);
            });
        }

        public void Continue() {
            // Disabled first so repeated taps cannot start the outro, interstitial or scene change
            // twice.
            continueButton.interactable = false;

            if (watchOutro) {
                // Trigger outro video
                StoryPlayer.Show(scenes, StoryType.OUTRO, delegate {
                    watchOutro = false;
                    Hide();
                });
                return;
            }

            if (gameData.result.won) {
                // Hide is passed as both callbacks of Show, so either outcome of the interstitial
                // leads to Hide.
                tapjoyPlacements.Show(TapjoyPlacementType.LevelCompletedInterstitial, Hide, Hide);
            } else
                Hide();
        }

        void Hide() {
            // Without visibility there is nothing to hide, and the time scale reset and scene
            // change are skipped as well.
            if (visibility == null) {
                Debug.Log("Skip the Error");
                return;
            }

            visibility.Hide();

            // Prevent time scaling bullshit from GameEvent
            DOTween.Kill(Time.timeScale);
            // Forcing Time.timeScale back to 1 keeps a slowed or paused clock from carrying into
            // the Hub scene.
            Time.timeScale = 1f;

            scenes.Change("Hub", null, "Loading");
        }


        protected override void OnHideComplete() {
            base.OnHideComplete();
        }

        /// <summary>
        /// Hop loop for videoPackButton. After 4.5s it squashes to 1.2×0.8 and dips 6 units over
        /// 0.2s, then jumps 15 units above rest with a -30° tilt over 0.12s. It then wobbles to 30°
        /// in 8 yoyo loops of 0.75·0.9/8 ≈ 0.084s each, straightens after 0.675s, and drops back
        /// over 0.12s from 5.57s. OnComplete calls AutoAnimate again, so the cycle repeats about
        /// every 5.69s. These tweens do not use unscaled update, so they follow Time.timeScale.
        /// </summary>
        void AutoAnimate() {
            float startDelay = 4.5f;
            float compressTime = 0.2f;
            float decompressTime = 0.08f;
            float jumpTime = 0.12f;
            float airTime = 0.75f;

            videoPackGiftSequence = DOTween.Sequence();
            RectTransform trans = videoPackButton.transform as RectTransform;

            videoPackGiftSequence.InsertCallback(startDelay, () => {
                trans.DOScaleX(1.2f, compressTime).SetEase(Ease.InOutSine);
                trans.DOScaleY(0.8f, compressTime).SetEase(Ease.InOutSine);
                trans.DOAnchorPosY(videoPackGiftImagePosition.y - 6f, compressTime).SetEase(Ease.InOutSine);
            });

            videoPackGiftSequence.InsertCallback(startDelay + compressTime, () => {
                trans.DOAnchorPosY(videoPackGiftImagePosition.y + 15f, jumpTime).SetEase(Ease.InOutSine);
                trans.DORotate(Vector3.forward * -30f, jumpTime).SetEase(Ease.InOutSine);
                trans.DOScaleX(0.8f, decompressTime).SetEase(Ease.InOutSine);
                trans.DOScaleY(1.2f, decompressTime).SetEase(Ease.InOutSine);
            });

            videoPackGiftSequence.InsertCallback(startDelay + compressTime + jumpTime, () => {
                int flaps = 8;

                trans.DORotate(Vector3.forward * 30f, airTime * 0.9f / flaps).SetEase(Ease.InOutSine).SetLoops(flaps, LoopType.Yoyo);
                trans.DORotate(Vector3.zero, airTime * 0.9f / flaps).SetEase(Ease.InOutSine).SetDelay(airTime * 0.9f);
                trans.DOScaleY(1f, decompressTime).SetEase(Ease.InOutSine);
                trans.DOScaleX(1f, decompressTime).SetEase(Ease.InOutSine);
            });

            videoPackGiftSequence.InsertCallback(startDelay + compressTime + jumpTime + airTime, () => {
                trans.DOAnchorPosY(videoPackGiftImagePosition.y, jumpTime).SetEase(Ease.InOutSine).OnComplete(AutoAnimate);
            });
        }
    }

}
