/*
 * Shows, hides or toggles a list of HelpArea tooltips from up to three optional buttons. It keeps
 * a single hidden flag and shows the hide button only while tooltips are shown. Show and Hide do
 * nothing when the flag already matches, but Toggle always flips it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LorvaTor.Injection;
using DG.Tweening;

namespace UI
{
    public class HelpAreaTrigger : MonoBehaviour
    {
        public Button hideButton;
        public Button showButton;
        public Button toggleButton;

        public List<HelpArea> helpAreas;

        /// <summary>
        /// Starts true, matching the hide button being switched off in Awake.
        /// </summary>
        bool hidden = true;
        
        private void Awake()
        {
            if (hideButton != null)
            {
                hideButton.onClick.AddListener(Hide);
                hideButton.gameObject.SetActive(false);
            }

            if (showButton != null)
            {
                showButton.onClick.AddListener(Show);
            }

            if (toggleButton != null)
            {
                toggleButton.onClick.AddListener(Toggle);
            }
        }

        private void OnDestroy()
        {
            if (hideButton != null) hideButton.onClick.RemoveListener(Hide);
            if (showButton != null) showButton.onClick.RemoveListener(Show);
            if (toggleButton != null) toggleButton.onClick.RemoveListener(Toggle);
        }

        public void Toggle()
        {
            hidden = !hidden;

            foreach (var helpArea in helpAreas)
            {
                // HelpArea.Toggle flips each area by its own tooltip state, not by this flag;
                // areas inactive in the hierarchy are skipped and keep whatever tooltip they have.
                if (helpArea.gameObject.activeInHierarchy) helpArea.Toggle();
            }

            if (hideButton != null)
            {
                hideButton.gameObject.SetActive(!hidden);
            }
        }
        
        public void Hide()
        {
            if (hidden) return;
            
            hidden = true;
            
            foreach (var helpArea in helpAreas)
            {
                // Inactive areas are skipped here too, so their tooltips are not hidden by this
                // call.
                if (helpArea.gameObject.activeInHierarchy) helpArea.Hide();
            }

            if (hideButton != null)
            {
                hideButton.gameObject.SetActive(!hidden);
            }
        }

        public void Show()
        {
            if (!hidden) return;
            
            hidden = false;
            
            foreach (var helpArea in helpAreas)
            {
                if (helpArea.gameObject.activeInHierarchy) helpArea.Show();
            }

            if (hideButton != null)
            {
                // The hide button is visible exactly when the flag says tooltips are shown.
                hideButton.gameObject.SetActive(!hidden);
            }
        }
    }
}
