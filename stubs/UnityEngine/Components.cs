// Stand-in for the Unity engine: 2D physics, sprites, animation, sound and UI components. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component { }

    /// <summary>A 1 x 1 box at its transform.</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>Ignores triggers and any collider the ray starts inside.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            var hit = new RaycastHit2D { distance = distance };
            foreach (var c in Engine.Colliders().Where(c => !c.isTrigger))
            {
                var at = c.transform.position;
                float near = 0, far = hit.distance;
                if (Math.Abs(origin.x - at.x) < 0.5f && Math.Abs(origin.y - at.y) < 0.5f)
                    continue;
                if (Slab(origin.x, direction.x, at.x, ref near, ref far) && Slab(origin.y, direction.y, at.y, ref near, ref far))
                    hit = new RaycastHit2D { collider = c, distance = near };
            }
            return hit;
        }

        static bool Slab(float origin, float direction, float center, ref float near, ref float far)
        {
            if (direction == 0)
                return Math.Abs(origin - center) < 0.5f;
            float a = (center - 0.5f - origin) / direction, b = (center + 0.5f - origin) / direction;
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
            return near <= far;
        }
    }

    /// <summary>A named placeholder: there is no art.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public bool flipX;
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Does nothing, while Unity sets the animator parameter of that name.
        /// </summary>
        public void SetBool(string name, bool value) { }
    }

    public class AnimationClip : Object { }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        public void AddClip(AnimationClip clip, string newName) => clips[newName] = clip;
        public AnimationClip GetClip(string name) => clips.GetValueOrDefault(name);
        /// <summary>
        /// Does nothing, while Unity plays the default clip.
        /// </summary>
        public void Play() { }
    }

    /// <summary>Silent: only its name and length.</summary>
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Makes no sound; a clip that does not loop stops playing once its length of game time has passed.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake = true;
        float? since;

        public bool isPlaying => since != null && clip != null && live && (loop || Engine.now - since < clip.length);
        public void Play() => since = Engine.now;
        public void Stop() => since = null;

        internal override void Begin()
        {
            if (playOnAwake)
                Play();
        }
    }

    namespace UI
    {
        public class Text : Behaviour
        {
            public string text = "";
        }

        public class Image : Behaviour
        {
            public Sprite sprite;
        }

        public class Slider : Behaviour
        {
            /// <summary>
            /// A plain field: setting it neither clamps to a range nor raises onValueChanged, as
            /// Unity's Slider does.
            /// </summary>
            public float value;
        }

        public class Dropdown : Behaviour
        {
            public class OptionData
            {
                public string text;
            }

            /// <summary>
            /// A plain field: unlike Unity's Dropdown, setting it neither clamps to the options nor
            /// raises onValueChanged.
            /// </summary>
            public int value;
            public List<OptionData> options = new List<OptionData>();
            GameObject list;

            public void AddOptions(List<string> options) => this.options.AddRange(options.Select(text => new OptionData { text = text }));

            /// <summary>Opens the list: while open, the dropdown holds a child named "Scrollbar".</summary>
            public void Show()
            {
                list ??= new GameObject("Scrollbar", new RectTransform());
                list.transform.SetParent(transform, false);
                list.SetActive(true);
            }

            public void Hide() => list?.SetActive(false);
        }
    }

    namespace Audio
    {
        public class AudioMixer : Object { }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
