/*
 * Animates a popup's backdrop: a dimming overlay, an optional blurred freeze-frame image, and a
 * window frame that grows into place. Awake records the window's authored size and the overlay's
 * authored alpha, then hides the overlay. AnimateIn and AnimateOut tween toward and away from
 * those recorded values, so both depend on Awake having run first. The file also maps a BGColor
 * choice to the colors PopupWindow uses.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LorvaTor;

namespace UI
{
	public class PopupBackground : MonoBehaviour
	{
		public const float BASE_TIMING = 0.22f;
		public const Ease BASE_EASING = Ease.OutQuint;
		public const float BASE_FAST_TIMING = 0.17f;
		public const float OVERLAY_FADE_IN = 1.2f;

		[Tooltip("Popup window frame")]
		public RectTransform window;
		public Image overlay;
		public RawImage freezeFrame;

		/// <summary>
		/// The window's authored sizeDelta, captured in Awake. AnimateIn starts 150 units smaller
		/// per axis and AnimateOut shrinks by 20, so a 600x400 window opens from 450x250 and closes
		/// toward 580x380.
		/// </summary>
		private Vector2 size;
		private Vector2 sizeAnimIn = new Vector2(150f, 150f);
		private Vector2 sizeAnimOut = new Vector2(20f, 20f);
		/// <summary>
		/// Kept so AnimateOut can stop a blur that AnimateIn is still growing.
		/// </summary>
		private Tweener blurTween;

		private float overlayAlpha;



		void Awake()
		{
			if (window != null)
			{
				size = window.GetComponent<RectTransform>().sizeDelta;
			}

			if (overlay != null)
			{
				overlayAlpha = overlay.color.a;
				Animations.fade.SetAlpha(overlay, 0f);
			}
		}

		public void SetColor(BGColor color)
		{
			window.GetComponent<PopupWindow>().SetColor(color);
		}


		public static Color GetColorSprite(BGColor color, Colors colors)
		{
			switch (color)
			{
				case BGColor.green: return colors.green;
				case BGColor.purple: return colors.purple;
				// autoDetect falls through to the default and gets blue here; PopupWindow resolves
				// autoDetect before calling this.
				case BGColor.blue: default: return colors.blue;
			}
		}

		public enum BGColor { blue, green, purple, autoDetect }

		[Serializable]
		public class Colors
		{
			public Color blue = new Color(0, 187f / 255f, 1);
			public Color green = new Color(0, 204f / 255f, 140f / 255f);
			public Color purple = new Color(178f / 255f, 59f / 255f, 230f / 255f);
		}








		/// <summary>
		/// The fade starts at alpha 0, reaches 1 over BASE_FAST_TIMING on unscaled time, and then
		/// calls onComplete.
		/// </summary>
		public void SetFreezeFrame(Texture2D texture, TweenCallback onComplete)
		{
			//Hide initially and override the texture of the RawImage
			freezeFrame.texture = texture;
			freezeFrame.color = new Color(255f, 255f, 255f, 0f);

			//First bring the image visible
			freezeFrame.DOFade(1.0f, BASE_FAST_TIMING).SetEase(BASE_EASING).SetUpdate(true).OnComplete(onComplete);

			freezeFrame.enabled = true;
		}

		/// <summary>
		/// Returns the window's size tween when a window exists, otherwise the overlay fade, or
		/// null when neither an overlay nor a window is set.
		/// </summary>
		public Tweener AnimateIn(Transform container, float time = BASE_TIMING, float overlayTime = OVERLAY_FADE_IN)
		{
			if (container != null)
				Animations.pop.PopFadeIn(container, time, 0.85f, 1f, BASE_EASING);

			Tweener fadeTW = null;

			if (overlay != null)
				fadeTW = Animations.fade.FadeFromTo(overlay, 0f, overlayAlpha, overlayTime, BASE_EASING);


			// Only when the freeze frame is active and has an enabled blur component, the blur
			// grows from 0 to 5 over 3 seconds while the frame's alpha fades from 0 to 1.
			if (freezeFrame != null && freezeFrame.gameObject.activeSelf)
			{
				TextureBlurEffect blur = freezeFrame.GetComponent<TextureBlurEffect>();
				if (blur != null && blur.enabled)
				{
					blur.blurSize = 0f;

					blurTween = DOTween.To(() => blur.blurSize, x => blur.blurSize = x, 5f, 3f).SetEase(BASE_EASING).SetUpdate(true);

					//Return to base
					freezeFrame.DOFade(1f, 3f).ChangeStartValue(0).SetEase(BASE_EASING).SetUpdate(true);
				}
			}

			if (window == null)
				return fadeTW;

			Animations.fade.FadeIn(window, time, BASE_EASING);

			window.GetComponent<RectTransform>().sizeDelta = size - sizeAnimIn;
			return window.GetComponent<RectTransform>().DOSizeDelta(size, time).SetEase(BASE_EASING).SetUpdate(true);

		}

		public Tweener AnimateOut(Transform container, float time = BASE_FAST_TIMING)
		{
			if (container != null)
				Animations.pop.PopFadeOut(container, time, 0.95f, Ease.InQuart);

			Tweener fadeTW = null;

			if (overlay != null)
			{
				// Stops tweens targeting the overlay so a fade-in that is still running does not
				// fight the fade-out.
				overlay.DOKill();
				fadeTW = Animations.fade.FadeTo(overlay, 0f, time, Ease.InQuart);
			}


			if (freezeFrame != null && freezeFrame.gameObject.activeSelf)
			{
				if (blurTween != null) blurTween.Kill();
				blurTween = null;

				freezeFrame.DOFade(0.0f, time).SetEase(Ease.OutCubic).SetUpdate(true);
			}

			if (window == null)
				return fadeTW;

			// The shrink and the fade use the same time, but only the fade tween is returned.
			window.GetComponent<RectTransform>().DOSizeDelta(size - sizeAnimOut, time).SetEase(Ease.InQuart).SetUpdate(true);

			return Animations.fade.FadeOut(window, time, Ease.InQuart);
		}
	}
}
