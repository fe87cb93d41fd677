/*
 * Animates a section title through a Visibility state machine. Show slides the title in; when that
 * finishes, a slow fade-out starts on its own, and the object destroys itself once hidden. Asking
 * for another section while the title is visible or hiding replaces the pending section and ends
 * the current display, either with a fast slide-out or, during a slow fade, with ForceHide. The
 * title text is set from the pending section when a show begins.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;
using LorvaTor;

namespace UI
{
    public class HubSectionTitle : MonoBehaviour
    {
        public Visibility visibility;
        public Localize title;
        public CanvasGroup canvasGroup;

        protected HubSection pendingSection;
        protected RectTransform rectTransform;
        protected bool slowHide = false;
        protected int direction = 1;

        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();

            visibility.showOnStart = false;
            visibility.SetTransitions(ShowTransition, HideTransition);

            visibility.onShow += OnShow;
            visibility.onShowComplete += OnShowComplete;
            visibility.onHideComplete += OnHideComplete;

            canvasGroup.alpha = 0f;
        }

        public void Show(HubSection section, int direction)
        {
            // Repeated calls for the same pending section are ignored.
            if (pendingSection == section)
                return;

            pendingSection = section;

            this.direction = direction;

            // When idle, the title shows straight away. During a slow fade it is force-hidden;
            // otherwise slowHide is cleared first, so the hide uses the quick slide.
            if (!visibility.isVisible && !visibility.isHiding)
                visibility.Show();
            else
            {
                if (slowHide && visibility.isHiding)
                    Hide(direction);
                else
                {
                    slowHide = false;
                    visibility.Hide();
                }
            }
        }

        public void Hide(int direction)
        {
            this.direction = direction;
            slowHide = false;
            visibility.ForceHide();
        }

        protected void ShowTransition(System.Action onComplete)
        {
            // Slides in with a horizontal offset of 30 times direction.
            Animations.slide.SlideIn(rectTransform, new Vector2(30f * direction, 0), 0.7f, Ease.OutQuint)
                .OnComplete(visibility.ShowComplete);
        }

        protected void OnShowComplete()
        {
            if (visibility.isHiding)
                return;

            // A completed show turns straight into the slow fade-out, unless a hide has already
            // begun.
            slowHide = true;
            visibility.Hide();
        }

        protected void OnShow()
        {
            // Replace title and fade in the outline
            if (pendingSection != null)
                title.SetTerm("menu_" + pendingSection.id);
            // Clearing the pending section lets a later Show for the same section go through.
            pendingSection = null;

            GetComponent<Outline>()
                .DOFade(1f, 0.7f)
                .SetEase(Ease.OutQuint);
        }

        protected void HideTransition(System.Action onComplete)
        {
            if (slowHide)
            {
                Animations.fade.FadeOut(canvasGroup, 1.5f, Ease.InOutQuint, 0f)
                    .OnComplete(visibility.HideComplete)
                    .OnStart(() =>
                    {
                        GetComponent<Outline>()
                            .DOFade(0f, 0.9f)
                            .SetEase(Ease.InQuint);
                    });
            }
            else
            {
                // Slides out to the side opposite the entry, by 30 times direction.
                Animations.slide.SlideOut(rectTransform, new Vector2(-30f * direction, 0), 0.5f, Ease.OutQuint, 0f, 0f)
                    .OnComplete(visibility.HideComplete);
            }
        }

        protected void OnHideComplete()
        {
            Destroy(this.gameObject);
        }
    }
}
