/*
 * Drives the daily reward widget. Once levels and the reward manager are loaded and the player's
 * eligibility has been checked, it shows a countdown; when the countdown ends, the gift becomes a
 * bouncing button. Collect checks the manager, takes a pack, plays a pop and pushes a pack popup.
 * After that popup hides, it either offers a second reward through DailyRewardVideoPopup or
 * finishes. The video popup reports back through OnVideoPopupEnd, which calls Collect(false), so
 * the second collection never offers a third. isCollecting spans from the start of Collect until
 * the pack popup hides, and meanwhile keeps isAvailable false and freezes the layout.
 */
using LorvaTor;
using LorvaTor.Injection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

namespace UI
{
    public class DailyReward : MonoBehaviour
    {
        public ConnectionCallout noConnectionCalloutPrefab;

        [Header("Layout")]
        public TimerView timerView;
        public Button button;
        public GameObject collectText;
        public Image packImage;
        public GameObject packImageHolder;
        public Image giftImage;

        /// <summary>
        /// onAvailable fires from CheckAvailable; onRewardCollected fires after the first
        /// collection's 1.2 s delay, next to the video offer; onComplete fires when the flow ends
        /// without another offer.
        /// </summary>
        public UnityEvent onAvailable = new UnityEvent();
        public UnityEvent onRewardCollected = new UnityEvent();
        public UnityEvent onComplete = new UnityEvent();

        [ReadOnly]
        public bool isAvailable;

        Vector3 giftImageBasePos;
        bool isAnimating;
        bool isCollecting;
        /// <summary>
        /// Stays false until CheckElligible runs, which keeps CheckAvailable from reporting
        /// availability before eligibility is known.
        /// </summary>
        bool elligibleChecked;

        [Inject(false)]
        App.DailyRewardManager dailyRewardManager;
        [Inject(false)]
        App.PackManager packManager;
        [Inject(false)]
        Hub hub;
        [Inject(false)]
        Scenes scenes;
        [Inject(false)]
        App.LevelManager levels;

        Sequence collectSequence;
        /// <summary>
        /// Holds the current idle cycle; AutoAnimate replaces it every cycle and StopAnim kills it.
        /// </summary>
        Sequence buttonSequence;

        protected void Awake()
        {
            // Layout
            if (timerView != null) timerView.text.enabled = false;
            // Hides the pack holder until ResetPackImage shows it during Collect.
            if (packImage != null) packImageHolder.gameObject.SetActive(false);
            // Resting position of the gift, used as the base for the jump offsets in AutoAnimate
            // and restored by StopAnim.
            if (giftImage != null) giftImageBasePos = giftImage.rectTransform.anchoredPosition;
        }

        void Start()
        {
            // Fills the injected managers; everything below relies on levels and
            // dailyRewardManager being set by this call.
            Injector.Inject(this);

            // If levels are already loaded the checks run now; otherwise they wait for onLoaded,
            // with CheckElligible registered first so elligibleChecked is true by the time
            // CheckAvailable runs.
            if (levels.loaded)
            {
                CheckElligible();
                CheckAvailable();
            }
            else
            {
                levels.onLoaded.AddListener(CheckElligible);
                levels.onLoaded.AddListener(CheckAvailable);
            }

            // SetupLayout returns early while the manager's timer is null; onTimerChange calls it
            // again when the timer changes, and the timer view's completion refreshes the layout
            // when the countdown ends.
            SetupLayout();

            dailyRewardManager.onTimerChange.AddListener(SetupLayout);
            if (timerView != null) timerView.onComplete.AddListener(UpdateLayout);
        }

        void OnDestroy()
        {
            // Removes the load listeners whichever branch Start took.
            levels.onLoaded.RemoveListener(CheckElligible);
            levels.onLoaded.RemoveListener(CheckAvailable);
            dailyRewardManager.onTimerChange.RemoveListener(SetupLayout);
        }

        void CheckElligible()
        {
            // Once deactivated, the widget never raises onAvailable, because CheckAvailable
            // requires activeSelf.
            if (!dailyRewardManager.IsEligible()) gameObject.SetActive(false);
            elligibleChecked = true;
        }

        void CheckAvailable()
        {
            if (levels == null || !levels.loaded || !dailyRewardManager.isLoaded || isCollecting || !elligibleChecked)
            {
                isAvailable = false;
                return;
            }

            // A remaining value of 1 or less counts as available, so with remaining 1 the event
            // fires and with 2 it does not.
            if (gameObject.activeSelf && dailyRewardManager.timer.remaining <= 1 && isAvailable == false)
            {
                onAvailable.Invoke();
                isAvailable = true;
            }
        }

