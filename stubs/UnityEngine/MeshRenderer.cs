// Stand-in for the Unity engine's MeshRenderer (UnityEngine): a Renderer for meshes (sprites, text).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
