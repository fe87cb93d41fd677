/*
 * Keeps the hub locked while section scenes load. At start it collects the HubSectionContainer
 * children whose section has not loaded yet and subscribes to their callbacks, and it gives
 * HubSection children placed directly their child index. When the wait list is empty it unlocks
 * the hub and calls Hub.OnAllSectionsLoaded, then removes itself.
 */
using LorvaTor.UI;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    [RequireComponent(typeof(Hub))]
    public class HubLoader : MonoBehaviour
    {
        private Hub hub = null;
        private List<HubSectionContainer> pendingSections = new List<HubSectionContainer>();

        void Start()
        {
            hub = GetComponent<Hub>();

            Load();
        }

        void Load()
        {
            hub.Lock();

            HubSection hubSection;
            HubSectionContainer container;
            Transform child;
            int childCount = hub.container.childCount;
            // index always equals the child position i, which matches the sibling index
            // HubSectionContainer gives its loaded section.
            int index = 0;

            for (int i = 0; i < childCount; i++)
            {
                child = hub.container.GetChild(i);

                // Load scene section
                container = child.GetComponent<HubSectionContainer>();
                if (container != null)
                {
                    if (container.section == null)
                    {
                        pendingSections.Add(container);
                        container.onSectionLoaded += OnSectionLoaded;
                    }
                }
                else
                {
                    // Update index for static Section Objects
                    hubSection = child.GetComponent<HubSection>();
                    if (hubSection != null)
                        hubSection.index = index;
                }

                index++;
            }

            // Sections already loaded, or static ones only: nothing to wait for
            if (pendingSections.Count == 0)
                OnSectionLoaded(null, null);
        }

        /// <summary>
        /// When nothing is pending this is called with nulls: Contains(null) is false, the hub is
        /// unlocked, and the all-loaded event fires at once.
        /// </summary>
        void OnSectionLoaded(HubSectionContainer container, HubSection section)
        {
            if (pendingSections.Contains(container))
                pendingSections.Remove(container);

            hub.Lock(false);

            if (pendingSections.Count == 0)
                hub.OnAllSectionsLoaded();

            // The component removes itself after the first callback it handles.
            Destroy(this);
        }
    }
}
