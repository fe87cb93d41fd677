/*
 * Tracks whether hub help mode is on and broadcasts each change with the hub's current section, so
 * listeners such as HubTooltip can react per section. The Hub is fetched in Start, so Show or Hide
 * called before Start would read a null hub.
 */
using UnityEngine;
using LorvaTor;

namespace UI
{
    [RequireComponent(typeof(Hub))]
    public class HubHelp : MonoBehaviour
    {
        [ReadOnly]
        public bool help;
        
        public Hub.HubEvent onShowHelp = new Hub.HubEvent();
        public Hub.HubEvent onHideHelp = new Hub.HubEvent();
        
        Hub hub;

        private void Start()
        {
            hub = GetComponent<Hub>();
        }

        public void Toggle()
        {
            if (help) Hide();
            else Show();
        }

        public void Show()
        {
            help = true;
            onShowHelp.Invoke (hub.currentSection);
        }

        public void Hide()
        {
            help = false;
            onHideHelp.Invoke (hub.currentSection);
        }
    }
}
