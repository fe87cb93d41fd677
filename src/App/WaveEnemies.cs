/*
 * Lists one icon per enemy type of a wave by cloning a hidden template under this object; each
 * Init replaces the previous icons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace App
{
    public class WaveEnemies : MonoBehaviour
    {
        public RectTransform template;
        List<Image> icons = new List<Image>();

        private void Start()
        {
            // The template only serves as a clone source, so it stays inactive and each clone is
            // activated.
            template.gameObject.SetActive(false);
        }

        public void Init(WaveInput input)
        {
            Clear();

            foreach (EnemyType e in input.enemyTypes)
            {
                RectTransform rt = Instantiate(template.gameObject).GetComponent<RectTransform>();
                // Passing false keeps the clone's local layout values under the new parent.
                rt.transform.SetParent(transform, false);
                rt.gameObject.SetActive(true);

                Image icon = rt.GetComponentInChildren<Image>();
                icon.sprite = e.icon;
                icons.Add(icon);
            }
        }

        public void Clear()
        {
            foreach (Image icon in icons)
            {
                // Removes each clone by destroying the image's parent, which matches Init's clones
                // when the template keeps its Image on a child.
                Destroy(icon.transform.parent.gameObject);
            }
            icons.Clear();
        }
    }
}
