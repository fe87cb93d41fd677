/*
 * Base for popup scenes. Awake hooks the popup's show and hide animations into the inherited
 * visibility object and wires the background overlay's click to Close. A show plays an entry tween
 * on the container, through the background when there is one, and that tween's completion calls
 * visibility.ShowComplete, which leads to OnShowComplete setting readyToHide. Close, reached from
 * the overlay or from Escape, hides only after that point. Subclasses override OnShow,
 * OnShowComplete and OnHide, and must call the base OnShowComplete so that closing stays possible.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using App;
using LorvaTor;
using LorvaTor.Injection;

namespace UI {
    public class BasePopupScene : SceneController {
        public Transform container;
        public PopupBackground background;
        public PopupWindow window;

        [Header("Popup Scene")]
        public bool overlayClickHides = true;
        [Inject(false)]
        protected GameData gameData;

        /// <summary>
        /// Stays false until the show animation completes. Close returns early while it is false,
        /// so clicks or Escape during the entry tween are ignored.
        /// </summary>
        private bool readyToHide;

        override protected void Awake() {
            base.Awake();

            visibility.disableWhenHidden = true;
            visibility.SetTransitions( ShowTransition, HideTransition );
            visibility.onShow += OnShow;
            visibility.onShowComplete += OnShowComplete;
            visibility.onHide += OnHide;

            if ( background != null ) {
                // Falls back to the PopupWindow on the background's window object when none is
                // assigned.
                if ( window == null && background.window != null ) {
                    window = background.window.GetComponent<PopupWindow>();
                }

                if ( background.overlay != null ) {
                    background.overlay.GetComponent<Button>().onClick.AddListener( OnOverlayClick );
                }
            }
        }

        virtual protected void OnOverlayClick() {
            if ( !overlayClickHides ) {
                return;
            }

            Close();
        }

        virtual public void Close() {
            if ( !readyToHide ) {
                return;
            }

            visibility.Hide();
        }

        virtual protected void ShowTransition(System.Action onComplete) {
            gameObject.SetActive( true );
            if ( background != null ) {
                background.AnimateIn( container, 0.22f, 1.2f ).OnComplete( visibility.ShowComplete );
            } else if ( container != null ) {
                Animations.pop.PopFadeIn( container, 0.15f, 0.9f, toAlpha: 1f ).OnComplete( visibility.ShowComplete );
            }
        }

        virtual protected void OnShow() {
        }

        virtual protected void OnShowComplete() {
            readyToHide = true;
        }

        virtual protected void HideTransition(System.Action onComplete) {
            if ( background != null ) {
                background.AnimateOut( container ).OnComplete( HideTweenComplete );
            } else if ( container != null ) {
                Animations.pop.PopFadeOut( container, 0.22f, 0.9f, toAlpha: 0f ).OnComplete( HideTweenComplete );
            }
        }

        private void HideTweenComplete() {
            Delay.DelayCallTo( visibility.HideComplete, 0.01f, transform );
        }

        virtual protected void OnHide() {
        }

        override public void Escape() {
            Close();
        }
    }
}
