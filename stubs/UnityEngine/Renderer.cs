// Stand-ins for Unity's Renderer, MeshRenderer and SpriteRenderer: they hold their materials,
// sprite and colour and whether they are enabled. Nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];

        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Material sharedMaterial
        {
            get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
