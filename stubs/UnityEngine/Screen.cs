// Stand-in for the engine's screen: a size the host sets, by default a phone in portrait (1080x1920).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;

        static Screen()
        {
            Engine.OnReset += () => { width = 1080; height = 1920; };
        }
    }
}
