/*
 * A popup tooltip that animates in with a pop, slide and fade and can show one directional
 * pointer. Awake caches the background alpha and hides the object. Show optionally picks a pointer
 * first and then fades content, background and pointer in together. Hide plays the reverse and
 * ends in HideComplete, which resets state and scale, fires the callbacks, and destroys or
 * deactivates the object. The isVisible and isHiding flags keep repeated Show or Hide calls from
 * restarting the animations.
 */
using UnityEngine.UI;
using DG.Tweening;
using LorvaTor.UI;
using UnityEngine;
using UnityEngine.Events;

namespace UI
{
    public class Tooltip : MonoBehaviour
    {
        [Header("Components")]
        public Image background;
        public I2.Loc.Localize description;
        public I2.Loc.Localize title;
        public Text text;
        public CanvasGroup content;

        /// <summary>
        /// SetPointer indexes this array with the Direction value minus one, so the order must
        /// match the enum after none.
        /// </summary>
        [Tooltip("0-Right, 1-Down, 2-Left, 3-Up")]
        public Image[] pointers;



        /// <summary>
        /// HideComplete destroys the tooltip when this is true and only deactivates it otherwise.
        /// Because it is not serialized, every instance starts true until an owner changes it.
        /// </summary>
        [System.NonSerialized]
        public bool destroyOnHide = true;

        [Header("Events")]
        public  UnityEvent onHideComplete = new UnityEvent();

        RectTransform rectTansform;
        Image currentPointer;

        public enum Direction
        {
            none,
            right,
            down,
            left,
            up
        };

        /// <summary>
        /// Keeps the last direction passed to SetPointer other than none, and it decides which way
        /// the background slides in.
        /// </summary>
        Direction currentDirection;


        bool isHiding = false;
        bool isVisible = false;

        //color data
        float backgroundAlpha = 0;

        void Awake()
        {
            rectTansform = GetComponent<RectTransform>();

            //Keep color data

            //Image
            backgroundAlpha = background.color.a;

            // Tooltips begin inactive and appear only through Show.
            gameObject.SetActive(false);
        }


        void OnDestroy()
        {
            AnimationHelper.ClearAnchor (background.rectTransform);
        }

        public void SetPosition(Vector3 position, Vector2 anchorOffset)
        {
            transform.position = position;

            // A zero offset skips the anchored adjustment and leaves the tooltip exactly at the
            // world position.
            if (anchorOffset.magnitude != 0)
            {
                rectTansform.anchoredPosition += anchorOffset;
            }
        }

        /// <summary>
        /// Places the tooltip on another rect and pushes it inward when that rect sits near a
        /// screen edge. For example, from.ViewportPosition() with y 0.8, a height of 100 and
        /// maxAnchorOffset.y 20 moves it down by 20+50=70. Positions between 0.2 and 0.7 get no
        /// offset.
        /// </summary>
        public void SetPositionFrom(RectTransform from, Vector2 maxAnchorOffset, bool offsetFromSize = true)
        {
            transform.position = from.position;

            var offset  = Vector2.zero;

            var fromPosition = from.ViewportPosition();

            var refX = offsetFromSize ? rectTansform.rect.width * 0.5f : 0;
            var refY = offsetFromSize ? rectTansform.rect.height * 0.5f : 0;

            if (fromPosition.y > 0.7)
            {
                offset -= new Vector2(0, maxAnchorOffset.y + refY);
            }
            if (fromPosition.y < 0.2)
            {
                offset += new Vector2(0, maxAnchorOffset.y + refY);
            }

            if (fromPosition.x > 0.7)
            {
                offset -= new Vector2(maxAnchorOffset.x + refX, 0);
            }
            if (fromPosition.x < 0.2)
            {
                offset += new Vector2(maxAnchorOffset.x + refX, 0);
            }

            rectTansform.anchoredPosition += offset;
        }


        public void Show()
        {
            Show(0.8f);
        }

        public void Show(Direction pointerDirection, float time = 0.8f)
        {
            SetPointer(pointerDirection);
            Show(time);
        }

