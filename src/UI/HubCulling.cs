/*
 * Cuts the work done for off-screen hub pages. It moves each section that is more than cullPadding
 * pages from a centre page under offCanvas, and moves it back to its recorded original parent once
 * it comes within range. Culling follows the snapper's scroll start, page change and stop events,
 * and also runs once after all sections have loaded.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UI
{
    [RequireComponent(typeof(Hub))]
    public class HubCulling : MonoBehaviour
    {
        [Tooltip("Container with disabled Canvas: to hide sections for culling")]
        public Transform offCanvas;

        private Hub hub;
        /// <summary>
        /// With padding 1 and centre 3, pages 2 to 4 stay in place and the rest are culled; a
        /// negative value turns culling off.
        /// </summary>
        private int cullPadding = 1;
        private int cullCenter = -1;
        private Dictionary<HubSection, Transform> containerMap = new Dictionary<HubSection, Transform>();

        void Start()
        {
            hub = GetComponent<Hub>();

            hub.scrollSnap.onScrollStart.AddListener(OnScrollStart);
            hub.scrollSnap.OnChange.AddListener(OnPageChange);
            hub.scrollSnap.OnStop.AddListener(OnPageChangeStop);

            hub.WhenAllSectionLoaded(OnPageChangeStop);
        }

        void OnScrollStart()
        {
            CullSections(hub.currentSection.index);
        }

        void OnPageChange(int index)
        {
            // During a scroll, culling is redone only once the new page is more than cullPadding
            // from the last centre. For example, from centre 2 a move to page 3 is ignored and a
            // move to page 4 re-culls.
            if (Mathf.Abs(cullCenter - index) <= cullPadding)
                return;

            CullSections(index);
        }

        void OnPageChangeStop()
        {
            if (!enabled)
                return;

            if (hub.currentSection == null)
                return;

            CullSections(hub.currentSection.index);
        }

        void CullSections(int currentIndex = -1)
        {
            if (!enabled || cullPadding < 0)
                return;

            cullCenter = currentIndex;

            HubSection section;
            int diff;

            for (int i = 0; i < hub.container.childCount; i++)
            {
                section = hub.GetSectionByIndex(i);

                if (section == null)
                    continue;

                diff = Mathf.Abs(currentIndex - i);
                Cull(section, diff > cullPadding);
            }
        }

        void Cull(HubSection section, bool cull)
        {
            if (section.doNotCull)
                return;

            // The first parent seen is recorded as the section's home. This happens before any
            // move, so it is the section's place in the hub.
            if (!containerMap.ContainsKey(section))
                containerMap[section] = section.transform.parent;

            Transform parent = (cull == true) ? offCanvas : containerMap[section];

            if (section.transform.parent != parent)
                section.transform.SetParent(parent, false);
        }
    }
}
