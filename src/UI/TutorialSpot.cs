using DG.Tweening;
using LorvaTor;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// The tutorial's 2D spotlight: a dark overlay with a hole that moves onto a target, a UI object
	/// or, when worldTarget is set, an object of the 3D scene (placed through the main camera). The
	/// hole keeps following its target. DarkenCenter shades the inside of the hole, ClearCenter
	/// clears it.
	/// </summary>
	public class TutorialSpot : MonoBehaviour
	{
		[Header("Layout")]
		public CanvasGroup overlay;
		public RectTransform hole;
		public Image center;

		[Header("Settings")]
		[Range(0, 1)]
		public float centerAlpha = 0.5f;
		public float fadeTime = 0.3f;

		[ReadOnly]
		public Transform target;
		[ReadOnly]
		public bool worldTarget;
		[ReadOnly]
		public bool isVisible;

		public Tweener Show(Transform target, float scale, float moveTime)
		{
			return Show(target, scale, moveTime, false);
		}

		public Tweener Show(Transform target, float scale, float moveTime, bool worldTarget)
		{
			this.target = target;
			this.worldTarget = worldTarget;

			gameObject.SetActive(true);

			if (!isVisible)
			{
				isVisible = true;
				hole.position = GetTargetPosition();
				overlay.DOKill();
				overlay.DOFade(1f, fadeTime).SetUpdate(true);
			}

			hole.DOKill();
			hole.DOScale(scale, moveTime).SetEase(Ease.InOutQuint).SetUpdate(true);
			return hole.DOMove(GetTargetPosition(), moveTime).SetEase(Ease.InOutQuint).SetUpdate(true);
		}

		public Tweener Hide()
		{
			isVisible = false;
			target = null;

			overlay.DOKill();
			return overlay.DOFade(0f, fadeTime).SetUpdate(true).OnComplete(HideComplete);
		}

		void HideComplete()
		{
			if (!isVisible)
				gameObject.SetActive(false);
		}

		public void DarkenCenter(bool animated)
		{
			center.DOKill();
			if (animated)
				Animations.fade.FadeTo(center, centerAlpha, fadeTime);
			else
				Animations.fade.SetAlpha(center, centerAlpha);
		}

		public void ClearCenter()
		{
			center.DOKill();
			Animations.fade.FadeTo(center, 0f, fadeTime);
		}

		void LateUpdate()
		{
			if (target != null && !DOTween.IsTweening(hole))
				hole.position = GetTargetPosition();
		}

		Vector3 GetTargetPosition()
		{
			if (worldTarget && Camera.main != null)
				return Camera.main.WorldToScreenPoint(target.position);

			return target.position;
		}
	}
}