        /// <summary>
        /// Ignored while already visible. If it is called during a hide, isHiding is cleared so
        /// that Hide can run again later.
        /// </summary>
        public void Show(float time)
        {
            if (isVisible)
            {
                return;
            }

            isVisible = true;
            isHiding = false;

            gameObject.SetActive(true);

            // With the default 0.8 seconds, content fades over 0.36 seconds and the pop and
            // pointer take 0.24 seconds, while the slide uses the full time.
            var contentTime = time * 0.45f;
            var backgroundTime = time * 0.3f;

            Animations.pop.PopIn(transform, backgroundTime);

            AnimationHelper.ResetAnchor(background.rectTransform);
            background.SetAlpha(0);

            //Slide from Pointer direction
            var slide = Vector2.down * 10f;
            // Down and none both keep the default downward slide. The default branch therefore
            // only handles left.
            if (currentDirection != Direction.none && currentDirection != Direction.down)
            {
                switch (currentDirection)
                {
                    default:
                        slide = Vector2.left * 10f;
                        break;
                    case Direction.up:
                        slide = Vector2.up * 10f;
                        break;
                    case Direction.right:
                        slide = Vector2.right * 10f;
                        break;
                }

            }

            Animations.slide.SlideIn(background.rectTransform, slide, time, Ease.OutQuint, 0, backgroundAlpha);


            // When a content group exists it fades as a whole, and otherwise only the text fades.
            // DOKill(false) stops any earlier fade where it is, without jumping to its end.
            if (content != null)
            {
                content.alpha = 0;

                content.DOKill(false);
                content.DOFade(1, contentTime).SetEase(Ease.InOutSine).SetUpdate(true);
            }
            else
            {
                text.SetAlpha(0);

                text.DOKill(false);
                text.DOFade(1, contentTime).SetEase(Ease.InOutSine).SetUpdate(true);
            }


            //Show pointer if any
            if (currentPointer != null)
            {
                currentPointer.DOKill(false);
                currentPointer.SetAlpha(0);
                currentPointer.DOFade(1, backgroundTime).SetUpdate(true);
            }
        }

        public void FastHide()
        {
            HideComplete();
        }

        /// <summary>
        /// Does nothing unless the tooltip is visible and not already hiding. With the default 0.4
        /// seconds, content fades over 0.12 seconds and the background and pointer over 0.16
        /// seconds.
        /// </summary>
        public void Hide(UnityAction onCompleteCallback = null, float time = 0.4f)
        {
            if (!isVisible || isHiding)
            {
                return;
            }

            isVisible = false;
            isHiding = true;

			var contentTime = time * 0.3f;
            var backgroundTime = time * 0.4f;
            
            Animations.pop.PopOut(transform, backgroundTime, time)
                .SetEase(Ease.InQuint)
                .OnComplete(
                    () =>
                    {
                        // The pop-out completing is what finalizes the hide, and it also runs the
                        // caller's callback.
                        HideComplete(onCompleteCallback);
                    }
                );

			if (content != null)
			{
				content.DOKill(false);
				content.DOFade(0, contentTime).SetUpdate(true);
			}
			else
			{
				text.DOKill(false);
				text.DOFade(0, contentTime).SetUpdate(true);
			}

            background.DOKill(false);
			background.DOFade(0, backgroundTime).SetEase(Ease.InSine);
            


            //Hide pointer if any
            if (currentPointer != null)
            {
                currentPointer.DOKill(false);
                currentPointer.DOFade(0, backgroundTime).SetUpdate(true);
            }

		}

        /// <summary>
        /// Shared by the animated and fast paths. It clears both flags and invokes the event and
        /// callback before the object is destroyed or deactivated.
        /// </summary>
        void HideComplete(UnityAction onCompleteCallback = null)
        {
            isVisible = false;
            isHiding = false;

            onHideComplete.Invoke ();

            if (onCompleteCallback != null)
            {
                onCompleteCallback();
            }

            transform.DOKill(false);
            // Restores full scale after the pop-out so that the next Show pops from the normal
            // size.
            transform.localScale = Vector3.one;

            if (destroyOnHide)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public void SetDescription(string term)
        {
            if (description != null)
            {
                description.SetTerm(term);
            }
        }

        public void SetTitle(string term)
        {
            if (title != null)
            {
                title.SetTerm(term);
            }
        }

        void SetPointer(Direction pointerDirection)
        {
            // None leaves the previously chosen pointer and direction unchanged.
            if (pointerDirection == Direction.none)
            {
                return;
            }
            
            currentDirection = pointerDirection;

            //hides all pointers, but show only the correct one
            for (var i = 0; i < pointers.Length; i++)
            {
                // Right equals 1, so it selects pointers[0], and up equals 4, so it selects
                // pointers[3]. Every other pointer is deactivated.
                if (i == (int)pointerDirection - 1)
                {
                    currentPointer = pointers [i];
                    currentPointer.gameObject.SetActive(true);
                }
                else
                {
                    pointers [i].gameObject.SetActive(false);
                }
            }
        }

    }
}
