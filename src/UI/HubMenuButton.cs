/*
 * Represents one hub menu entry. A pointer click raises onSelect, and HubMenu then calls Activate
 * or Deactivate to grow or shrink the icon and pop the title in or out. The button also shows a
 * numeric badge that, while the count is positive, pulses in a loop that schedules itself until
 * the count drops to zero. The class runs in edit mode, so Awake also applies the icon sprite and
 * localization term in the editor.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;
using LorvaTor;
using LorvaTor.UI;

namespace UI
{
    [ExecuteInEditMode]
    public class HubMenuButton : MonoBehaviour, IPointerClickHandler
    {
        [System.Serializable]
        public class SelectEvent : UnityEvent<HubMenuButton> { }

        /// <summary>
        /// Assigned by HubMenu from the child position; -1 until then.
        /// </summary>
        [ReadOnly] public int index = -1;
        public int ignorePointersAbove = 0;
        public Sprite iconSprite;
        public string locale;
        public Image icon;
        public Localize title;
        public RectTransform titleTransform;
        public Vfx activeEffect;

        [Header("Notification")]
        public GameObject notifyGameObject;
        public Text notifyText;

        public SelectEvent onSelect = new SelectEvent();

        private bool isAnimating = false;
        [HideInInspector] public bool isActive = false;

        void Awake()
        {
            SetNotification(0);
            UpdateContent();
        }

        void Start()
        {
            titleTransform.gameObject.SetActive(false);
        }

        void Update()
        {
        }

        void UpdateContent()
        {
            if (iconSprite != null)
                icon.sprite = iconSprite;

            if (!string.IsNullOrEmpty(locale) && title.Term != locale)
                title.SetTerm(locale);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks from pointer ids above the limit are ignored. With the default 0, mouse
            // pointers (whose ids are negative) and the first touch (id 0) pass, while further
            // touches are rejected.
            if (eventData.pointerId > ignorePointersAbove)
                return;

            onSelect.Invoke(this);
        }

        public void Activate()
        {
            // The isActive guard keeps repeated calls from restarting the tweens.
            if (isActive)
                return;

            isActive = true;
            icon.rectTransform.DOScale(1.3f, 0.3f).SetEase(Ease.OutBack);

            titleTransform.gameObject.SetActive(true);
            Animations.pop.PopFadeIn(titleTransform, 0.4f, 0.9f, 1f, Ease.OutQuint, 1f);
        }

        public void Deactivate()
        {
            if (!isActive)
                return;

            isActive = false;
            icon.rectTransform.DOScale(1f, 0.3f).SetEase(Ease.OutQuint);
            Animations.pop.PopFadeOut(titleTransform, 0.2f, 0.9f, Ease.OutQuint, 0f);
        }

        public void SetNotification(int count)
        {
            if (notifyGameObject == null)
                return;

            if (count > 0)
            {
                // A positive count while the badge is already animating only updates the text and
                // leaves the running loop alone.
                notifyText.text = string.Empty + count;
                notifyGameObject.SetActive(true);
                if (!isAnimating)
                    NotificationAutoAnim();
            }
            else
            {
                notifyGameObject.SetActive(false);
                if (isAnimating)
                    NotificationStopAnim();
            }
        }

        /// <summary>
        /// Queues a grow and then a shrink, 0.15 s each, after a random delay of 1.35 to 1.65 s.
        /// The shrink's completion calls this method again, so the badge pulses about every 1.65 to
        /// 1.95 s until it is stopped.
        /// </summary>
        private void NotificationAutoAnim()
        {
            float delay = Random.Range(1.35f, 1.65f);
            float duration = 0.15f;

            notifyGameObject.transform
                .DOScale(1.3f, duration)
                .SetEase(Ease.InOutQuad)
                .SetDelay(delay);

            notifyGameObject.transform
                .DOScale(1f, duration)
                .SetEase(Ease.InOutQuad)
                .SetDelay(delay + duration)
                .OnComplete(NotificationAutoAnim);

            isAnimating = true;
        }

        private void NotificationStopAnim()
        {
            // Stop any pending animation
            notifyGameObject.transform.DOKill();
            // Kill leaves the scale wherever the pulse stopped, so it is reset to 1 here.
            notifyGameObject.transform.localScale = Vector3.one * 1f;
            isAnimating = false;
        }
    }
}
