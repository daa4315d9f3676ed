// Stand-in for the game engine's built-in components: 2D colliders with world bounds, the
// orthographic camera, audio clips and sources, renderers, sprites, particles and text assets.
// Nothing is drawn or heard; each keeps the state the scripts read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        public abstract Bounds bounds { get; }

        internal Bounds BoundsOf(Vector2[] points)
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, 0f);
            Vector3 max = new Vector3(float.MinValue, float.MinValue, 0f);
            foreach (Vector2 point in points)
            {
                Vector3 world = transform.TransformPoint(point + offset);
                min = new Vector3(Math.Min(min.x, world.x), Math.Min(min.y, world.y), transform.position.z);
                max = new Vector3(Math.Max(max.x, world.x), Math.Max(max.y, world.y), transform.position.z);
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; }

        public BoxCollider2D()
        {
            size = new Vector2(1f, 1f);
        }

        public override Bounds bounds
        {
            get
            {
                Vector2 half = size * 0.5f;
                return BoundsOf(new Vector2[] { new Vector2(-half.x, -half.y), new Vector2(half.x, -half.y), new Vector2(half.x, half.y), new Vector2(-half.x, half.y) });
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; }

        public CircleCollider2D()
        {
            radius = 0.5f;
        }

        /// <summary>
        /// The radius grows with the larger of the x and y scales.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                float worldRadius = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
                return new Bounds(transform.TransformPoint(offset), new Vector3(worldRadius * 2f, worldRadius * 2f, 0f));
            }
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points { get; set; }

        public EdgeCollider2D()
        {
            points = new Vector2[] { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        }

        public override Bounds bounds
        {
            get { return BoundsOf(points); }
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; }

        public PolygonCollider2D()
        {
            points = new Vector2[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        }

        public override Bounds bounds
        {
            get { return BoundsOf(points); }
        }
    }

    /// <summary>
    /// Orthographic, looking along +z at a 1280 x 720 screen.
    /// </summary>
    public class Camera : Behaviour
    {
        const float ScreenWidth = 1280f;
        const float ScreenHeight = 720f;

        /// <summary>
        /// Always 5 and read-only, unlike Unity, where orthographicSize can be set and 5 is only
        /// the default.
        /// </summary>
        public float orthographicSize { get { return 5f; } }

        /// <summary>
        /// The first enabled camera on an active object.
        /// </summary>
        public static Camera main
        {
            // No tag is checked here, whereas Unity's Camera.main looks for an enabled camera
            // tagged MainCamera.
            get { return (Camera)FindObjectOfType(typeof(Camera)); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // The screen is fixed at 1280 x 720, unlike Unity, which uses the size of the current
            // screen or target texture.
            return ViewportToWorldPoint(new Vector3(position.x / ScreenWidth, position.y / ScreenHeight, position.z));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            // Only the camera's position is used and its rotation is ignored, whereas Unity maps
            // points through the camera's full transform.
            Vector3 centre = transform.position;
            float halfWidth = orthographicSize * ScreenWidth / ScreenHeight;
            return new Vector3((position.x - centre.x) / (2f * halfWidth) + 0.5f, (position.y - centre.y) / (2f * orthographicSize) + 0.5f, position.z - centre.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            float halfWidth = orthographicSize * ScreenWidth / ScreenHeight;
            return new Vector3(centre.x + (position.x - 0.5f) * 2f * halfWidth, centre.y + (position.y - 0.5f) * 2f * orthographicSize, centre.z + position.z);
        }
    }

    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }

        /// <summary>
        /// A silent clip of the given length.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // The channels and stream arguments are dropped, unlike Unity, where the clip keeps
            // its channel count.
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.frequency = frequency;
            return clip;
        }
    }

    /// <summary>
    /// A playing source advances by deltaTime x pitch each frame and stops at the clip's end
    /// unless it loops.
    /// </summary>
    public class AudioSource : Behaviour
    {
        double position;
        internal readonly List<AudioClip> oneShots = new List<AudioClip>();

        public AudioClip clip { get; set; }
        public float volume { get; set; }
        public float pitch { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public AudioSource()
        {
            volume = 1f;
            pitch = 1f;
        }

        public int timeSamples
        {
            get { return (int)position; }
            set { position = value; }
        }

        /// <summary>
        /// Plays from the current time.
        /// </summary>
        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
            position = 0.0;
        }

        public void PlayOneShot(AudioClip clip)
        {
            // The clip is only added to oneShots and never plays or advances, whereas Unity plays
            // it through the source at once.
            oneShots.Add(clip);
        }

        internal void Advance(float deltaTime)
        {
            if (!isPlaying)
            {
                return;
            }
            position += (double)deltaTime * pitch * clip.frequency;
            if (position >= clip.samples)
            {
                if (loop)
                {
                    position %= clip.samples;
                }
                else
                {
                    Stop();
                }
            }
        }
    }

    public class Material : Object
    {
        public Color color { get; set; }

        public Material()
        {
            color = Color.white;
        }
    }

    public class Renderer : Behaviour
    {
        Material materialValue;

        public Material material
        {
            get
            {
                // A new white Material is made on first read, unlike Unity, which copies the
                // renderer's shared material; there is also no setter, which Unity has.
                if (materialValue == null)
                {
                    materialValue = new Material();
                }
                return materialValue;
            }
        }
    }

    /// <summary>
    /// A blank placeholder: only its name tells sprites apart.
    /// </summary>
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; }

        public SpriteRenderer()
        {
            color = Color.white;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; }

        public Text()
        {
            text = string.Empty;
        }
    }

    public class Image : Behaviour
    {
        public Color color { get; set; }
        public float fillAmount { get; set; }

        public Image()
        {
            color = Color.white;
            fillAmount = 1f;
        }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; }

        public CanvasGroup()
        {
            alpha = 1f;
        }
    }
}
