/*
 * A TooltipArea driven by hub help mode rather than clicks. In Start it subscribes to Hub.main's
 * help events. It shows itself when help opens on its configured section, or on any section if
 * none is set, and hides when help closes. Pointer clicks are overridden to do nothing.
 */
using UnityEngine;
using LorvaTor.Injection;

namespace UI
{
    public class HubTooltip : TooltipArea
    {
        [Tooltip("Leave null if you want this tooltip to appear in all hub sections")]
        public HubSection hubSection;

        void OnShowHelp(HubSection hubSection)
        {
            if (hubSection == this.hubSection || this.hubSection == null)
            {
                Show();
            }
        }

        void OnHideHelp(HubSection hubSection)
        {
            // Hides on every help close regardless of section, but only while currently visible.
            if (isVisible)
            {
                Hide();
            }
        }

        protected override void Start()
        {
            base.Start();

            Injector.Inject(this);

            // Without a main hub, it logs a warning and never subscribes, so help mode cannot show
            // it.
            if (Hub.main == null)
            {
                Debug.LogWarning("No hub available");
                return;
            }

            Hub.main.help.onShowHelp.AddListener(OnShowHelp);
            Hub.main.help.onHideHelp.AddListener(OnHideHelp);
        }

        public override void OnPointerClick (UnityEngine.EventSystems.PointerEventData eventData)
        {
        }
    }
}
