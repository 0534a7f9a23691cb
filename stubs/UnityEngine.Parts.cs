// Plain stand-in for the Unity engine (namespace UnityEngine): visual and audio parts. No renderer and no sound
// device: each part keeps its state so that the scripts and the tests can read it back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Texture2D : Texture { public Texture2D(int width, int height) { } }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        public Texture mainTexture;
        public Vector2 mainTextureScale { get { return scales.TryGetValue("_MainTex", out Vector2 v) ? v : new Vector2(1, 1); } set { scales["_MainTex"] = value; } }
        public void SetTextureScale(string name, Vector2 scale) => scales[name] = scale;
        /// <summary>
        /// The offset is ignored in this stub, while Unity stores it for the named texture.
        /// </summary>
        public void SetTextureOffset(string name, Vector2 offset) { }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Bounds bounds;
        /// <summary>
        /// Always 1 in this stub, while Unity reports the mesh's real submesh count.
        /// </summary>
        public int subMeshCount => 1;
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 lo = vertices[0], hi = vertices[0];
            foreach (Vector3 v in vertices)
            {
                lo = new Vector3(Math.Min(lo.x, v.x), Math.Min(lo.y, v.y), Math.Min(lo.z, v.z));
                hi = new Vector3(Math.Max(hi.x, v.x), Math.Max(hi.y, v.y), Math.Max(hi.z, v.z));
            }
            bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = { new Material() };
        public Material sharedMaterial { get { return sharedMaterials[0]; } set { sharedMaterials = new[] { value }; } }
        /// <summary>
        /// This gives the shared material itself, while Unity's getter makes a copy for this
        /// renderer.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }

        // The mesh bounds in world space.
        public Bounds bounds
        {
            // The size is scaled but not rotated here, while Unity's world bounds grow to enclose
            // the rotated box.
            get
            {
                Mesh m = GetComponent<MeshFilter>()?.sharedMesh;
                Bounds b = m == null ? new Bounds() : m.bounds;
                return new Bounds(transform.localToWorldMatrix.MultiplyPoint(b.center), Vector3.Scale(b.size, transform.lossyScale));
            }
        }
    }
    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
        public float characterSize = 1;
    }

    public static class Shader
    {
        static readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        static readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public static void SetGlobalVector(string name, Vector4 v) => vectors[name] = v;
        public static void SetGlobalFloat(string name, float f) => floats[name] = f;
        public static Vector4 GetGlobalVector(string name) => vectors.TryGetValue(name, out Vector4 v) ? v : new Vector4();
        public static float GetGlobalFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0;
    }

    public class AnimationState { public float speed = 1; }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;
        public AnimationState this[string clip]
        {
            get
            {
                if (!states.TryGetValue(clip, out AnimationState s)) states[clip] = s = new AnimationState();
                return s;
            }
        }
        /// <summary>
        /// Play always returns true and PlayQueued does nothing in this stub, while Unity returns
        /// false when it cannot play the clip and queues clips.
        /// </summary>
        public bool Play(string clip) { playing = clip; return true; }
        public void PlayQueued(string clip) { }
        public bool IsPlaying(string clip) => playing == clip;
    }

    public class ParticleSystem : Component
    {
        public float playbackSpeed = 1;
        public bool isPlaying;
        public void Play(bool withChildren) => isPlaying = true;
    }

    public class LensFlare : Behaviour { public float brightness; }

    public class AudioClip : Object
    {
        float[] data;
        int frequency;
        public float length => data.Length / (float)frequency;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, data = new float[lengthSamples], frequency = frequency };
        public bool SetData(float[] samples, int offsetSamples)
        {
            Array.Copy(samples, 0, data, offsetSamples, Math.Min(samples.Length, data.Length - offsetSamples));
            return true;
        }
        internal float Sample(float time, int i)
        {
            int k = (int)(time * frequency) + i;
            return k < data.Length ? data[k] : 0;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool playOnAwake = true;
        bool playing;
        float startedAt;
        float elapsed => Engine.realTime - startedAt;
        public bool isPlaying => playing && clip != null && elapsed < clip.length;
        public void Play() { playing = true; startedAt = Engine.realTime; }
        public void Pause() => playing = false;

        public float[] GetSpectrumData(int numSamples, int channel, FFTWindow window)
        {
            var spectrum = new float[numSamples];
            GetSpectrumData(spectrum, channel, window);
            return spectrum;
        }

        // The magnitude spectrum of the clip's samples at the play position, through a Blackman-Harris window.
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            int n = samples.Length, size = 2 * n;
            var x = new float[size];
            for (int i = 0; i < size; i++)
            {
                double a = 2 * Math.PI * i / (size - 1);
                double w = 0.35875 - 0.48829 * Math.Cos(a) + 0.14128 * Math.Cos(2 * a) - 0.01168 * Math.Cos(3 * a);
                x[i] = isPlaying ? (float)(clip.Sample(elapsed, i) * w) : 0;
            }
            for (int k = 0; k < n; k++)
            {
                double re = 0, im = 0;
                for (int i = 0; i < size; i++)
                {
                    double a = 2 * Math.PI * k * i / size;
                    re += x[i] * Math.Cos(a);
                    im -= x[i] * Math.Sin(a);
                }
                samples[k] = (float)(Math.Sqrt(re * re + im * im) / n);
            }
        }
    }

    // What a frame draws is kept in drawn.
    public static class Gizmos
    {
        public static Color color;
        public static readonly List<(string shape, Vector3 a, Vector3 b, Color color)> drawn = new List<(string, Vector3, Vector3, Color)>();
        public static void DrawWireCube(Vector3 center, Vector3 size) => drawn.Add(("WireCube", center, size, color));
        public static void DrawLine(Vector3 from, Vector3 to) => drawn.Add(("Line", from, to, color));
    }

    // What a frame lays out is kept in laidOut; a Button reports a click that a test put in clicks for its text.
    public static class GUILayout
    {
        public static readonly List<string> laidOut = new List<string>();
        public static readonly List<string> clicks = new List<string>();
        public static void Label(string text) => laidOut.Add("Label " + text);
        public static bool Button(string text)
        {
            laidOut.Add("Button " + text);
            return clicks.Remove(text);
        }
        public static void BeginHorizontal() => laidOut.Add("BeginHorizontal");
        public static void EndHorizontal() => laidOut.Add("EndHorizontal");
    }
}
