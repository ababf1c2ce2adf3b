// Stand-in for UnityEngine (Unity engine): plain rendering state. Renderers, materials, textures,
// cameras that fill their target texture with the colour they look at, lights and particles.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name, even one no shader has, gives a new shader carrying that name, whereas Unity's
        /// Shader.Find returns null when no such shader exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        [NonSerialized] Color pixels = Color.black;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Reads the colour of the active render texture.
        public void ReadPixels(Rect source, int destX, int destY) { pixels = RenderTexture.active == null ? Color.black : RenderTexture.active.seen; }
        /// <summary>
        /// The coordinates are ignored and every pixel reads as the one colour last taken by
        /// ReadPixels, unlike Unity, which returns the pixel at (x, y).
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        internal Color seen = Color.black;

        /// <summary>
        /// The depth argument is dropped, while Unity uses it for the depth buffer's bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material(Shader shader) { name = shader.name; }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            scales = new Dictionary<string, Vector2>(source.scales);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureScale(string name) { return scales.TryGetValue(name, out Vector2 v) ? v : Vector2.one; }
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
    }

    // Bounds of a renderer are those of Unity's unit cube under its transform.
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] bool ownsMaterial;

        public Material material
        {
            get
            {
                if (!ownsMaterial && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    ownsMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownsMaterial = false;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public float farClipPlane = 1000f;
        public int cullingMask = -1;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
        public float spotAngle = 30f;
    }

    public enum ParticleSystemSimulationSpace { Local, World, Custom }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
        }

        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float value) { return new MinMaxCurve { constant = value }; }
        }

        public struct MainModule
        {
            internal ParticleSystem system;
            public int maxParticles { get { return system.maxParticles; } set { system.maxParticles = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return system.simulationSpace; } set { system.simulationSpace = value; } }
            public Transform customSimulationSpace { get { return system.customSimulationSpace; } set { system.customSimulationSpace = value; } }
            public bool prewarm { get { return system.prewarm; } set { system.prewarm = value; } }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public MinMaxCurve rateOverTime { get { return system.rateOverTime; } set { system.rateOverTime = value; } }
        }

        int maxParticles = 1000;
        ParticleSystemSimulationSpace simulationSpace;
        Transform customSimulationSpace;
        bool prewarm;
        MinMaxCurve rateOverTime = 10f;
        [NonSerialized] Particle[] particles = new Particle[0];
        [NonSerialized] bool playing;

        public MainModule main { get { return new MainModule { system = this }; } }
        public EmissionModule emission { get { return new EmissionModule { system = this }; } }
        public bool isPlaying { get { return playing; } }
        /// <summary>
        /// Play and Stop only flip isPlaying; nothing is emitted or simulated, so the particles are
        /// only those passed to SetParticles, unlike Unity.
        /// </summary>
        public void Play() { playing = true; }
        public void Stop() { playing = false; }

        public int GetParticles(Particle[] target)
        {
            int count = Math.Min(target.Length, particles.Length);
            Array.Copy(particles, target, count);
            return count;
        }

        public void SetParticles(Particle[] source) { particles = (Particle[])source.Clone(); }
    }

    // End of frame: cameras that draw into a texture look along their forward axis, and UI
    // graphics with dirty vertices are rebuilt.
    internal static class RenderPass
    {
        internal static void Run(IEnumerable<Component> live)
        {
            List<Component> all = live.ToList();
            List<Renderer> renderers = all.OfType<Renderer>().Where(r => r.enabled && r.sharedMaterial != null).ToList();
            foreach (Camera cam in all.OfType<Camera>().Where(c => c.enabled && c.targetTexture != null))
            {
                Vector3 origin = cam.transform.position, dir = cam.transform.forward;
                float nearest = cam.farClipPlane;
                Color seen = Color.black;
                foreach (Renderer r in renderers.Where(r => (cam.cullingMask & (1 << r.gameObject.layer)) != 0))
                {
                    // Each renderer is hit-tested as a unit cube whatever its mesh, and the camera
                    // takes the bare material colour of the nearest hit, with no light, texture or
                    // shading, unlike Unity's rendering.
                    Box box = Box.Around(r.transform, Vector3.zero, Vector3.one);
                    if (box.Contains(origin) || !box.Ray(origin, dir, out float distance, out Vector3 normal) || distance > nearest) continue;
                    nearest = distance;
                    seen = r.sharedMaterial.color;
                }
                cam.targetTexture.seen = seen;
            }
            foreach (Graphic g in all.OfType<Graphic>().Where(g => g.dirty && g.enabled))
            {
                g.Rebuild();
            }
        }
    }
}
