// Stand-in for the audio toolkit's static entry: there is no sound device, so it keeps the names played and the global volume.
using System.Collections.Generic;

public static class AudioController
{
    public static readonly List<string> played = new List<string>();
    public static float globalVolume = 1f;

    static AudioController()
    {
        UnityEngine.Engine.OnReset += () => { played.Clear(); globalVolume = 1f; };
    }

    public static void Play(string audioID) => played.Add(audioID);
    public static void SetGlobalVolume(float volume) => globalVolume = volume;
}
