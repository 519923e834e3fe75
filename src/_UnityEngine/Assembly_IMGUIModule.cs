/*
 * Reaches the immediate-mode GUI class through reflection. SetUp stores the module and resolves
 * the static color property and the Label(Rect, string) overload, and _GUI forwards calls to them
 * with no target instance.
 */
using sytaza;
using System;
using System.Reflection;
using UnityEngine;

namespace _UnityEngine
{
    public static class Assembly_IMGUIModule
    {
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

            sytaza.sytaza.Loaded_Type _Type = Self["GUI"];
            _GUI._color = _Type.Property("color");
            _GUI._Label = _Type["Label", new Type[] { typeof(Rect), typeof(string) }];
        }

        public static class _GUI
        {
            internal static PropertyInfo _color = null;
            internal static MethodInfo _Label = null;

            /// <summary>
            /// Reads and writes the static GUI color. When the property was not resolved, the
            /// getter yields transparent black with all four components at 0 and the setter does
            /// nothing.
            /// </summary>
            public static Color color
            {
                get
                {
                    if (_color != null)
                        return (Color)_color.GetValue(null, null);
                    return new Color(0f, 0f, 0f, 0f);
                }
                set
                {
                    if (_color != null)
                        _color.SetValue(null, value, null);
                }
            }

            public static void Label(Rect position, string text)
            {
                // Invoked statically; without SetUp the call is silently skipped.
                if (_Label != null)
                    _Label.Invoke(null, new object[] { position, text });
            }
        }
    }
}
