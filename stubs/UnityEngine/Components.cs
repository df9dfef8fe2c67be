// Stand-in for the Unity engine's built-in components: 2D physics, renderers, camera, particles
// and audio. Nothing is drawn or heard; what the game sets is kept, and what is played recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float inertia;
        public float angularDrag;
        public float gravityScale = 1f;
        public bool isKinematic;

        public float rotation
        {
            get { return transform.rotation.zAngle; }
            set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
        }

        public void MovePosition(Vector2 position)
        {
            // Moves the transform at once; Unity's MovePosition moves the body during the next
            // physics step.
            transform.position = position;
        }

        /// <summary>Mass is 1: a force adds to the velocity over a fixed step, an impulse at once.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;
        }

        public bool IsSleeping()
        {
            // Always awake here; in Unity a body at rest can fall asleep.
            return false;
        }

        public void WakeUp()
        {
        }

        internal void Step(float dt)
        {
            // Only velocity moves the body here: gravityScale, angularDrag and collisions have no
            // effect, unlike Unity's physics.
            transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0f)
            {
                rotation += angularVelocity * dt;
            }
        }
    }

    public class Collider2D : Behaviour
    {
        internal virtual float WorldRadius()
        {
            return 0f;
        }

        protected float Scale()
        {
            Vector3 s = transform.lossyScale;
            return Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float WorldRadius()
        {
            return radius * Scale();
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            // The box overlaps like a circle of half its longer scaled side, not as Unity's exact
            // box shape.
            return 0.5f * Math.Max(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y));
        }
    }

    public static class Physics2D
    {
        public static bool alwaysShowColliders;
    }

    public static class LayerMask
    {
        static readonly List<string> names = new List<string> { "Default" };

        public static int NameToLayer(string layerName)
        {
            if (!names.Contains(layerName))
            {
                // An unknown name gets a new layer number here; Unity returns -1 for it.
                names.Add(layerName);
            }
            return names.IndexOf(layerName);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        internal bool visible;
        Material ownMaterial;

        public bool enabled = true;
        public string sortingLayerName = "Default";

        public Material material
        {
            get { return ownMaterial ?? (ownMaterial = new Material()); }
        }

        internal override void OnCloned()
        {
            visible = false;
            ownMaterial = null;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 0.25f;
        public float startWidth = 1f;
        public float endWidth;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public bool useWorldSpace = true;

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }

        internal override void OnCloned()
        {
            base.OnCloned();
            positions = (Vector3[])positions.Clone();
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor = Color.black;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    if (go.activeInHierarchy && go.CompareTag("MainCamera") && go.GetComponent<Camera>() is Camera c && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>Plays for a set duration (scaled time); alive while playing.</summary>
    public class ParticleSystem : Component
    {
        float elapsed;

        public float duration = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            elapsed = 0f;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public bool IsAlive()
        {
            // Alive only while playing here; in Unity a stopped system stays alive while its
            // emitted particles last.
            return isPlaying;
        }

        internal static void Tick()
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                foreach (ParticleSystem ps in go.GetComponents<ParticleSystem>())
                {
                    if (ps.isPlaying && go.activeInHierarchy)
                    {
                        ps.elapsed += Time.deltaTime;
                        if (ps.elapsed >= ps.duration)
                        {
                            ps.isPlaying = false;
                        }
                    }
                }
            }
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    /// <summary>Records the clips it plays; no sound.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }
        public List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            isPlaying = true;
            played.Add(clip);
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            played.Add(oneShot);
        }

        internal override void OnCloned()
        {
            played = new List<AudioClip>();
        }
    }
}
