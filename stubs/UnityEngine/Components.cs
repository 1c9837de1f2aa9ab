// Stand-in for the game engine's built-in components (UnityEngine, UnityEngine.UI, UnityEngine.Audio,
// UnityEngine.Events): colliders, camera, animation, audio, sprites, the UI and immediate-mode GUI.
// They hold state for the scripts and the host to read; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool on = true;
        public bool enabled { get { return on; } set { if (on && !value) Engine.ColliderDisabled(this); on = value; } }
        /// <summary>
        /// A plain Collider here has a zero-size box at its transform's position, while Unity's
        /// bounds enclose the collider's actual shape.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 abs = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
                // The box is scaled by the absolute lossy scale, and only the centre offset is
                // rotated; the extents never are. Unity's world bounds instead grow to enclose a
                // rotated box.
                return new Bounds(transform.position + transform.rotation * Vector3.Scale(s, center), Vector3.Scale(abs, size));
            }
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Unlike Unity's OverlapBox, this version takes no orientation or layer mask. It returns
        /// every enabled collider whose axis-aligned bounds intersect the box.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
        {
            var box = new Bounds(center, halfExtents * 2);
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && c.bounds.Intersects(box)).ToArray();
        }
    }

    public class Camera : Behaviour
    {
        public float aspect = 9f / 16f;
        public float orthographicSize = 5f;
        public Color backgroundColor;
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1, time, length;
    }

    /// <summary>Plays named clips over time; the scene adds the clips with their lengths.</summary>
    public class Animation : Behaviour
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        AnimationState playing;
        public bool isPlaying { get { return playing != null; } }
        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
        public void AddClip(string clipName, float length) { states.Add(new AnimationState { name = clipName, length = length }); }

        public bool Play() { return states.Count > 0 && Play(states[0].name); }

        public bool Play(string clipName)
        {
            playing = this[clipName];
            if (playing == null) return false;
            if (playing.speed >= 0 && playing.time >= playing.length) playing.time = 0;
            if (playing.speed < 0 && playing.time <= 0) playing.time = playing.length;
            return true;
        }

        public void Stop() { if (playing != null) playing.time = 0; playing = null; }

        internal void Advance()
        {
            if (playing == null) return;
            playing.time += playing.speed * Time.deltaTime;
            if (playing.time >= playing.length || playing.time <= 0)
            {
                playing.time = Math.Max(0, Math.Min(playing.length, playing.time));
                playing = null;
            }
        }

        public string Playing { get { return playing?.name; } }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        float until = -1;
        public bool isPlaying { get { return Time.time < until; } }
        /// <summary>
        /// Without a clip this counts as half a second of play, where Unity plays nothing. Pitch
        /// never shortens or lengthens the time here, whereas Unity plays faster at a higher pitch.
        /// </summary>
        public void Play() { until = Time.time + (clip != null ? clip.length : 0.5f); }
        public void PlayOneShot(AudioClip c) { }
        public void Stop() { until = -1; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = new Vector2(1, 1);
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>Keeps what the running OnGUI drew last, for the host to show.</summary>
        public static void Label(Rect position, string text, GUIStyle style)
        {
            if (Engine.current != null) Engine.GuiLabels[Engine.current] = text;
        }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) { listeners.Add(call); }
        public void Invoke()
        {
            foreach (Action a in listeners.ToList())
            {
                try { a(); }
                catch (Exception e) { Engine.Error(e); }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Holds the exposed parameters the scene gives it.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> exposed = new Dictionary<string, float>();
        public AudioMixer(params string[] parameters) { name = "AudioMixer"; foreach (string p in parameters) exposed[p] = 0; }
        public bool SetFloat(string name, float value) { if (!exposed.ContainsKey(name)) return false; exposed[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return exposed.TryGetValue(name, out value); }
    }
}