        void SetupLayout()
        {
            if (timerView == null || collectText == null || dailyRewardManager.timer == null) return;

            // The timer is handed to the view before UpdateLayout because HasReward reads the
            // view's time, not the manager's timer.
            timerView.SetState(dailyRewardManager.timer);

            UpdateLayout();
        }

        void UpdateLayout()
        {
            CheckAvailable();

            // During a collection the button and texts stay as Collect left them.
            if (isCollecting) return;

            if (HasReward())
            {
                SetAsButton(true);
                collectText.SetActive(true);
                timerView.text.enabled = false;
            }
            else
            {
                SetAsButton(false);
                collectText.SetActive(false);
                timerView.text.enabled = true;
            }
        }

        bool HasReward()
        {
            // A view time of 0 or below means the reward can be collected.
            return timerView.time <= 0;
        }

        void SetAsButton(bool state)
        {
            // true starts the idle bounce only if it is not already running, so repeated layout
            // refreshes do not stack sequences; false stops it and restores the button scale.
            if (button == null) return;

            if (state)
            {
                if (!isAnimating)
                {
                    AutoAnimate();
                }
            }
            else
            {
                if (isAnimating) StopAnim();
                button.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Setup callback for the locked-reward popup shown by Collect; it only sets localization
        /// terms.
        /// </summary>
        protected void OnInformationPopup(InformationPopup popup)
        {
            popup.title.SetTerm("daily_reward");
            popup.description.SetTerm("daily_lock");
            popup.ok.SetTerm("daily_lock_close");
        }

        /// <summary>
        /// proposeAnother true is the tap path, which shows the locked popup while the countdown
        /// runs and offers a video reward afterwards; false is the post-video path, which skips
        /// both.
        /// </summary>
        public void Collect(bool proposeAnother = true)
        {
            if (!HasReward() && proposeAnother)
            {
                InformationPopup.Show(scenes, null, OnInformationPopup);
                return;
            }

            // If the manager's check fails, a no-connection callout is shown and no state changes.
            if (!dailyRewardManager.CheckIsValid())
            {
                ConnectionCallout.SpawnNoConnection(noConnectionCalloutPrefab, transform, true);
                return;
            }

            // Set before the pack is requested, so CheckAvailable clears isAvailable and
            // UpdateLayout stops touching the layout during the animation.
            isCollecting = true;
            CheckAvailable();

            var pack = dailyRewardManager.GetAReward();
            if (pack == null)
            {
                // With no pack, the flag is undone and availability rechecked, returning the
                // widget to its earlier state.
                isCollecting = false;
                CheckAvailable();
                return;
            }

            packImage.sprite = pack.icon;

            SetAsButton(false);

            // Timeline: at 0 s the gift pops and the pack image grows from 0.3 to full scale over
            // 0.3 s; at 0.3 s the pack is given and its popup pushed; at 1.3 s the holder is
            // hidden again.
            float popTime = 0.3f;

            collectSequence = DOTween.Sequence();
            collectSequence.InsertCallback(0, () =>
            {
                Animations.pop.Pop(giftImage.rectTransform, popTime, 1.3f, 1f);
                ResetPackImage();
                Animations.scale.ScaleTo(packImage, 1f, popTime, Ease.OutQuint);
            });
            collectSequence.InsertCallback(popTime, () =>
            {
                StartPackCollect(pack, delegate()
                    {                        
                        // Releases the resource lock taken in StartPackCollect, only once the pack
                        // popup has hidden.
                        if (hub != null) hub.resources.LockAll(false);
                        
                        isCollecting = false;
                        UpdateLayout();

                        // Counts every collected reward, including the one after a video.
                        dailyRewardManager.rewardsAchievement.Increment(1);
                        // After the first reward it waits 1.2 s, then offers another through the
                        // video popup; the second collection ends with onComplete instead.
                        if (proposeAnother) Animations.DelayCallTo(delegate ()
                            {
                                AnotherReward();
                                onRewardCollected.Invoke();
                            }, 1.2f, transform);
                        else
                        {
                            CheckAvailable();
                            onComplete.Invoke();
                        }
                    });
            });
            collectSequence.InsertCallback(popTime + 1, () =>
            {
                packImageHolder.gameObject.SetActive(false);
            });

        }

        void ResetPackImage()
        {
            // The 0.3 start scale is where the ScaleTo to 1 in Collect begins.
            packImage.transform.localScale = Vector3.one * 0.3f;
            packImage.transform.localPosition = Vector3.zero;
            packImageHolder.gameObject.SetActive(true);
            packImage.gameObject.SetActive(true);
        }

        void StartPackCollect(App.Pack pack, Action onComplete)
        {
            if (hub != null) hub.resources.LockAll(true);
            
            var packItem = packManager.GiveAndOpen(pack, 1, dailyRewardManager);
            // The next countdown starts as soon as the pack is given, before its popup appears.
            dailyRewardManager.NewTimer();

            if (pack != null)
            {
                scenes.Push(PackPopup.SCENE, delegate(SceneResult result)
                    {
                        var packPopup = result.controller as PackPopup;
                        packPopup.SetPack(packItem, packImage, false);
                        // The completion callback is chained to the popup's hide event, so the
                        // rest of the Collect flow waits for the player to close it.
                        packPopup.visibility.onHide += onComplete;
                    });
            }
        }

        void AnotherReward()
        {
            // Pushes the video offer and hands it this component, which it calls back through
            // OnVideoPopupEnd.
            scenes.Push (DailyRewardVideoPopup.SCENE, delegate(SceneResult result)
            {
                var popup = result.controller as DailyRewardVideoPopup;
                popup.Setup (this);
            });
        }

        /// <summary>
        /// Called by DailyRewardVideoPopup after it hides; a watched video collects again without a
        /// further offer, otherwise the flow ends as a single collection does.
        /// </summary>
        public void OnVideoPopupEnd(bool videoWatched)
        {
            if (videoWatched)
            {
                Collect (false);
            }
            else
            {
                CheckAvailable();
                onComplete.Invoke();
            }
        }

        void StopAnim()
        {
            if (button == null || giftImage == null) return;

            isAnimating = false;

            // Kills the tweens started inside the sequence callbacks as well as the sequence
            // itself, then returns the gift to its resting scale, position and rotation.
            button.DOKill();
            giftImage.rectTransform.DOKill();
            buttonSequence.Kill();

            button.transform.localScale = Vector3.one;
            giftImage.rectTransform.localScale = Vector3.one;
            giftImage.rectTransform.anchoredPosition = giftImageBasePos;
            giftImage.rectTransform.localRotation = Quaternion.Euler (Vector3.zero);
        }

        /// <summary>
        /// One idle cycle waits 4.5 s, squashes for 0.2 s, jumps for 0.12 s, shakes for 0.75 s and
        /// lands by 5.69 s; the landing's OnComplete calls AutoAnimate again, so cycles repeat
        /// until StopAnim kills them.
        /// </summary>
        void AutoAnimate()
        {
            if (giftImage == null || button == null) return;

            isAnimating = true;

            float delayRepeat = 4.5f;
            float compressTime = 0.2f;
            float decompressTime = 0.08f;
            float jumpTime = 0.12f;
            float airTime = 0.75f;

            buttonSequence = DOTween.Sequence();

            buttonSequence.InsertCallback(delayRepeat, () =>
                {
                    giftImage.rectTransform.DOScaleX (1.2f, compressTime).SetEase(Ease.InOutSine);
                    giftImage.rectTransform.DOScaleY(0.8f, compressTime).SetEase(Ease.InOutSine);
                    giftImage.rectTransform.DOAnchorPosY(giftImageBasePos.y - 6f, compressTime).SetEase(Ease.InOutSine);
                });
            
            buttonSequence.InsertCallback(delayRepeat + compressTime, () =>
                {
                    giftImage.rectTransform.DOAnchorPosY(giftImageBasePos.y + 15f, jumpTime).SetEase(Ease.InOutSine);
                    giftImage.rectTransform.DORotate(Vector3.forward * -30, jumpTime).SetEase(Ease.InOutSine);

                    giftImage.rectTransform.DOScaleX (0.8f, decompressTime).SetEase(Ease.InOutSine);
                    giftImage.rectTransform.DOScaleY(1.2f, decompressTime).SetEase(Ease.InOutSine);
                });
            
            buttonSequence.InsertCallback(delayRepeat + compressTime + jumpTime, () =>
                {
                    int shakeTimes = 8;

                    // Each swing lasts 0.75 * 0.9 / 8 ≈ 0.084 s; eight yoyo loops end back at the
                    // jump angle after 0.675 s, when the delayed tween below rotates the gift back
                    // to zero.
                    giftImage.rectTransform.DORotate(Vector3.forward * 30, airTime * 0.9f / shakeTimes).SetEase(Ease.InOutSine).SetLoops(shakeTimes, LoopType.Yoyo);
                    giftImage.rectTransform.DORotate(Vector3.zero, airTime * 0.9f / shakeTimes).SetEase(Ease.InOutSine).SetDelay(airTime * 0.9f);

                    giftImage.rectTransform.DOScaleY(1f, decompressTime).SetEase(Ease.InOutSine);
                    giftImage.rectTransform.DOScaleX(1f, decompressTime).SetEase(Ease.InOutSine);
                });

            buttonSequence.InsertCallback(delayRepeat + compressTime + jumpTime + airTime, () =>
                {
                    giftImage.rectTransform.DOAnchorPosY(giftImageBasePos.y, jumpTime).SetEase(Ease.InOutSine).OnComplete(AutoAnimate);
                });
        }
    }
}
