/*
 * Shows one stat's gain. The icon shrinks from 1.5 scale, the row fades and slides in, then the
 * number counts from the old value to stat.value while "+difference" is shown, and finally the
 * plus text fades. UpdateInfo expects the stat to already hold its new value, because the old
 * value is found by subtraction.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace UI
{
	public class UpgradeItem : MonoBehaviour
	{
		public Localize title;
		public Image icon;
		public Text text;
		public Text textAdd;
		public RectTransform mover;

		public string format;
		App.Stat stat;
		float prevValue;
		float difference;

		void Start()
		{

		}

		public void UpdateInfo(App.Stat stat, float difference) {
			this.stat = stat;
			this.difference = difference;
			title.SetTerm(App.Localization.GetStat(stat), null);
			icon.sprite = stat.type.icon;
			// stat.value 120 with difference 20 counts from 100 to 120.
			prevValue = stat.value - difference;
			UpdateDisplay(prevValue);
			Animate();
		}

		void UpdateDisplay(float display) {
			// Rounds to two decimals before conversion, so a mid-tween 104.567 is shown from
			// 104.57.
			display = stat.type.GetDisplayValue(Mathf.Round(display * 100) / 100);
			text.text = stat.type.Format(display);
			textAdd.text = "+" + stat.type.GetDisplayValue(difference);
		}

		void Animate() {
			icon.rectTransform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
			icon.rectTransform.DOScale(1f, 0.2f).SetEase(Ease.InQuad).SetDelay(0.1f);
			// From() makes these tweens start at the given values and end at the current ones:
			// fading in from transparent and rising from 20 units lower.
			mover.GetComponent<CanvasGroup>().DOFade(0f, 0.3f).SetEase(Ease.Linear).SetDelay(0.2f).From();
			mover.DOLocalMoveY(mover.localPosition.y - 20, 0.3f).SetEase(Ease.InQuint).SetDelay(0.2f).From();
			// The 0.65s delay lets the 0.2s + 0.3s entrance finish first.
			DOTween.To(() => prevValue, x => UpdateDisplay(x), stat.value, 0.6f).SetDelay(0.65f)
				.OnComplete(() => {
					textAdd.DOFade(0f, 0.75f).SetDelay(0.5f);
				});
		}
	}

}
