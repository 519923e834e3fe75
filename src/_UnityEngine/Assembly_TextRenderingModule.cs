/*
 * SetUp stores the module, caches its Font type in Type_Font (null until then) and then calls
 * _Font.Init.
 */
using sytaza;
using System;
using UnityEngine;

namespace _UnityEngine
{
    public static class Assembly_TextRenderingModule
    {
        public static sytaza.sytaza.Loaded_Module Self = null;
        public static Type Type_Font = null;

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
            Type_Font = Self["Font"].Self;
            _Font.Init();
        }

        public class _Font
        {
            /// <summary>
            /// The engine font object this wrapper refers to.
            /// </summary>
            public UnityEngine.Object ThisObj;

            public static void Init()
            {
            }
        }
    }
}
