// Stand-in for Unity's ScriptableObject, ParticleSystem and AnimationCurve: types the scripts hold, with no behaviour called.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }

    public class ParticleSystem : Component
    {
    }

    [Serializable]
    public class AnimationCurve
    {
    }
}
