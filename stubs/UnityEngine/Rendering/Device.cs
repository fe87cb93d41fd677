// Stand-in for Unity's UnityEngine.Handheld and SystemInfo (the engine and the phone are not on this machine):
// vibration is printed; the device answers as this machine, a handheld.
using System;

namespace UnityEngine
{
    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("Handheld: vibrate");
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in phone";
        public static string deviceName => Environment.MachineName;
        public static DeviceType deviceType => DeviceType.Handheld;
    }
}
