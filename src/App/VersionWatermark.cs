/*
 * Shows "Beta v" followed by the app version, such as "Beta v1.2.0", at startup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App
{
    public class VersionWatermark : MonoBehaviour
    {
        public Text text;

        private void Start()
        {
            text.text = "Beta" + " v" + Application.version;
        }
    }
}
