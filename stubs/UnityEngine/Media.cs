// Stand-in for the Unity engine, written from what the game calls: rendering, audio and animation
// placeholders. Nothing is drawn or heard; they keep the values the game sets and reads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Find always returns a new shader carrying the name in this stub, unlike Unity, which
        /// returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly HashSet<string> keywords = new HashSet<string>();

        /// <summary>
        /// The shader argument is ignored in this stub, while Unity builds the material on that
        /// shader.
        /// </summary>
        public Material(Shader shader) { }
        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            keywords = new HashSet<string>(source.keywords);
            renderQueue = source.renderQueue;
        }

        public Color color { get => colors.TryGetValue("_Color", out Color c) ? c : Color.white; set => colors["_Color"] = value; }
        public int renderQueue { get; set; }

        public void SetInt(string name, int value) => floats[name] = value;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
    }

    /// <summary>
    /// Reading material gives the renderer a copy of its own the first time (a default one if it
    /// has none), as the engine does, so clones of one prefab never fade each other's material.
    /// </summary>
    public class Renderer : Component
    {
        Material shared;
        [NonSerialized] bool own;

        public Material material
        {
            get
            {
                if (shared is null) shared = new Material(Shader.Find("Standard"));
                else if (!own) shared = new Material(shared);
                own = true;
                return shared;
            }
            set { shared = value; own = true; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }
    public class ParticleSystem : Component { }

    public class Texture : Object { }
    public class RenderTexture : Texture { }
    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are dropped in this stub, while Unity makes a texture of that size.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Blit does nothing in this stub, while Unity draws the source into the destination
        /// through the material.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor { get; set; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>
    /// Plays for the clip's length in game time, or for good when it loops.
    /// </summary>
    public class AudioSource : Behaviour
    {
        [NonSerialized] double started = -1;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying => started >= 0 && clip && (loop || EngineHost.time < started + clip.length - 1e-5);

        public void Play() => started = EngineHost.time;
        public void Stop() => started = -1;
    }

    /// <summary>
    /// No controller runs: the Animator only keeps its parameters.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly HashSet<int> triggers = new HashSet<int>();

        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        public void SetTrigger(int id) => triggers.Add(id);
        public void ResetTrigger(int id) => triggers.Remove(id);
        public void SetBool(int id, bool value) => bools[id] = value;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetInteger(int id, int value) => ints[id] = value;
        public int GetInteger(int id) => ints.TryGetValue(id, out int v) ? v : 0;
    }

    public struct AnimatorStateInfo
    {
        public AnimatorStateInfo(float normalizedTime) { this.normalizedTime = normalizedTime; }

        public float normalizedTime { get; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
