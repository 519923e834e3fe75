/*
 * SetUp stores the UI module and caches its Canvas type in Type_Canvas, which stays null until
 * then; _Canvas wraps a component as a Behaviour.
 */
using sytaza;
using System;

namespace _UnityEngine
{
    public static class Assembly_UIModule
    {
        public static sytaza.sytaza.Loaded_Module Self = null;
        public static Type Type_Canvas = null;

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
            Type_Canvas = Self["Canvas"].Self;
        }

        public class _Canvas
        {
            public UnityEngine.Behaviour ThisObj;

            /// <summary>
            /// A non-null component that is not a Behaviour makes the cast throw.
            /// </summary>
            public _Canvas(UnityEngine.Component thisObj)
            {
                ThisObj = (UnityEngine.Behaviour)thisObj;
            }

            public int renderMode
            {
                get
                {
                    return 0;
                }

                set
                {
                }
            }
        }
    }
}
