/*
 * One side of the cloud conflict popup. The owner fills the public fields, UpdateLayout writes
 * them to the texts, and the three buttons are re-raised as item events that carry this item. The
 * display switches among three states: normal shows data only, focus shows data and confirmation,
 * and hide shows neither.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LorvaTor;
using UI;
using App;
using DG.Tweening;

namespace UI {
    public class CloudConflictPopupItem : MonoBehaviour {
        #region Parameters

        [Header("Groups")]
        public GameObject data;
        public GameObject confirmation;

        [Header("Elements")]
        public Button confirmButton;
        public Button cancelButton;
        public Button button;

        public Text buttonText;
        public Text hardText;
        public Text softText;
        public Text starsText;
        public Text dateText;
        public Text modelNameText;
        public Text descriptionText;

        [HideInInspector]
        public int stars;

        [HideInInspector]
        public int soft;

        [HideInInspector]
        public int hard;

        [HideInInspector]
        public string modelName;

        [HideInInspector]
        public string date;

        [HideInInspector]
        public ProviderSide side;

        [HideInInspector]
        public string description;

        /// <summary>
        /// Concrete event type, so the owner receives the item that raised the event.
        /// </summary>
        public class ItemEvent : UnityEvent<CloudConflictPopupItem> {}

        [HideInInspector]
        public UnityAction callback;

        [HideInInspector]
        public ItemEvent onChoose = new ItemEvent();

        [HideInInspector]
        public ItemEvent onConfirm = new ItemEvent();

        [HideInInspector]
        public ItemEvent onCancel = new ItemEvent();

        public enum ProviderSide {
            Left, Right
        }
        #endregion
        #region Methods

        private void Awake() {
            // Starts in the normal state before any listener is attached.
            SetNormal();

            button.onClick.AddListener( OnChoose );
            confirmButton.onClick.AddListener( OnConfirm );
            cancelButton.onClick.AddListener( OnCancel );
        }

        public void UpdateLayout() {
            // The localized "save_keep" text takes description as its {0}. Soft and hard are
            // concatenated onto an empty string, so 120 becomes "120".
            buttonText.text = string.Format( Localization.Localize( "save_keep" ), description );
            // Values are wrapped in rich text color tags, so the part after each label renders in
            // opaque white.
            dateText.text = "Date: <color=#ffffffff>" + date + "</color>";
            modelNameText.text = "Model: <color=#ffffffff>" + modelName + "</color>";
            softText.text = string.Empty + soft;
            hardText.text = string.Empty + hard;
            descriptionText.text = description;
        }

        public void OnChoose() {
            onChoose.Invoke( this );
        }

        public void OnConfirm() {
            // The callback runs before onConfirm, so the chosen action happens before the popup
            // closes. SetItem must have set it first, since invoking a null delegate throws.
            callback.Invoke();
            onConfirm.Invoke( this );
        }

        public void OnCancel() {
            onCancel.Invoke( this );
        }

        public void SetNormal() {
            data.SetActive( true );
            confirmation.SetActive( false );
        }

        public void SetHide() {
            data.SetActive( false );
            confirmation.SetActive( false );
        }

        public void SetFocus() {
            data.SetActive( true );
            confirmation.SetActive( true );
        }

        #endregion
    }
}
