/*
 * Sets the CanvasScaler reference resolution in Awake by device class: desktop, non-desktop with a
 * diagonal over 6 inches, or the rest. Each class reads a public static field, so code that
 * reassigns one before Awake changes the result.
 */
using UnityEngine;
using UnityEngine.UI;
using LorvaTor;

namespace UI
{
    [RequireComponent(typeof(CanvasScaler))]
    public class DeviceScaleAdjuster : MonoBehaviour
    {
        private void Awake()
        {
            var referenceRes = DesktopReferenceResolution;
            // With the defaults shown, every branch yields 1024x768.
            if (SystemInfo.deviceType == DeviceType.Desktop)
            {
                referenceRes = DesktopReferenceResolution;
            }
            else if (App.DeviceInfo.DiagonalInches() > 6)
            {
                referenceRes = TabletReferenceResolution;
            }
            else
            {
                referenceRes = PhoneReferenceResolution;
            }

            GetComponent<CanvasScaler>().referenceResolution = referenceRes;
        }
        
        public static Vector2 DesktopReferenceResolution = new Vector2(1024, 768);
        public static Vector2 TabletReferenceResolution = new Vector2(1024, 768);
        public static Vector2 PhoneReferenceResolution = new Vector2(1024, 768);
    }
}
