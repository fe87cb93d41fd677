/*
 * Tracks the highlighted hub menu button and relays every selection through onButtonSelected. The
 * buttons are the children of container and are numbered by child position in Awake; their clicks
 * come back through Select. Hub listens to onButtonSelected to switch sections and calls
 * Select(int) to move the highlight.
 */
using DG.Tweening;
using LorvaTor;
using UnityEngine;
using UnityEngine.Events;

namespace UI
{
    public class HubMenu : MonoBehaviour
    {
        public Hub hub;
        public Transform container;
        public VfxRenderer selectVfx;
        [ReadOnly] public HubMenuButton currentButton;
        [HeaderAttribute("Events")]
        public HubMenuButton.SelectEvent onButtonSelected = new HubMenuButton.SelectEvent();

        void Awake()
        {
            HubMenuButton button;
            int len = container.childCount;

            for (int i = 0; i < len; i++)
            {
                button = container.GetChild(i).GetComponent<HubMenuButton>();

                if (button != null)
                {
                    // Buttons are indexed by child position, so the menu order must match the page
                    // order under Hub.container.
                    button.index = i;
                    button.onSelect.AddListener(OnButtonClick);
                }
            }
        }

        void OnButtonClick(HubMenuButton button)
        {
            Select(button);
        }


        public void SetNotification(int sectionIndex, int count)
        {
            HubMenuButton button = GetByIndex(sectionIndex);

            if (button != null)
                button.SetNotification(count);
        }

        public void Select(int index)
        {
            HubMenuButton button = GetByIndex(index);
            Select(button);
        }

        public void Select(HubMenuButton button)
        {
            if (button == null)
                return;

            // Selecting the already active button still fires the event, without the activation
            // effects; HubSection uses that repeat as a double tap.
            if (currentButton == button)
            {
                onButtonSelected.Invoke(button);
                return;
            }

            if (currentButton != null)
                currentButton.Deactivate();

            currentButton = button;

            if (selectVfx != null)
                selectVfx.ShowAt(new Vector3(currentButton.transform.position.x, currentButton.transform.position.y, 0));

            currentButton.Activate();

            onButtonSelected.Invoke(button);
        }

        /// <summary>
        /// A child without a HubMenuButton gives null; an index outside the children throws.
        /// </summary>
        public HubMenuButton GetByIndex(int index)
        {
            return container.GetChild(index).GetComponent<HubMenuButton>();
        }

        /// <summary>
        /// Returns -1 when the transform is not a direct child of container.
        /// </summary>
        public int getChildIndex(Transform child)
        {
            int len = container.childCount;
            for (int index = 0; index < len; index++)
            {
                if (container.GetChild(index) == child)
                    return index;
            }

            return -1;
        }
    }
}
