/*
 * Resolves image loading and screenshot capture through reflection, so the same code works whether
 * these live in their own engine modules or in older classes. Each SetUp stores its module and
 * caches one MethodInfo. The public wrapper invokes that method, and does nothing or returns false
 * when it was not found.
 */
using sytaza;
using System;
using System.Reflection;
using UnityEngine;

namespace _UnityEngine
{
    public static class Assembly_ImageConversionModule
    {
        public static sytaza.sytaza.Loaded_Module Self = null;
        private static MethodInfo _LoadImage = null;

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
            // Looks for the static ImageConversion class first and falls back to Texture2D.
            Type _Type = Self.Self.GetType("UnityEngine.ImageConversion");
            if (_Type == null)
                _Type = Self.Self.GetType("UnityEngine.Texture2D");
            // Tries the two-argument static overload before the byte-array-only form; LoadImage
            // below adapts its arguments to whichever was found.
            _LoadImage = _Type.GetMethod("LoadImage", new Type[] { typeof(Texture2D), typeof(byte[]) })
                ?? _Type.GetMethod("LoadImage", new Type[] { typeof(byte[]) });
        }

        /// <summary>
        /// Returns false when the method was not resolved; the static form takes the texture as its
        /// first argument, the older instance form only the bytes.
        /// </summary>
        public static bool LoadImage(object tex, byte[] bytes)
        {
            if (_LoadImage != null)
                return (bool)_LoadImage.Invoke(tex, _LoadImage.IsStatic ? new object[] { tex, bytes } : new object[] { bytes });
            return false;
        }
    }

    public static class Assembly_ScreenCaptureModule
    {
        public static sytaza.sytaza.Loaded_Module Self = null;
        private static MethodInfo _CaptureScreenshot;

        public static bool Loaded
        {
            get
            {
                return Self != null;
            }
        }

        public static void SetUp(sytaza.sytaza.Loaded_Module self, bool old)
        {
            Self = self;
            // The caller's flag alone picks Application or ScreenCapture as the host class;
            // nothing here checks which one exists.
            if (old)
                _CaptureScreenshot = Self["Application"]["CaptureScreenshot", new Type[] { typeof(string) }];
            else
                _CaptureScreenshot = Self["ScreenCapture"]["CaptureScreenshot", new Type[] { typeof(string) }];
        }

        public static void CaptureScreenshot(string filename)
        {
            // Static call with a null target; no effect until SetUp has resolved the method.
            if (_CaptureScreenshot != null)
                _CaptureScreenshot.Invoke(null, new object[] { filename });
        }
    }
}
