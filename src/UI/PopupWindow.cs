/*
 * A popup's window frame that tints its image according to a BGColor, flashes it, and grows or
 * shrinks into view. The size tweens use the same 150- and 20-unit offsets as PopupBackground.
 * Unlike PopupBackground, it captures the authored size lazily on the first Show or Hide rather
 * than in Awake.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LorvaTor.Injection;
using LorvaTor.UI;


namespace UI
{ 
	public class PopupWindow : MonoBehaviour
	{
		public Image image;
		public PopupBackground.Colors colors;
		public Button closeButton;

		private ColorTweaks colorTweaks;
		private Vector2 size = Vector2.zero;
		private Vector2 sizeAnimIn = new Vector2(150f, 150f);
		private Vector2 sizeAnimOut = new Vector2(20f, 20f);



		void Start()
		{
			Injector.Inject(this);
		}

		public void SetColor(PopupBackground.BGColor color)
		{
			// autoDetect takes the current hub section's color. If that color is also autoDetect,
			// or no hub exists, blue is used.
			if (color == PopupBackground.BGColor.autoDetect)
			{
				if (Hub.main != null)
				{
					color = Hub.main.currentSection.bgColor;
					if (color == PopupBackground.BGColor.autoDetect)
						color = PopupBackground.BGColor.blue;
				}
				else
				{
					color = PopupBackground.BGColor.blue;
				}
			}

			image.color = PopupBackground.GetColorSprite(color, colors);
		}



		public Tweener Flash(float time = 0.55f)
		{
			// The ColorTweaks instance is fetched once and reused. It is enabled only for the
			// flash and disabled again when the flash completes.
			if (colorTweaks == null)
			{
				colorTweaks = LorvaTor.UI.ColorTweaks.CheckIn(image);
			}

			colorTweaks.enabled = true;

			return ColorAnimations.DoFlash(colorTweaks, time, () => { colorTweaks.enabled = false; });

		}

		public Tweener Show(float time = PopupBackground.BASE_TIMING)
		{
			gameObject.SetActive(true);

			// A zero size means it has not been captured yet, so the first call records the
			// authored sizeDelta before any animation changes it.
			if (size.magnitude == 0f)
			{
				size = GetComponent<RectTransform>().sizeDelta;
			}

			// Running size tweens are killed first so Show and Hide can interrupt each other. Show
			// also snaps to the shrunken size before growing.
			GetComponent<RectTransform>().DOKill();
			GetComponent<RectTransform>().sizeDelta = size - sizeAnimIn;
			GetComponent<RectTransform>().DOSizeDelta(size, time).SetEase(PopupBackground.BASE_EASING).SetUpdate(true);
			return Animations.fade.FadeIn(transform, time, PopupBackground.BASE_EASING);
		}

		public Tweener Hide(float time = PopupBackground.BASE_FAST_TIMING)
		{
			if (size.magnitude == 0f)
			{
				size = GetComponent<RectTransform>().sizeDelta;
			}

			GetComponent<RectTransform>().DOKill();
			GetComponent<RectTransform>().DOSizeDelta(size - sizeAnimOut, time).SetEase(Ease.InQuart).SetUpdate(true);
			// Hide leaves the GameObject active; only the fade and the shrink run.
			return Animations.fade.FadeOut(transform, time, Ease.InQuart);
		}
	} 
}
