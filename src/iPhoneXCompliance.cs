using UnityEngine;

public static class iPhoneXCompliance
{
    /// <summary>
    /// True on a screen of the iPhone X's shape, 1125x2436: the long side about 2.16 times the short.
    /// </summary>
    public static bool iPhoneX
    {
        get
        {
            float ratio = (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);
            return Mathf.Abs(ratio - 2436f / 1125f) < 0.02f;
        }
    }
}
