/*
 * Plays the level-up screen for one unit: the unit image flashes, the star pulses, and the label
 * shows the workshop bonus plus one. It queues UpgradeAnim for each active StatsBoxItem child that
 * has a pending upgrade and calls onComplete when the queue finishes. Init only logs a warning
 * when workshop is null.
 */
using UnityEngine;
using LorvaTor.Injection;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using LorvaTor.UI;
namespace UI
{
	public class UpgradeOverlay : MonoBehaviour
	{
		[Inject(false)]
		App.Workshop workshop;

		public Transform statBoxContainer;
		public Image unitImage;
		public Image star;
		public Text levelNum;
		public ActionQueue actionQueue;
		public VfxRenderer vfx;
		int curLevel;

		UnityAction onComplete;

		void Start()
		{
			Injector.Inject(this);
		}

		public void Init(App.UnitType unit, UnityAction onComplete) {
			if (workshop == null) {
				Debug.LogWarning("Workshop reference is null. There might not have been an injection.");
				return;
			}
			this.onComplete = onComplete;
			curLevel = workshop.GetBonus(unit);
			StartAnimation();
		}

		void StartAnimation() {
			var sequence = DOTween.Sequence();
			sequence.InsertCallback(0.2f, () => {
				unitImage.transform.DOScale(1.1f, 0.1f);
				unitImage.transform.DOScale(1f, 0.1f).SetDelay(0.1f);
				var ct = unitImage.GetComponent<ColorTweaks>();
				ct.addColor = Color.white;
				ct.SetSaturation(1f);
				ct.SetAdd(0f);
				ct.brightness = 1;
				ColorAnimations.DoFlash(ct, 0.55f, null, 1f);
			});
			sequence.Append(star.rectTransform.DOScale(1.5f, 0.1f).SetEase(Ease.InQuint).SetDelay(0.1f));
			sequence.AppendCallback(() => {
				// A bonus of 2 shows "3".
				levelNum.text = (curLevel + 1) + string.Empty;
			});
			sequence.Append(star.rectTransform.DOScale(1f, 0.4f).SetEase(Ease.OutQuint).SetDelay(0.15f));
			for (int i = 0; i < statBoxContainer.childCount; i++) {
				var item = statBoxContainer.GetChild(i).GetComponent<StatsBoxItem>();
				if (item != null && item.gameObject.activeSelf && item.hasAnUpgrade) {
					// Passing EndItem as the callback makes the queue advance only after that
					// row's animation finishes.
					actionQueue.Add(() => { item.UpgradeAnim(1f, actionQueue.EndItem); }, item.transform);
				}
			}
			actionQueue.onQueueCompleted.AddListener(OnQueueComplete);
			sequence.Play();
			actionQueue.Play();
		}

		void OnQueueComplete() {
			// Removing the listener keeps later runs of the queue from calling this again.
			actionQueue.onQueueCompleted.RemoveListener(OnQueueComplete);
			if (onComplete != null) onComplete();
		}
	}
}
