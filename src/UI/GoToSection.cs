/*
 * Switches the hub to a configured section when a button or pointer listener fires, and scrolls to
 * a chosen block when that section is the shop. The section switch runs immediately, while the
 * scroll is scheduled on a DOTween sequence. That sequence is delayed 0.4 s when the hub is coming
 * from another section.
 */
using UnityEngine;
using UnityEngine.UI;
using LorvaTor.UI;
using LorvaTor.Injection;
using DG.Tweening;

namespace UI
{
    public class GoToSection : MonoBehaviour
    {
        [Header("Parameters")]
        public int hubSectionIndex;

        public ShopSection shopSection;

        /// <summary>
        /// None leaves the shop's scroll position unchanged.
        /// </summary>
        public enum ShopSection { None, Soft, Hard, Pack }

        [Header("Triggers")]
        
        public Button buttonTrigger;
        public PointerListener pointerTrigger;
        
        [Inject(false)]
        Hub hub;
        
        private void Start()
        {
            Injector.Inject(this);

            if (buttonTrigger != null) buttonTrigger.onClick.AddListener(OnAction);
            if (pointerTrigger != null) pointerTrigger.onClick.AddListener(OnAction);
        }

        void OnDestroy()
        {
            if (buttonTrigger != null) buttonTrigger.onClick.RemoveListener(OnAction);
            if (pointerTrigger != null) pointerTrigger.onClick.RemoveListener(OnAction);
        }

        void OnAction()
        {
            // Injects again if hub is still unset, and does nothing if it stays null.
            if (hub == null) Injector.Inject(this);
            if (hub == null) return;
            
            var section = hub.GetSectionByIndex(hubSectionIndex);

            // shop tween
            if (section is Shop)
            {
                float wait = 0;
                // The 0.4 s wait applies only when switching in from another section; if the shop
                // is already current, the scroll is scheduled at time 0.
                if (hub.currentSection != section)
                {
                    wait = 0.4f;
                }
                
                var sequence = DOTween.Sequence();
                sequence.InsertCallback(wait, () =>
                    {
                        var shop = section as Shop;
                        
                        switch (shopSection)
                        {
                            case ShopSection.None:
                                break;
                            case ShopSection.Pack:
                                shop.ScrollTo(shop.packs);
                                break;
                            case ShopSection.Soft:
                                shop.ScrollTo(shop.soft);
                                break;
                            case ShopSection.Hard:
                                shop.ScrollTo(shop.hard);
                                break;
                        }
                    });
            }
            
            // Runs right away; the scroll callback above fires later from the sequence.
            hub.SetCurrentSection(section);
        }
    }
}
