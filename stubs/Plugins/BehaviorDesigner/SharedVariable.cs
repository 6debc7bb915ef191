// Stand-in for Behavior Designer's SharedVariable<T> (behaviour tree plugin): the base of the
// project's shared variables, holding the value in mValue.
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    [Serializable]
    public abstract class SharedVariable<T>
    {
        [SerializeField] protected T mValue;
    }
}
