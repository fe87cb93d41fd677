/*
 * Computes the screen diagonal in inches from pixel size and reported DPI, and caches it in a
 * static field for later calls.
 */
using UnityEngine;

namespace App
{
    public class DeviceInfo : MonoBehaviour
    {
        /// <summary>
        /// -1 marks the value as not yet computed.
        /// </summary>
        static float diagonalInches = -1;

        public static float DiagonalInches()
        {
            // Any positive value was computed before and is reused; otherwise it is computed
            // again.
            if(diagonalInches > 0)
            {
                return diagonalInches;
            }

            float screenWidth = Screen.width / Screen.dpi;
            float screenHeight = Screen.height / Screen.dpi;
            // Pythagoras on width and height in inches, e.g. 1080x1920 pixels at 440 dpi gives
            // about 2.45 and 4.36 inches and a diagonal of about 5.0.
            diagonalInches = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
            Debug.Log("Getting device inches: " + diagonalInches);
            return diagonalInches;
        }

        private void Start()
        {

        }

        private void Update()
        {

        }
    }
}
