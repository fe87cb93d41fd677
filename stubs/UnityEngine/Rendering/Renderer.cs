// Stand-in for Unity's renderers, meshes and lights (UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer,
// LineRenderer, Mesh, MeshFilter, Light; the engine is not on this machine): they keep their state and draw
// nothing. As in Unity, reading Renderer.material gives the renderer its own copy of its shared material.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_SharedMaterial;
        bool m_Instanced;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Material sharedMaterial { get => m_SharedMaterial; set => m_SharedMaterial = value; }

        public Material material
        {
            get
            {
                if (!m_Instanced && m_SharedMaterial != null)
                {
                    m_SharedMaterial = new Material(m_SharedMaterial) { name = m_SharedMaterial.name + " (Instance)" };
                    m_Instanced = true;
                }
                return m_SharedMaterial;
            }
            set
            {
                m_SharedMaterial = value;
                m_Instanced = true;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];
        [SerializeField] float m_StartWidth = 1f;
        [SerializeField] float m_EndWidth = 1f;

        public void SetPositions(Vector3[] positions)
        {
            if (positions == null) return;
            if (positions.Length > m_Positions.Length) Array.Resize(ref m_Positions, positions.Length);
            Array.Copy(positions, m_Positions, positions.Length);
        }

        public void SetWidth(float start, float end)
        {
            m_StartWidth = start;
            m_EndWidth = end;
        }
    }

    /// <summary>
    /// Keeps only the bounds it is given, with no vertices to compute them from, whereas Unity's
    /// Mesh updates its bounds when vertices are set.
    /// </summary>
    public sealed class Mesh : Object
    {
        [SerializeField] Bounds m_Bounds;

        public Mesh() { }

        public Bounds bounds { get => m_Bounds; set => m_Bounds = value; }
    }

    [DisallowMultipleComponent]
    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_SharedMesh;

        public Mesh sharedMesh { get => m_SharedMesh; set => m_SharedMesh = value; }
    }

    public sealed class Light : Behaviour
    {
        [SerializeField] float m_Intensity = 1f;
        [SerializeField] Color m_Color = Color.white;

        public float intensity { get => m_Intensity; set => m_Intensity = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }
}
