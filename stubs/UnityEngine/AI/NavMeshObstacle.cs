// Stand-in for Unity's UnityEngine.AI.NavMeshObstacle: the box an object blocks on the navigation
// mesh, held as state only (there is no navigation mesh).
namespace UnityEngine.AI
{
    public sealed class NavMeshObstacle : Behaviour
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;
        [SerializeField] bool m_Carve;
        [SerializeField] float m_TimeToStationary = 0.5f;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
        /// <summary>Whether the obstacle cuts a hole in the mesh rather than being steered around.</summary>
        public bool carving { get => m_Carve; set => m_Carve = value; }
        public float carvingTimeToStationary { get => m_TimeToStationary; set => m_TimeToStationary = value; }
    }
}
