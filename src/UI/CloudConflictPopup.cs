/*
 * Two-sided choice popup. ShowConfirmPopup pushes it and hands the controller back, and the caller
 * then fills each side with SetItem. Each item reports choose, confirm and cancel through its
 * events. The popup reacts by focusing one side and hiding the other, by closing, or by restoring
 * both sides.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using LorvaTor;
using UI;
using App;
using I2.Loc;

namespace UI {
    public class CloudConflictPopup : BasePopupScene {
        public const string SCENE = "CloudConflictPopup";
        public Localize title;
        public CloudConflictPopupItem leftItem;
        public CloudConflictPopupItem rightItem;

        public UnityAction leftCallback;
        public UnityAction rightCallback;

        #region static

        public static void ShowConfirmPopup(Scenes scenes, System.Action<CloudConflictPopup> OnPopup = null) {
            // Time scale is forced to 1 while the scene is pushed, and the saved value is put back
            // in the result callback before OnPopup receives the controller. That controller is
            // null if the result's controller is not a CloudConflictPopup.
            float timeScale = Time.timeScale;
            Time.timeScale = 1f;
            scenes.Push(
                SCENE,
                ( SceneResult result ) => {
                    CloudConflictPopup popup = result.controller as CloudConflictPopup;
                    Time.timeScale = timeScale;
                    OnPopup?.Invoke( popup );
                },
                null,
                null,
                true
            );
        }

        #endregion

        public void SetItem(CloudConflictPopupItem.ProviderSide side,
                            string description,
                            string modelName,
                            string date,
                            int soft,
                            int hard,
                            int stars,
                            UnityAction callback) {
            CloudConflictPopupItem item = GetItemBySide(side);

            item.stars = stars;
            item.hard = hard;
            item.soft = soft;
            item.description = description;
            item.modelName = modelName;
            item.side = side;
            // Listeners are added, not replaced, so every SetItem call on the same side adds one
            // more handler to each event.
            item.onChoose.AddListener( OnChoose );
            item.callback = callback;
            item.onConfirm.AddListener( OnConfirm );
            item.onCancel.AddListener( OnCancel );
            item.date = date;
            if ( side == CloudConflictPopupItem.ProviderSide.Left ) {
                leftCallback = callback;
            } else {
                rightCallback = callback;
            }
            item.UpdateLayout();
        }

        /// <summary>
        /// The chosen item shows its data and confirmation groups, and the other side hides both
        /// groups.
        /// </summary>
        public void OnChoose(CloudConflictPopupItem item) {
            item.SetFocus();
            if ( leftItem != item ) {
                leftItem.SetHide();
            }
            if ( rightItem != item ) {
                rightItem.SetHide();
            }
        }

        /// <summary>
        /// The item has already run its callback before raising onConfirm. Close still does nothing
        /// until the show animation has finished.
        /// </summary>
        public void OnConfirm(CloudConflictPopupItem item) {
            Close();
        }

        public void OnCancel(CloudConflictPopupItem item) {
            leftItem.SetNormal();
            rightItem.SetNormal();
        }

        private CloudConflictPopupItem GetItemBySide(CloudConflictPopupItem.ProviderSide side) {
            if ( side == CloudConflictPopupItem.ProviderSide.Left ) {
                return leftItem;
            }
            return rightItem;
        }

        /// <summary>
        /// Escape does nothing here, so the popup is left by confirming a side or, when
        /// overlayClickHides is on, by clicking the overlay.
        /// </summary>
        override public void Escape() {}
    }
}
