// Stand-in for Behavior Designer's SharedVariable<T> (behaviour tree plugin): the base of the
// project's shared variables, holding the value in mValue (read and set through Value).
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    [Serializable]
    public abstract class SharedVariable<T>
    {
        [SerializeField] protected T mValue;

        public T Value
        {
            get { return mValue; }
            set { mValue = value; }
        }
    }
}
