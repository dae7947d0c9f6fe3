// Stand-in for the NiceVibrations haptics library: there is no vibration device, so it keeps what it was asked to play.
using System.Collections.Generic;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { LightImpact, HeavyImpact }

    public static class MMVibrationManager
    {
        public static bool iOSHapticsInitialized;
        public static List<HapticTypes> played = new List<HapticTypes>();

        static MMVibrationManager()
        {
            UnityEngine.Engine.OnReset += () => { iOSHapticsInitialized = false; played.Clear(); };
        }

        public static void iOSInitializeHaptics() { iOSHapticsInitialized = true; }

        public static void Haptic(HapticTypes type) { played.Add(type); }
    }
}
