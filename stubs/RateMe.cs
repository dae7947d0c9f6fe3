// Stand-in for the store's rating prompt plugin: nothing is shown; it counts how often it was asked.
namespace VelteNor
{
    public static class RateMe
    {
        // Host side: how many times the prompt was asked for.
        public static int shown;

        static RateMe()
        {
            UnityEngine.Engine.OnReset += () => shown = 0;
        }

        public static void ShowRateMe() => shown++;
    }
}
