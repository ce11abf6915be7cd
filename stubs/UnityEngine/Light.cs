// Stand-in for Unity's Light: marks a light of the scene; nothing is lit. The host's show prints
// its rotation.
namespace UnityEngine
{
    public sealed class Light : Behaviour { }
}
