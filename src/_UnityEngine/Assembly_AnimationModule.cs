/*
 * Wraps the engine's Animation component through reflection on a module supplied at runtime, so
 * callers need no compile-time reference to that type. SetUp stores the module, then Init resolves
 * the Animation type and its methods once into static fields. The GetAnimation extension finds the
 * component on a GameObject and wraps it in an _Animation. Each wrapper method invokes the cached
 * MethodInfo on its own component; when that member is unresolved, it does nothing or returns
 * false, 0 or null. SetUp must run before GetAnimation, because the component search uses the
 * resolved type.
 */
using sytaza;
using System;
using System.Reflection;
using UnityEngine;

namespace _UnityEngine
{
    public static class Assembly_AnimationModule
    {
        /// <summary>
        /// Null until SetUp runs; Loaded is true only after that.
        /// </summary>
        public static sytaza.sytaza.Loaded_Module Self = null;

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
            _Animation.Init();
        }

        /// <summary>
        /// First searches this object and its children for the resolved Animation type. It then
        /// falls back to a lookup by the type name "Animation" on this object only, and returns
        /// null when neither finds a component.
        /// </summary>
        public static UnityEngine.Component _GetAnimationComponent(this UnityEngine.GameObject obj)
        {
            UnityEngine.Component component = obj.GetComponentInChildren(_Animation.TheType);
            if (component != null)
                return component;
            component = obj.GetComponent("Animation");
            if (component != null)
                return component;
            return null;
        }

        /// <summary>
        /// Builds a new wrapper around the found component on every call, so two calls give two
        /// wrappers over the same component.
        /// </summary>
        public static _Animation GetAnimation(this UnityEngine.GameObject obj)
        {
            UnityEngine.Component component = obj._GetAnimationComponent();
            if (component != null)
                return new _Animation(component);
            return null;
        }

        public class _Animation
        {
            /// <summary>
            /// Set by Init and shared with the cached members by every instance; only ThisObj
            /// differs between wrappers.
            /// </summary>
            public static Type TheType = null;
            public UnityEngine.Behaviour ThisObj = null;
            private static MethodInfo _Play = null;
            private static MethodInfo _Stop = null;

            private static MethodInfo _CrossFade = null;
            private static MethodInfo _IsPlaying = null;
            private static MethodInfo _GetClipCount = null;
            private static MethodInfo _GetClip = null;
            private static MethodInfo _AddClip = null;
            private static MethodInfo _RemoveClip = null;

            private static PropertyInfo _AnimState_Wrapmode = null;
            private static PropertyInfo _AnimState_Speed = null;
            private static PropertyInfo _AnimState_Weight = null;

            /// <summary>
            /// Reads from Assembly_AnimationModule.Self, so it must run after SetUp has stored the
            /// module. A member field left null turns the matching wrapper call into a no-op.
            /// </summary>
            public static void Init()
            {
                sytaza.sytaza.Loaded_Type _Type = Assembly_AnimationModule.Self["Animation"];
                TheType = _Type.Self;
                _Play = _Type["Play", new Type[] { typeof(string) }];
                _Stop = _Type["Stop", new Type[] { }];
                _CrossFade = _Type["CrossFade", new Type[] { typeof(string) }];
                _IsPlaying = _Type["IsPlaying", new Type[] { typeof(string) }];
                _GetClipCount = _Type["GetClipCount", null];
                _AddClip = _Type["AddClip", new Type[] { typeof(object), typeof(string) }];
                _GetClip = _Type["GetClip", new Type[] { typeof(string) }];
                _RemoveClip = _Type["RemoveClip", new Type[] { typeof(string) }];
            }

            /// <summary>
            /// A null argument passes the cast and leaves ThisObj null; a non-null object that is
            /// not a Behaviour makes the cast throw.
            /// </summary>
            public _Animation(object thisObj)
            {
                ThisObj = (UnityEngine.Behaviour)thisObj;
            }

            public void Play(string animationName)
            {
                if (_Play != null)
                    _Play.Invoke(ThisObj, new object[] { animationName });
            }

            public void Stop()
            {
                if (_Stop != null)
                    _Stop.Invoke(ThisObj, null);
            }

            public void CrossFade(string animationName)
            {
                if (_CrossFade != null)
                    _CrossFade.Invoke(ThisObj, new object[] { animationName });
            }

            public bool IsPlaying(string animationName)
            {
                // The unboxing cast expects the invoked method to return a bool.
                if (_IsPlaying != null)
                    return (bool)_IsPlaying.Invoke(ThisObj, new object[] { animationName });
                return false;
            }

            public int GetClipCount()
            {
                // The unboxing cast expects an int result; 0 is returned when the method was not
                // resolved.
                if (_GetClipCount != null)
                    return (int)_GetClipCount.Invoke(ThisObj, null);
                return 0;
            }

            public object GetClip(string animationName)
            {
                if (_GetClip != null)
                    return _GetClip.Invoke(ThisObj, new object[] { animationName });
                return null;
            }

            public object AddClip(object clip, string animationName)
            {
                if (_AddClip != null)
                    return _AddClip.Invoke(ThisObj, new object[] { clip, animationName });
                return null;
            }

            public void RemoveClip(string animationName)
            {
                if (_RemoveClip != null)
                    _RemoveClip.Invoke(ThisObj, new object[] { animationName });
            }

            /// <summary>
            /// Renames the clip that GetClip returns by setting its engine Object name. Nothing
            /// happens when the clip or the GetClip method is missing.
            /// </summary>
            public void SetClipName(string animationName, string newName)
            {
                object _TheClip = GetClip(animationName);
                if (_TheClip != null)
                {
                    ((UnityEngine.Object)_TheClip).name = newName;
                }
            }

            public void SetClipWrap(string animationName, int value)
            {
            }

            public void SetClipSpeed(string animationName, float speed)
            {
            }

            public void SetClipWeight(string animationName, float weight)
            {
            }
        }
    }
}
