// Stand-in for UnityEngine.ParticleSystemForceField (Unity engine): force settings, recorded only.
namespace UnityEngine
{
    public class ParticleSystemForceField : Behaviour
    {
        public ParticleSystem.MinMaxCurve directionY { get; set; }
    }
}
