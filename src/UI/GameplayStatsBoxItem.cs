/*
 * One stat row: UpdateInfo fills the title, tooltip key, icon and value text and remembers the
 * value. AddPreview compares a previewed value with it and shows only increases, in a separate
 * text faded in through its CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using App;

namespace UI
{
    public class GameplayStatsBoxItem : MonoBehaviour
    {
        public Localize title;
        public Image icon;
        public Text text;
        public Text previewText;
        public TooltipArea tooltip;
        Stat stat;
        float lastValue;

        private void Start()
        {
        }

        public void UpdateInfo(Stat stat, bool isPreview = false)
        {
            this.stat = stat;

            var statName = Localization.GetStat(stat);

            title.SetTerm(statName);
            if (tooltip != null)
            {
                // The tooltip description key is the stat term plus "_desc".
                tooltip.description = statName + "_desc";
            }

            icon.sprite = stat.type.icon;

            // Stored so AddPreview can compute the gain.
            lastValue = stat.value;

            var statValue = stat.type.Format(stat.type.GetDisplayValue(stat.value), 20);

            if (isPreview)
            {
                text.text = "<color=#8cf239> " + statValue + "</color>";
            }
            else
            {
                text.text = statValue;
            }

            // Preview text stays hidden until AddPreview finds a gain; previewText needs a
            // CanvasGroup.
            previewText.GetComponent<CanvasGroup>().alpha = 0;
        }

        public float AddPreview(float preview)
        {
            // For example, last 10 and preview 14 give diff 4, shown as "+" plus the display value
            // of 4; preview 8 returns 0 and leaves the text hidden.
            float diff = preview - lastValue;
            if (diff <= 0)
            {
                return 0;
            }

            previewText.GetComponent<CanvasGroup>().alpha = 1;
            previewText.text = "+" + stat.type.GetDisplayValue(diff);
            return diff;
        }
    }
}
