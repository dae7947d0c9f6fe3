using UnityEngine;
using MoreMountains.NiceVibrations;

public class HapticController : MonoBehaviour
{
    public static HapticController inst;

    private void Awake()
    {
        inst = this;
    }

    public void AddScoreViberate()
    {
        MMVibrationManager.Haptic(HapticTypes.LightImpact);
    }

    public void DeathViberate()
    {
        MMVibrationManager.Haptic(HapticTypes.HeavyImpact);
    }
}
