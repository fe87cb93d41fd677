/*
 * Spawns a Tooltip from a prefab on demand and parents it to container, or to this object's
 * parent. It optionally places the tooltip at this object's position and fills its text. Each area
 * tracks at most one tooltip: Show hides any current one first, and Hide clears the reference
 * whether or not one existed.
 */
using DG.Tweening;
using UnityEngine;
using LorvaTor.Injection;

namespace UI
{
    public class HelpArea : MonoBehaviour
    {
        [Header("Display")]
        [Tooltip("Leave null and the tooltip will spawn in the same Transform as this object")]
        public RectTransform container;
        
        [Header("Text")]
        public string title;
        public string description;
        
        [Header("GameObject")]
        public Tooltip prefab;
        public Tooltip.Direction direction;

        private Tooltip tooltip;

        [Tooltip("Will set the position of the tooltip?")]
        public bool setPosition = true;
        public Vector2 anchorOffset = Vector2.zero;

        public void Toggle()
        {
            if (tooltip != null) Hide();
            else Show();
        }

        public void Show()
        {
            if (tooltip != null) Hide();
            
            tooltip = Instantiate(prefab.gameObject).GetComponent<Tooltip>();
            // worldPositionStays false keeps the prefab's local layout under the new parent.
            tooltip.transform.SetParent(container != null ? container : transform.parent, false);
            if (setPosition) tooltip.SetPosition(transform.position, anchorOffset);
            tooltip.SetDescription(description);
            tooltip.SetTitle(title);
            tooltip.Show(direction, 0.8f);
        }

        public void Hide(bool fastHide = false)
        {
            if (tooltip != null)
            {
                if (fastHide) tooltip.FastHide();
                else tooltip.Hide();
            }
            // Clearing the reference makes Toggle treat the area as hidden at once, while Hide or
            // FastHide deals with the old instance.
            tooltip = null;
        }
    }
}
