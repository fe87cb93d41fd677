/*
 * A callout that celebrates receiving a pack and then destroys itself. The pack icon flies from a
 * source transform to its layout position, two localized lines slide in, and after a hold the icon
 * shrinks and flies to an exit point. Spawn instantiates the prefab under a container, sets the
 * direction and calls Init. Init fills the texts, records the icon's layout position, moves the
 * icon to the source and starts the timeline. When the exit move ends, onComplete fires and the
 * object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using I2.Loc;

namespace UI
{
	public class PackCallout : MonoBehaviour
	{
		[Header("Text")]
		public Localize p1;
		public Localize p2;
		public Image gradient;

		[Header("Pack")]
		public Image packImage;
		public RectTransform exitLeft;
		public RectTransform exitRight;
	
		[Header("Other")]
		public Image blackFade;
	
		public UnityEvent onComplete = new UnityEvent();

		private Sequence sequence;
		private Vector3 packPosition;
		/// <summary>
		/// A negative value picks exitLeft and tilts the icon the other way; any other value picks
		/// exitRight.
		/// </summary>
		private int direction = 1;
		/// <summary>
		/// Set only when a main hub exists; its icon becomes the exit target and gets a bounce at
		/// the end.
		/// </summary>
		private HubMenuButton hubButton = null;

		public static PackCallout Spawn(App.Pack pack, int amount, int direction, Transform from, PackCallout prefab, Transform container = null)
		{
			// The default container is the source transform's parent.
			if (container == null)
			{
				container = from.parent;
			}
	
			PackCallout callout = GameObject.Instantiate(prefab.gameObject).GetComponent<PackCallout>();
			callout.transform.SetParent(container, false);
			callout.transform.position = container.position;
			callout.direction = direction;
	
			callout.Init(pack, amount, from);
	
			return callout;
		}
	
		public void Init(App.Pack pack, int amount, Transform from)
		{
			p1.SetTerm("achievement_get");
			// The localized text serves as a format string, with the amount as argument {0}.
			p1.GetComponent<Text>().text = string.Format(p1.GetComponent<Text>().text, amount);
			p1.GetComponent<CanvasGroup>().alpha = 0;
			p2.SetTerm("pack_" + pack.id + "_pack");
			p2.GetComponent<CanvasGroup>().alpha = 0;
	
			packImage.sprite = pack.icon;
			// Recorded before the icon moves to the source, so this is the layout position used as
			// the fly-in target.
			packPosition = packImage.transform.position;
	
			packImage.transform.position = from.position;
			Animations.fade.SetAlpha(packImage, 0);
			Animations.fade.SetAlpha (gradient, 0);
	
			Animate();
		}

		/// <summary>
		/// Timeline: at 0s the icon pops in over 0.5s. At 0.5s the background dims and the icon
		/// flies home (X over 1.5s, Y over 1.2s, then bobs 10 units every 2s). At 1.0s the texts
		/// slide in and the gradient fades in. At 2.7s everything exits over 1.0s, ending around
		/// 3.7s.
		/// </summary>
		private void Animate()
		{
			float introTime = 0.5f;
			float firstAnim = 1.2f;
			float secondAnim = 1.0f;
			float thirdAnim = 2.7f;

			sequence = DOTween.Sequence();
			sequence.InsertCallback(0, delegate()
			{
				Animations.pop.PopFadeIn(packImage.transform, introTime, 0f, 0.4f, Ease.OutBack);
			});
	
			sequence.InsertCallback(introTime, delegate()
			{
				blackFade.DOFade (0.5f, introTime);
				packImage.rectTransform.DOMoveX(packPosition.x, firstAnim + 0.3f).SetEase(Ease.InOutBack);
				packImage.rectTransform.DOMoveY(packPosition.y, firstAnim).SetEase(Ease.InOutBack).OnComplete(delegate()
				{
					packImage.rectTransform.DOAnchorPosY(packImage.rectTransform.anchoredPosition.y - 10, 2f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
				});
				packImage.rectTransform.DOScale(Vector3.one, firstAnim + 0.35f).SetEase(Ease.InOutBack);
	
				RotateForMovement(firstAnim * 0.8f, 1);
			});
	
			sequence.InsertCallback(introTime + 0.5f, delegate()
			{
				Animations.slide.SlideIn(p1.GetComponent<RectTransform>(), new Vector2(0, 20), firstAnim, Ease.OutQuint);
				Animations.slide.SlideIn(p2.GetComponent<RectTransform>(), new Vector2(0, -20), firstAnim, Ease.OutQuint);
				Animations.fade.FadeIn(gradient, firstAnim * 2, Ease.InOutQuint, 0.6f);
			});
	
			sequence.InsertCallback(thirdAnim, delegate()
			{
				// Stops the endless bob, and any unfinished fly-in tweens, before the exit tweens
				// start.
				packImage.rectTransform.DOKill();
				Animations.slide.SlideOut(p1.GetComponent<RectTransform>(), new Vector2(0, 20), secondAnim * 0.75f, Ease.InQuint).SetEase(Ease.InBack);
				Animations.slide.SlideOut(p2.GetComponent<RectTransform>(), new Vector2(0, -20), secondAnim * 0.75f, Ease.InQuint).SetEase(Ease.InBack);
				Animations.fade.FadeOut(gradient, secondAnim * 0.75f, Ease.InOutQuint);
	
				Transform exitTarget = direction < 0 ? exitLeft : exitRight;
				// With a main hub present, the pack flies into the packs menu icon instead of a
				// side exit.
				if (Hub.main != null)
				{
					hubButton = Hub.main.menu.GetByIndex(Packs.SECTION_INDEX);
					exitTarget = hubButton.icon.transform;
				}
	
				packImage.rectTransform.DOScale(0.25f, secondAnim).SetEase(Ease.InOutSine);
				packImage.rectTransform.DOMove(exitTarget.position, secondAnim).SetEase(Ease.InBack).OnComplete(Complete);
				blackFade.DOFade (0, secondAnim);
		
				RotateForMovement(secondAnim, direction);
			});
		}

		private void Complete()
		{
			if (hubButton != null)
			{
				Animations.feedback.Bloop(hubButton.icon.transform, 0.25f, 1.1f, 1f, true);
			}
			onComplete.Invoke();
			Destroy(gameObject);
		}

		/// <summary>
		/// Tilts to 20 * -direction degrees over half the time, then back to zero over the other
		/// half. For example, direction 1 and time 1.0 give -20 degrees over 0.5s, then 0 degrees
		/// over 0.5s.
		/// </summary>
		private Tweener RotateForMovement(float time, int direction)
		{
			return packImage.transform.DOLocalRotate(new Vector3(0, 0, 20 * -direction), time * 0.5f).SetEase(Ease.InOutQuint).OnComplete(delegate()
			{
				packImage.transform.DOLocalRotate(Vector3.zero, time * 0.5f).SetEase(Ease.InOutQuint);
			});
		}
	}
}
