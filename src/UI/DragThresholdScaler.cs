/*
 * Sets the EventSystem drag threshold in pixels to about 0.035 inch of screen, clamped to optional
 * bounds.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI
{
    [RequireComponent(typeof(EventSystem))]
    public class DragThresholdScaler : MonoBehaviour
    {
        public int minimum = 5;
        public int maximum = -1;
        
        private void Awake()
        {
            // At 326 dpi this gives round(11.41) = 11; at 100 dpi it gives 4, raised to the
            // minimum 5; a bound of zero or less turns that clamp off.
            int threshold = Mathf.RoundToInt(Screen.dpi * 0.035f);
            if (minimum > 0 && threshold < minimum) threshold = minimum; // min threshold
            if (maximum > 0 && threshold > maximum) threshold = maximum; // max threshold
            
            GetComponent<EventSystem>().pixelDragThreshold = threshold;
        }
    }
}
