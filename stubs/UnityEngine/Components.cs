// Engine stand-in: the built-in components the scripts use. Nothing is drawn or heard: renderers
// keep their sprite and colour, audio sources keep a list of what they played, the camera maps
// screen and world points orthographically, and raycasts hit box colliders along its forward axis.
#nullable disable
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>Size in world units (pixels / 100).</summary>
        public Vector2 size = Vector2.one;
        public Bounds bounds => new Bounds(Vector3.zero, size);
        public Rect rect => new Rect(0, 0, size.x * 100f, size.y * 100f);

        public Sprite() { }
        public Sprite(string spriteName) { name = spriteName; }

        internal static Sprite FromPng(string spriteName, string file)
        {
            byte[] header = new byte[24];
            using (var stream = File.OpenRead(file)) stream.Read(header, 0, header.Length);
            int width = header[16] << 24 | header[17] << 16 | header[18] << 8 | header[19];
            int height = header[20] << 24 | header[21] << 16 | header[22] << 8 | header[23];
            return new Sprite(spriteName) { size = new Vector2(width / 100f, height / 100f) };
        }
    }

    public class AudioClip : Object
    {
        public AudioClip() { }
        public AudioClip(string clipName) { name = clipName; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public override Bounds bounds =>
            new Bounds(transform.position, Vector3.Scale(sprite == null ? Vector3.zero : (Vector3)sprite.size, transform.lossyScale));
    }

    public class Canvas : Behaviour { }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem system;
            public float duration => system.duration;
        }

        public float duration = 1f;
        public int playCount;
        public MainModule main => new MainModule { system = this };
        public void Play() => playCount++;
    }

    /// <summary>A disabled source plays nothing; what an enabled one plays is kept in played.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }
        public readonly List<AudioClip> played = new List<AudioClip>();

        public new bool enabled
        {
            get => base.enabled;
            set
            {
                base.enabled = value;
                // Enabling with playOnAwake and a clip marks the source as playing, as Unity
                // starts it, but adds nothing to played; isPlaying also never returns to false
                // when a clip would have ended, as it does in Unity.
                isPlaying = value && playOnAwake && clip != null;
            }
        }

        internal override void OnEngineAwake()
        {
            if (playOnAwake && clip != null) Play();
        }

        public void Play()
        {
            if (!base.enabled) return;
            isPlaying = true;
            played.Add(clip);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (base.enabled) played.Add(oneShot);
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Starts at 6.4 here, where a new Unity camera has an orthographic size of 5.
        /// </summary>
        public float orthographicSize = 6.4f;
        public Color backgroundColor = Color.black;

        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main =>
            GameObject.FindGameObjectsWithTag("MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((p.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.rotation * Vector3.forward);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>Where the line along the camera's forward axis through origin crosses the box, if it does.</summary>
        internal bool Hit(Vector3 origin, out Vector3 local)
        {
            local = transform.InverseTransformPoint(new Vector3(origin.x, origin.y, transform.position.z)) - center;
            return Mathf.Abs(local.x) <= size.x / 2f && Mathf.Abs(local.y) <= size.y / 2f;
        }
    }

    public class BoxCollider2D : Collider
    {
        public Vector2 offset;
        public Vector2 size = Vector2.one;
        public Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.Scale(size, transform.lossyScale));
    }

    public static class Physics
    {
        /// <summary>The nearest active box collider on the ray; among equals, the one whose centre is closest.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            var hits = new List<(BoxCollider box, float distance, float offCentre)>();
            // Only BoxCollider is tested, and only ahead along z from the ray's origin whatever
            // ray.direction holds; Unity's Raycast follows the direction and tests every kind of
            // 3D collider.
            foreach (var go in Engine.LiveObjects().Where(o => o.activeInHierarchy).ToList())
                foreach (var box in go.GetComponents<BoxCollider>())
                {
                    float distance = box.transform.position.z - ray.origin.z;
                    if (box.enabled && distance >= 0 && box.Hit(ray.origin, out Vector3 local))
                        hits.Add((box, distance, local.x * local.x + local.y * local.y));
                }
            if (hits.Count == 0) return false;
            var best = hits.OrderBy(h => h.distance).ThenBy(h => h.offCentre).First();
            hit = new RaycastHit { collider = best.box };
            return true;
        }
    }

    /// <summary>Immediate-mode GUI: nothing is drawn, so no button is ever pressed.</summary>
    public static class GUILayout
    {
        public static void Label(string text) { }
        public static bool Button(string text) => false;
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
    }

    /// <summary>Sign-in is not rebuilt: no user is ever authenticated and no score reaches a server.</summary>
    public static class Social
    {
        public static SocialPlatforms.ILocalUser localUser { get; } = new SocialPlatforms.LocalUser();
        public static void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }

    class LocalUser : ILocalUser
    {
        public bool authenticated => false;
    }
}
