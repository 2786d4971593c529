using UnityEngine;

namespace SG.FracturedDestruction
{
    /// <summary>
    /// One piece of a fractured wall. An impact breaks it off its wall and throws it away from the
    /// impact point, weaker toward the edge of the radius.
    /// </summary>
    public class FracturedChunk : MonoBehaviour
    {
        private bool m_isDetached;

        public void Impact(Vector3 position, float force, float radius)
        {
            if (m_isDetached)
            {
                return;
            }

            m_isDetached = true;
            transform.parent = null;

            Rigidbody body = GetComponent<Rigidbody>();
            if (body == null)
            {
                body = gameObject.AddComponent<Rigidbody>();
            }

            Vector3 direction = transform.position - position;
            float distance = Vector3.Distance(transform.position, position);

            // A hit at the chunk's own position has no direction, so the chunk is thrown upward.
            if (distance > 0.0001f)
            {
                direction.Normalize();
            }
            else
            {
                direction = new Vector3(0.0f, 1.0f, 0.0f);
            }

            float falloff = (radius > 0.0f) ? Mathf.Clamp(1.0f - distance / radius, 0.0f, 1.0f) : 1.0f;

            body.velocity = direction * (force * falloff);
        }
    }
}
