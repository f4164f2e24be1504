// Stands in for the Unity engine (UnityEngine): renderers, 2D colliders and queries, and audio sources. They
// hold their values; nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    public class TextMesh : Behaviour
    {
        public string text { get; set; }
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;

        public static implicit operator bool(RaycastHit2D _hit) => _hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Only circle colliders are seen by these queries, unlike Unity, where every kind of 2D
        /// collider takes part.
        /// </summary>
        private static IEnumerable<CircleCollider2D> Colliders()
        {
            foreach (GameObject go in Engine.Objects)
            {
                var c = go.GetComponent<CircleCollider2D>();
                if (c != null && c.isActiveAndEnabled) yield return c;
            }
        }

        /// <summary>The nearest circle collider along the ray.</summary>
        public static RaycastHit2D Raycast(Vector2 _origin, Vector2 _direction)
        {
            var hit = new RaycastHit2D();
            Vector2 d = _direction.normalized;
            foreach (CircleCollider2D c in Colliders())
            {
                Vector2 toCentre = (Vector2)c.transform.position - _origin;
                float along = toCentre.x * d.x + toCentre.y * d.y;
                float missSquared = toCentre.x * toCentre.x + toCentre.y * toCentre.y - along * along;
                float r = c.radius;
                if (missSquared > r * r) continue;
                float t = along - (float)System.Math.Sqrt(r * r - missSquared);
                if (t < 0) t = along + (float)System.Math.Sqrt(r * r - missSquared) >= 0 ? 0 : -1;
                if (t < 0 || (hit.collider != null && t >= hit.distance)) continue;
                hit.collider = c;
                hit.distance = t;
            }
            return hit;
        }

        /// <summary>The nearest circle collider that overlaps the circle.</summary>
        public static Collider2D OverlapCircle(Vector2 _point, float _radius)
        {
            Collider2D nearest = null;
            float best = float.MaxValue;
            foreach (CircleCollider2D c in Colliders())
            {
                float distance = ((Vector2)c.transform.position - _point).magnitude;
                if (distance < _radius + c.radius && distance < best)
                {
                    nearest = c;
                    best = distance;
                }
            }
            return nearest;
        }
    }

    /// <summary>Plays a clip for its length (for ever when looping); volume is only held.</summary>
    public class AudioSource : Behaviour
    {
        private bool m_bPlaying;
        private float m_fStartTime;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        /// <summary>
        /// No code here reads playOnAwake, so a source stays silent until Play is called, unlike
        /// Unity, which starts the clip when an enabled source with this set wakes.
        /// </summary>
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying => m_bPlaying && (loop || Time.time < m_fStartTime + clip.length);

        public void Play()
        {
            m_bPlaying = clip != null;
            m_fStartTime = Time.time;
        }

        public void Stop()
        {
            m_bPlaying = false;
        }
    }
}
