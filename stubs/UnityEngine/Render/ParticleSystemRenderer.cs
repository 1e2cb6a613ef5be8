// Stand-in for UnityEngine.ParticleSystemRenderer (Unity engine): a particle system's renderer (material, sorting); nothing is drawn.
namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer
    {
    }
}
