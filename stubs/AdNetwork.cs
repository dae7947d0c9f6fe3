// Stand-in for the ad network's SDK: no real ads; it has an ad only after a test's own Load(kind, result), which also says how that ad ends.
using System;
using System.Collections.Generic;

public enum AdKind { Incentivized, Interstitial }

public enum AdResult { Watched, Skipped, FailedToLoad, Closed }

public static class AdNetwork
{
    static readonly Dictionary<AdKind, AdResult> loaded = new Dictionary<AdKind, AdResult>();

    public static bool Initialized { get; private set; }
    public static bool BannerHidden { get; private set; }

    static AdNetwork()
    {
        UnityEngine.Engine.OnReset += Reset;
    }

    public static void Start() { Initialized = true; }

    // Host side: one ad of this kind, ending with result when shown.
    public static void Load(AdKind kind, AdResult result) { loaded[kind] = result; }

    public static bool IsAvailable(AdKind kind) { return Initialized && loaded.ContainsKey(kind); }

    // Uses up the ad and reports how it ended, at once; with none, it fails to load.
    public static void Show(AdKind kind, Action<AdResult> done)
    {
        if (!IsAvailable(kind))
        {
            done(AdResult.FailedToLoad);
            return;
        }
        AdResult result = loaded[kind];
        loaded.Remove(kind);
        done(result);
    }

    public static void HideBanner() { BannerHidden = true; }

    public static void Reset()
    {
        loaded.Clear();
        Initialized = BannerHidden = false;
    }
}
