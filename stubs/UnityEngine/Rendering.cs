// Stand-in for the engine's rendering: nothing is drawn; cameras, renderers, materials and particle systems keep their state for a caller to read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5, aspect = 16 / 9f, nearClipPlane = 0.3f, farClipPlane = 1000;

        // The first enabled camera on an active scene object.
        public static Camera main
        {
            get
            {
                // No tag is checked here, unlike Unity, whose Camera.main is the first enabled
                // camera tagged MainCamera.
                foreach (Camera c in Engine.SceneComponents<Camera>())
                    if (c.enabled) return c;
                return null;
            }
        }
    }

    public class Material : Object
    {
        public Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
    }

    public class Renderer : Component
    {
        Material[] mats;
        // One material made when none is set.
        public Material[] materials => mats ??= new[] { new Material() };
        public Material material => materials[0];
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class ParticleSystem : Component
    {
        MinMaxCurve rate;
        MinMaxGradient color;
        public float startSize = 1;
        /// <summary>
        /// A settable field that only Play and Stop change here, whereas Unity's isPlaying can only
        /// be read.
        /// </summary>
        public bool isPlaying;

        public EmissionModule emission => new EmissionModule { ps = this };
        public MainModule main => new MainModule { ps = this };
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        // The modules write through to their system.
        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public MinMaxCurve rate { get => ps.rate; set => ps.rate = value; }
        }

        public struct MainModule
        {
            internal ParticleSystem ps;
            public MinMaxGradient startColor { get => ps.color; set => ps.color = value; }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public Color colorMin, colorMax;
            public MinMaxGradient(Color min, Color max) { colorMin = min; colorMax = max; }
        }
    }
}
