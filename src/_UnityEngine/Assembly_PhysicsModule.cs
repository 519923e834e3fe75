/*
 * Calls Physics.Raycast through reflection. SetUp resolves the overload that takes origin,
 * direction, a by-reference RaycastHit, max distance and layer mask. Until SetUp runs, Raycast
 * returns false with a null hit.
 */
using sytaza;
using System;
using System.Reflection;

namespace _UnityEngine
{
    public static class Assembly_PhysicsModule
    {
        public static sytaza.sytaza.Loaded_Module Self = null;
        private static MethodInfo _Raycast = null;

        public static bool Loaded
        {
            get
            {
                return Self != null;
            }
        }

        public static void SetUp(sytaza.sytaza.Loaded_Module self)
        {
            Self = self;
            // RaycastHit comes from this module, so MakeByRefType builds the ref parameter type
            // needed to select the overload that writes hit data back.
            _Raycast = Self["Physics"]["Raycast", new Type[] { typeof(UnityEngine.Vector3), typeof(UnityEngine.Vector3), Self["RaycastHit"].Self.MakeByRefType(), typeof(float), typeof(int) }];
        }

        /// <summary>
        /// hitInfo is the boxed hit the engine wrote into the invoked argument array, or null.
        /// </summary>
        public static bool Raycast(UnityEngine.Vector3 origin, UnityEngine.Vector3 direction, out object hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = null;
            if (_Raycast != null)
            {
                // Slot 2 starts null; reflection writes the by-reference result into args[2],
                // which is read back once the call returns.
                object[] args = new object[] { origin, direction, hitInfo, maxDistance, layerMask };
                bool hit = (bool)_Raycast.Invoke(null, args);
                hitInfo = args[2];
                return hit;
            }
            return false;
        }

        public class _RaycastHit
        {
            /// <summary>
            /// Holds the boxed hit value passed to the constructor.
            /// </summary>
            public object ThisObj;

            public _RaycastHit(object thisObj)
            {
                ThisObj = thisObj;
            }

            public UnityEngine.Object collider
            {
                get
                {
                    return null;
                }
            }

            public UnityEngine.Transform transform
            {
                get
                {
                    return null;
                }
            }

            public UnityEngine.Object rigidbody
            {
                get
                {
                    return null;
                }
            }
        }
    }
}
