/*
 * Shows one stat as a row with a localized title, an icon, a formatted value and two overlapping
 * sliders: green for the current value and orange for a pending increase. UpdateInfo fills the row
 * from a stat and, for a preview row, starts the looping glow, the shine and a pulsing copy of the
 * background. AddPreview shows a positive increase as "+" text and an orange bar lengthened by
 * that amount. UpgradeAnim plays the commit animation and ends in RemovePreview plus the optional
 * callback. The fields lastValue, flatDiffercence and hasAnUpgrade carry the pending increase
 * between these calls.
 */
using DG.Tweening;
using I2.Loc;
using LorvaTor;
using LorvaTor.Injection;
using LorvaTor.UI;
using Sound;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
	public class StatsBoxItem : MonoBehaviour
	{
		[Header("General Layout")]
		public RectTransform panel;
		public Localize title;
		public Image icon;
		public Text text;
		public Text previewText;
		public TooltipArea tooltip;
		public FlexibleSlider flexSliderGreen;
		public FlexibleSlider flexSliderOrange;
		public float standardPanelHeight;
		public float compressedPanelHeight;

		[Header("Effects Layout")]
		public RectTransform bgMask;
		public RectTransform bgMaskHolder;
		public Image lazer;
		public Image shine;
		public Image bg;
		public float shineMoveX = 70f;

		[Header("Visuals")]
		public GameObject regularItem;
		public GameObject divisionItem;
		public Color standardColor;
		public Color previewColor;

		[Header("Progress Bar")]
		public GameObject progressBarHolder;
		public bool adjustBarToLocalMax;
		[Tooltip("Leave at 0 for autoDetect")]
		public float baseWidth;
		public ColorTweaks bonusColorTweak;
		public float minimumDisplayedPourcentage = 0.05f;

		[Header("Audio")]
		public AudioClip upgradeClip;

		[Inject(false)]
		GameSound gameSound;

		App.Stat stat;
		/// <summary>
		/// Stat value captured by UpdateInfo; it is the base for percentage previews and for the
		/// commit target lastValue + flatDiffercence.
		/// </summary>
		float lastValue;
		/// <summary>
		/// Value the text currently shows; UpgradeAnim tweens it and UpdateValue reads it on every
		/// step.
		/// </summary>
		float currentValue = 0;

		Sequence shineSequence;

		Sequence upgradeSequence;

		[ReadOnly]
		public bool hasAnUpgrade;
		bool isAPreview;

		/// <summary>
		/// Pending increase in raw stat units, set by AddPreview and zeroed by RemovePreview.
		/// </summary>
		float flatDiffercence;

		/// <summary>
		/// Copy of bg created on the first preview and destroyed in RemovePreview.
		/// </summary>
		Image previewBg;
		/// <summary>
		/// Resting spot of the preview text, recorded in Awake so each AddPreview can slide in from
		/// 20 units left and land in the same place.
		/// </summary>
		Vector2 previewTextAnchor;

		void Awake() {
			previewText.text = string.Empty;
			if (bgMaskHolder != null) bgMaskHolder.gameObject.SetActive(false);
			previewTextAnchor = previewText.rectTransform.anchoredPosition;
		}

		void Start()
		{
			// Dependencies arrive here rather than in Awake; Audio returns early while gameSound
			// is still null.
			Injector.Inject(this);
		}

		void OnDestroy() {
			shineSequence.Kill();
			if (bonusColorTweak != null) {
				// Zeroes the glow and stops its tweens so the looping colour animation does not
				// outlive this row.
				bonusColorTweak.add = 0;
				bonusColorTweak.DOKill();
			}
		}

		public void UpdateInfo(App.Stat stat, bool isPreview = false) {
			// A preview row counts as upgraded without any AddPreview call, so UpgradeAnim will
			// still act on it.
			hasAnUpgrade = isPreview;
			isAPreview = isPreview;
			// Both sliders get the same distribution keys so equal display values line up.
			flexSliderGreen.SetModel(stat.type.distributionKeys);
			flexSliderOrange.SetModel(stat.type.distributionKeys);
			this.stat = stat;

			string statName = App.Localization.GetStat(stat);
			title.SetTerm(statName, null);
			if (tooltip != null) tooltip.description = statName + "_desc";

			icon.sprite = stat.type.icon;

			lastValue = stat.value;
			currentValue = lastValue;

			UpdateValue();

			var flexValue = stat.type.GetDisplayValue(stat.value);
			// Whichever slider is moved last in sibling order draws on top: normal rows animate
			// green over an empty orange, and preview rows do the reverse.
			if (!hasAnUpgrade) {
				flexSliderGreen.transform.SetAsLastSibling();
				flexSliderGreen.SetAnimatedValue(flexValue, 0.4f);
				flexSliderOrange.SetValue(0);
			}
			else {
				flexSliderOrange.transform.SetAsLastSibling();
				flexSliderOrange.SetAnimatedValue(flexValue, 0.4f);
				flexSliderGreen.SetValue(0);
			}

			PreviewAnim(isPreview);

			// Rows without a progress bar hide it and shrink the panel to compressedPanelHeight.
			if (!stat.type.hasProgressBar) {
				progressBarHolder.SetActive(false);
				panel.sizeDelta = new Vector2(panel.sizeDelta.x, compressedPanelHeight);
			}

			previewText.text = string.Empty;
			if (isPreview) {
				text.color = previewText.color;

				if (bonusColorTweak != null) {
					bonusColorTweak.SetAdd(0.1f);
					// After the add is set to 0.1, the glow loops back and forth forever with a
					// sine ease.
					ColorAnimations.DoAdd(bonusColorTweak, 0.25f, 0.75f)
						.SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
				}
			}
			else {
				text.color = standardColor;

				if (bonusColorTweak != null) {
					bonusColorTweak.DOKill();
					bonusColorTweak.SetAdd(0);
				}
			}
		}

		/// <summary>
		/// Returns 0 and changes nothing for a zero or negative difference; otherwise it returns
		/// difference unchanged. With isPercent the difference is a fraction, so lastValue 200 and
		/// difference 0.1 give flatDiffercence 200 * 1.1 - 200 = 20.
		/// </summary>
		public float AddPreview(float difference, bool isPercent) {
			if (difference <= 0) return 0;
			// Earlier tweens on the preview text are killed first so repeated calls do not fight
			// over its colour and position.
			DOTween.Kill(previewText);
			DOTween.Kill(previewText.rectTransform);
			// The first child slides 20 units left to make room for the preview text.
			transform.GetChild(0).GetComponent<RectTransform>()
				.DOAnchorPos(Vector2.left * 20f, 0.5f).SetEase(Ease.OutQuint);
			previewText.color = new Color(previewColor.r,previewColor.g,previewColor.b,0);
			previewText.DOColor(previewColor, 0.5f);
			previewText.rectTransform.anchoredPosition = previewTextAnchor + Vector2.left * 20f;
			previewText.rectTransform.DOAnchorPos(previewTextAnchor, 0.5f).SetEase(Ease.OutQuint);

			flatDiffercence = difference;
			if (isPercent) {
				flatDiffercence = lastValue * (1f + difference) - lastValue;
			}

			hasAnUpgrade = true;
			var displayDifference = stat.type.GetDisplayValue(flatDiffercence);
			float displayValue = stat.type.GetDisplayValue(lastValue);

			flexSliderOrange.SetValue(0);
			flexSliderOrange.transform.SetAsLastSibling();
			// The orange bar goes on top of green and grows to the displayed current value plus
			// the displayed increase.
			flexSliderOrange.SetAnimatedValue(displayValue + displayDifference, 0.4f);
			string endString = string.Empty + stat.type.Format(displayDifference);
			if (isPercent) {
				// Percent text ignores the formatted value: 0.1 becomes 10 followed by a percent
				// sign in size-15 rich text.
				displayDifference = difference * 100;
				endString = displayDifference + "<size=" + 15 + ">%</size>";
			}
			// A plus sign is added unless the text already contains one.
			if (!endString.Contains("+")) previewText.text = "+" + endString;
			else previewText.text = endString;

			if ( bonusColorTweak != null )
			{
				bonusColorTweak.SetAdd (0.1f);
				ColorAnimations.DoAdd (bonusColorTweak, 0.25f, 0.75f)
				               .SetLoops (-1, LoopType.Yoyo).SetEase (Ease.InOutSine);
			}
			Shine(true);
			return difference;
		}

		public void RemovePreview() {
			transform.GetChild(0).GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 0.5f).SetEase(Ease.InOutQuint);
			if (previewBg != null) Destroy(previewBg.gameObject);
			if (bgMaskHolder != null) bgMaskHolder.gameObject.SetActive(false);
			flatDiffercence = 0;
			hasAnUpgrade = false;
			previewText.text = string.Empty;
		}

		/// <summary>
		/// Does nothing when there is no shine or it is already in the requested state. The
		/// sequence fires at 2s and loops forever, so a flash repeats every 2 seconds; Goto(1.99f)
		/// makes the first flash come almost at once. Each flash fades in over 0.07s, slides to
		/// shineMoveX over 1.6s and fades out over the remaining 1.53s.
		/// </summary>
		void Shine(bool state) {
			if (shine == null || shine.gameObject.activeSelf == state) return;
			if (state) {

				float shineIn = 0.07f;
				float duration = 1.6f;
				shineSequence = DOTween.Sequence();
				var localPos = shine.transform.localPosition;
				shineSequence.InsertCallback(2f, () => {
					shine.gameObject.SetActive(true);
					shine.DOFade(1f, shineIn);
					// The start position is captured once so every loop restarts from the same
					// place.
					shine.transform.localPosition = localPos;
					shine.transform.DOLocalMoveX(shineMoveX, duration).SetEase(Ease.OutQuint);
					shine.DOFade(0f, duration - shineIn).SetEase(Ease.OutExpo).SetDelay(shineIn);
				}).SetLoops(-1);
			    shineSequence.Goto(1.99f, true);
			}
			else {
				shine.gameObject.SetActive(false);
				shineSequence.Kill(false);
				shineSequence = null;
				// Rewinding before killing returns the shine's position and alpha to their
				// starting values.
				shine.transform.DORewind();
				shine.transform.DOKill();
				shine.DORewind();
				shine.DOKill();
			}
		}

		void PreviewAnim(bool isPreview) {
			Shine(isPreview);
			// Shine still runs when bg is missing; only the background and glow steps are skipped.
			if (bg == null) return;

			if (bonusColorTweak != null) {
				bonusColorTweak.SetAdd(0);
				bonusColorTweak.DOKill();
			}

			if (isPreview) {
				if (previewBg == null) {
					// On the first preview, bg is duplicated behind everything and the original
					// moves into bgMask, keeping its world position. UpgradeAnim later reveals it
					// by widening the mask, then puts it back under panel.
					previewBg = Instantiate(bg.gameObject, bg.transform.parent).GetComponent<Image>();
					previewBg.transform.SetAsFirstSibling();
					bg.transform.SetParent(bgMask, true);
				}

				// Clearing earlier tweens stops pulse loops from stacking when previews repeat.
				previewBg.DORewind();
				previewBg.DOKill();
                previewBg.DOFade(0.5f, 0.75f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);

				if (bonusColorTweak != null) {
					bonusColorTweak.SetAdd(0.1f);
					ColorAnimations.DoAdd(bonusColorTweak, 0.25f, 0.75f)
						.SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
				}
			}
		}

		public void SetAsDivision(bool state) {
			divisionItem.SetActive(state);
			regularItem.SetActive(!state);
			if (state) {
				// Division rows never animate an upgrade.
				hasAnUpgrade = false;
			}
		}

		/// <summary>
		/// With no pending upgrade it calls onComplete at once and returns 0. Otherwise it
		/// schedules the animation after delay, returns 1, and calls onComplete only when the
		/// animation ends.
		/// </summary>
		public float UpgradeAnim(float delay, UnityAction onComplete = null) {
			if (!hasAnUpgrade) {
				if (onComplete != null) onComplete();
				return 0f;
			}
			float nonPreviewAnimTime = 0.5f;
			float previewAnimTime = 1f;
			upgradeSequence = DOTween.Sequence()
				.InsertCallback(delay, () => {
					Audio(upgradeClip, 0.5f);
					if (!isAPreview) {
						ColorAnimations.DoFlash(bg.GetComponent<ColorTweaks>(), 0.5f, null, 0.4f);
						// Counts the text from the old to the new value in 0.5s; lastValue 200
						// with flatDiffercence 20 counts up to 220.
						DOTween.To(() => currentValue, x => currentValue = x, lastValue + flatDiffercence, nonPreviewAnimTime)
							.SetEase(Ease.OutSine).OnUpdate(UpdateValue);
						flexSliderGreen.SetValue(0);
						flexSliderGreen.transform.SetAsLastSibling();
						flexSliderGreen.SetAnimatedValue(stat.type.GetDisplayValue(lastValue + flatDiffercence), nonPreviewAnimTime);

						// The outline flashes in the text colour and fades, while the text flashes
						// white and returns to its colour; the end of that colour tween triggers
						// RemovePreview and onComplete.
						var col = text.color;
						var outline = text.GetComponent<Outline>();
						outline.enabled = true;
						outline.effectColor = col;
						outline.DOFade(0f, nonPreviewAnimTime).SetEase(Ease.OutSine);

						var previewCol = previewText.color;
						previewText.DOColor(new Color(previewCol.r, previewCol.g, previewCol.b, 0f), nonPreviewAnimTime);
						var anchor = previewText.rectTransform.anchoredPosition;
						previewText.rectTransform.DOAnchorPos(anchor + Vector2.left * 20f, nonPreviewAnimTime).SetEase(Ease.InSine);

						text.color = Color.white;
						text.DOColor(col, nonPreviewAnimTime).OnComplete(() => {
							RemovePreview();
							if (onComplete != null) onComplete();
						});

					}
					else {
						ColorAnimations.DoFlash(previewBg.GetComponent<ColorTweaks>(), 0.5f, null, 0.4f);
						previewBg.DOKill();
						previewBg.DOFade(0.25f, 0.2f);
						lazer.SetAlpha(0f);
						bgMaskHolder.gameObject.SetActive(true);
						// The mask holder starts with anchorMax (0,1) and widens to (1,1) over 1s,
						// revealing the original bg from left to right.
						bgMaskHolder.anchorMax = Vector2.up;
						bgMaskHolder.DOAnchorMax(Vector2.one, previewAnimTime).SetEase(Ease.OutSine);
						lazer.DOFade(1f, previewAnimTime * 0.15f);
						float baseSpeed = previewAnimTime * 0.5f;
						float baseDuration = 0.04f;
						// Flicker count is floor(0.5 / 0.04) = 12 yoyo loops of 0.04s, starting
						// once the 0.15s fade-in is done.
						lazer.DOFade(0.1f, baseDuration).SetEase(Ease.InOutSine).SetLoops(Mathf.FloorToInt(baseSpeed / baseDuration), LoopType.Yoyo).SetDelay(previewAnimTime * 0.15f);
						lazer.DOFade(0f, previewAnimTime * 0.15f).SetDelay(previewAnimTime * 0.65f);
						// Fading previewBg out during the last 0.1s ends the animation.
						previewBg.DOFade(0f, previewAnimTime * 0.1f).SetDelay(previewAnimTime * 0.9f).OnComplete(() => {
							// Reset bgMask
							bg.transform.SetParent(panel, true);
							bg.transform.SetAsFirstSibling();
							RemovePreview();
							if (onComplete != null) onComplete();
						});
					}

				});

			return 1;
		}

		void UpdateValue() {
			// Reads currentValue rather than stat.value so the text follows the tween.
			text.text = stat.type.Format(stat.type.GetDisplayValue(currentValue));
		}

		void OnCompleteAnim() {
		}

		void Audio(AudioClip clip, float volume = 1, float delay = 0) {
			if (gameSound == null || clip == null) return;
			// A positive delay schedules playback through Delay.DelayCallTo, tied to this
			// transform.
			if (delay > 0) {
				Delay.DelayCallTo(() => gameSound.PlayUI(clip, volume), delay, transform);
			}
			else {
				gameSound.PlayUI(clip, volume);
			}
		}
	}
}
