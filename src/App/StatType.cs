using UnityEngine;

namespace App
{
    /// <summary>
    /// What a kind of stat shows: its id (localisation "Stats/stat_" + id), icon, scale and unit.
    /// </summary>
    public class StatType : ScriptableObject
    {
        public string id;
        public Sprite icon;
        [Tooltip("Shows the value on a bar in the stats box")]
        public bool hasProgressBar = true;
        [Tooltip("Values at the marks spread evenly along the bar")]
        public float[] distributionKeys = new float[0];
        [Tooltip("Shown value = value x displayFactor (ex: 100 for a chance shown in %)")]
        public float displayFactor = 1;
        [Tooltip("Unit written after the value (ex: s, %)")]
        public string suffix = "";

        public float GetDisplayValue(float value)
        {
            return value * displayFactor;
        }

        // size: rich text size of the unit
        public string Format(float displayValue, int size = 15)
        {
            string text = displayValue.ToString("0.##");
            if (string.IsNullOrEmpty(suffix))
            {
                return text;
            }
            return text + "<size=" + size + ">" + suffix + "</size>";
        }
    }
}
