/*
 * Wraps Unity Vector2, Vector3 and Vector4 values in serializable SharedVariable subclasses, one
 * per vector size. Each implicit conversion builds a fresh wrapper, so a plain vector can be
 * assigned wherever the shared type is expected.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace BehaviorDesigner.Runtime
{
    [Serializable]
    public class SharedVector2 : SharedVariable<Vector2>
    {
        public SharedVector2()
        {
        }

        public static implicit operator SharedVector2(Vector2 value)
        {
            // Every conversion allocates a new wrapper and sets the inherited mValue field
            // directly.
            return new SharedVector2 { mValue = value };
        }
    }

    [Serializable]
    public class SharedVector3 : SharedVariable<Vector3>
    {
        public SharedVector3()
        {
        }

        public static implicit operator SharedVector3(Vector3 value)
        {
            return new SharedVector3 { mValue = value };
        }
    }

    [Serializable]
    public class SharedVector4 : SharedVariable<Vector4>
    {
        public SharedVector4()
        {
        }

        public static implicit operator SharedVector4(Vector4 value)
        {
            return new SharedVector4 { mValue = value };
        }
    }
}
