/*
 * Base class for a hub page. Hub calls Show and Hide when the page becomes current or stops being
 * current. While shown, the page listens to the menu, so selecting its own button again, which
 * HubMenu re-fires, calls OnDoubleTap. Notification counts are pushed to the menu badge at the
 * same index.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LorvaTor;
using LorvaTor.Injection;

namespace UI
{
    public class HubSection : MonoBehaviour
    {
        [ReadOnly] [HeaderAttribute("Hub Section")]
        public string id;
        [ReadOnly] public int index;
        [ReadOnly] public int notifications = 0;
        [Tooltip("DO NOT SET TO AUTO-DETECT")]
        public PopupBackground.BGColor bgColor;

        [HeaderAttribute("Components")]
        public RectTransform container;
        public ScrollRect verticalScroll;
        [ReadOnly] public bool doNotCull;
        [Inject(false)] protected Scenes scenes;
        [Inject(false)] protected App.GameData gameData;

        [HeaderAttribute("Layout")]
        public float paddingBottom = 30;

        [System.NonSerialized][HeaderAttribute("Events")]
        public UnityEvent onShowComplete = new UnityEvent();

        protected virtual void Awake()
        {

        }

        protected virtual void Start()
        {
            Injector.Inject(this);
        }

        /// <summary>
        /// Overrides of Show and Hide need to call the base method, or the menu listener is never
        /// added or removed.
        /// </summary>
        public virtual void Show()
        {
            if (Hub.main != null)
                Hub.main.menu.onButtonSelected.AddListener(OnMenuButtonSelected);
        }

        public virtual void ShowComplete()
        {
            onShowComplete.Invoke();
        }

        void OnMenuButtonSelected(HubMenuButton button)
        {
            if (button.index == index)
                OnDoubleTap();
        }

        public virtual void Hide()
        {
            if (Hub.main != null)
                Hub.main.menu.onButtonSelected.RemoveListener(OnMenuButtonSelected);
        }

        public virtual void OnDoubleTap()
        {

        }

        public void NotificationAdd(int amount)
        {
            notifications += amount;

            // An empty id skips the display but the count is still kept; HubSectionContainer shows
            // it by calling DisplayNotifications after it assigns the id.
            if (id != string.Empty)
                DisplayNotifications();
        }

        public void DisplayNotifications()
        {
            if (Hub.main == null)
                return;

            Hub.main.menu.SetNotification(index, notifications);
        }
    }
}
