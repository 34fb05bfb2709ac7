// Stand-in for the Unity engine (UnityEngine): renderers, the line renderer, particle systems and sprites.
// Nothing is drawn; these hold the values the game's scripts set. Not Unity's code.

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// A line through its points; it has two, as a new one in Unity.
    /// </summary>
    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = { Vector3.zero, Vector3.forward };
        public float startWidth = 1f;
        public float endWidth = 1f;

        /// <summary>
        /// Copies as many points as the line has.
        /// </summary>
        public void SetPositions(Vector3[] positions)
        {
            System.Array.Copy(positions, m_Positions, System.Math.Min(positions.Length, m_Positions.Length));
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }
    }

    /// <summary>
    /// Emission settings through the old direct properties the scripts use.
    /// </summary>
    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float emissionRate = 10f;
        public float startSpeed = 5f;
        public float startSize = 1f;
    }

    /// <summary>
    /// A blank picture: only its name (the Resources path it was loaded from).
    /// </summary>
    public class Sprite : Object
    {
    }
}
