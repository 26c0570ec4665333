// Stand-in for the Unity engine, not the engine: the physics, rendering, animation and audio parts
// that the game's scripts set. Nothing here simulates, draws or plays: each part keeps its state.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic }

    public enum ForceMode2D { Impulse }

    public class Rigidbody2D : Component
    {
        private const float mass = 1f;

        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public bool useFullKinematicContacts;
        public Vector2 linearVelocity;
        public float gravityScale = 1f;
        public float angularVelocity;

        /// <summary>An impulse changes the velocity by force / mass at once.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            linearVelocity += force / mass;
        }
    }

    /// <summary>Its bounds are set by the host, since there is no physics scene to measure them.</summary>
    public class Collider2D : Behaviour
    {
        public Bounds bounds;
        public bool isTrigger;
    }

    /// <summary>A contact as the receiving body sees it: collider is the other body's.</summary>
    public class Collision2D
    {
        public Collision2D(Collider2D collider) { this.collider = collider; }

        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public bool enabled = true;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = true;
        public bool GetBool(string name) => parameters.TryGetValue(name, out bool value) && value;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public float pitch = 1f;
        public float volume = 1f;

        /// <summary>The host's own record of what PlayOneShot played, in order.</summary>
        public readonly List<AudioClip> playedClips = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip) => playedClips.Add(clip);
    }
}
