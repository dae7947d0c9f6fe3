// Stand-in for the Facebook SDK: Init succeeds at once and calls back; app activations are counted.
namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        // Host side: how many times ActivateApp was called.
        public static int activations;

        static FB()
        {
            UnityEngine.Engine.OnReset += () => { IsInitialized = false; activations = 0; };
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => activations++;
    }
}
