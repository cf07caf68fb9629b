// Stand-in for the Unity engine, written for this project and not Unity's code: animation, sound,
// sprites, particles and 2D physics as the scripts call them. Nothing is drawn or heard: each
// component keeps the state that Unity would show.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>Host side: the parameters set so far.</summary>
        public IEnumerable<KeyValuePair<string, object>> parameters => values;

        public static int StringToHash(string name)
        {
            int hash = name.GetHashCode() & int.MaxValue;
            names[hash] = name;
            return hash;
        }

        public void SetInteger(int id, int value) => values[names[id]] = value;

        public int GetInteger(int id) => values.TryGetValue(names[id], out object value) ? (int)value : 0;

        public void SetBool(string name, bool value) => values[name] = value;

        public bool GetBool(string name) => values.TryGetValue(name, out object value) && (bool)value;

        internal override Component CopyTo(GameObject target)
        {
            var copy = (Animator)base.CopyTo(target);
            copy.values = new Dictionary<string, object>(values);
            return copy;
        }
    }

    public class AudioClip : Object
    {
        public readonly float length;

        /// <summary>Host side: a clip of that name lasting length seconds.</summary>
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        float playedAt = float.NegativeInfinity;

        public AudioClip clip;

        public float volume = 1f;

        /// <summary>From Play until the clip's length of game time has passed.</summary>
        public bool isPlaying => clip != null && Time.time < playedAt + clip.length;

        public void Play() => playedAt = Time.time;
    }

    public class SpriteRenderer : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);

        public Bounds bounds => new Bounds(transform.position, size);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public float mass = 1f;

        public float gravityScale = 1f;

        public bool isKinematic;

        public Vector2 position { get => transform.position; set => transform.position = value; }

        /// <summary>An impulse changes the velocity by force / mass at once; a force over this frame's time.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.deltaTime);

        public void MovePosition(Vector2 target) => position = target;
    }

    /// <summary>An axis-aligned box of size around the object's position plus offset; the box and
    /// capsule colliders share it.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);

        public Vector2 offset;

        public bool isTrigger;

        public Bounds bounds => new Bounds(transform.position + (Vector3)offset, size);

        public bool IsTouching(Collider2D other) => other != null && other.enabled && other.gameObject.activeInHierarchy
            && enabled && gameObject.activeInHierarchy && Engine.Overlap(this, other);

        /// <summary>Fills results with the colliders that overlap this one; triggers only if the filter uses them.</summary>
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            int count = 0;
            foreach (Collider2D other in Engine.Colliders())
            {
                if (count < results.Length && other != this && (contactFilter.useTriggers || !other.isTrigger) && Engine.Overlap(this, other))
                {
                    results[count++] = other;
                }
            }
            return count;
        }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class CapsuleCollider2D : Collider2D
    {
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
    }

    public class Collision2D
    {
        public Collision2D(GameObject gameObject) => this.gameObject = gameObject;

        public GameObject gameObject { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
