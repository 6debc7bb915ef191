// Stand-in for UnityEngine.ParticleSystem (Unity engine): emits nothing; keeps the start values
// (the old startSize/startSpeed/startRotation members, rotation in radians) with Unity's defaults.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float startSize = 1f;
        public float startSpeed = 5f;
        public float startRotation;
    }
}
