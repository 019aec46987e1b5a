/*
 * Stand-in for the Unity engine: the components and assets that hold plain state (animators, audio,
 * lights, sprites, materials, canvas groups, text assets, curves) and Resources, which reads the
 * output's Resources/ folder or the assets the caller registered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized] private Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && value;
        /// <summary>
        /// A trigger is set to true and stays so here, since no state machine consumes it. In Unity
        /// a trigger is reset once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        [NonSerialized] internal List<AudioClip> played = new List<AudioClip>();
        [NonSerialized] private float playStart = float.NegativeInfinity;

        public bool isPlaying => clip != null && Time.time < playStart + clip.length;

        public void Play()
        {
            playStart = Time.time;
            played.Add(clip);
        }

        public void PlayOneShot(AudioClip oneShot) => played.Add(oneShot);
    }

    public class Light : Behaviour { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public bool flipX;
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float groupAlpha = 1;
        public float alpha { get => groupAlpha; set => groupAlpha = Math.Clamp(value, 0, 1); }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) => this.text = text;
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        // Straight lines between the keys; before the first and after the last, their values.
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            // Unity instead blends between keys along their tangents, so it gives other values
            // between the keys.
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    var a = keys[i - 1];
                    return a.value + (keys[i].value - a.value) * (time - a.time) / (keys[i].time - a.time);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) => Load<Object>(path);

        // A .prefab file is a blank GameObject, a sound file a blank AudioClip, any other file a TextAsset.
        public static T Load<T>(string path) where T : Object
        {
            if (!assets.TryGetValue(path, out var asset))
            {
                var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
                var file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                if (file == null) return null;
                var name = Path.GetFileNameWithoutExtension(file);
                switch (Path.GetExtension(file))
                {
                    // A .prefab gives an empty GameObject named after the file, unlike Unity,
                    // which loads the prefab's saved children and components.
                    case ".prefab": asset = new GameObject(name); break;
                    case ".wav": case ".ogg": case ".mp3": asset = new AudioClip { name = name }; break;
                    default: asset = new TextAsset(File.ReadAllText(file)) { name = name }; break;
                }
                Engine.RegisterAsset(path, asset);
            }
            return asset as T;
        }
    }
}
