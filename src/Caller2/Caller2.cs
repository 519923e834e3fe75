/*
 * Starts a 500 ms timer once per process and polls until the engine reports a non-empty loaded
 * level name. It then creates a GameObject that survives scene loads, adds the kg_PoseMod2
 * component to it and stops the timer. Call uses the hooked flag so later calls do nothing, _Wait
 * runs on every tick, and IsValid decides whether a level counts as loaded.
 */
using System.Timers;
using UnityEngine;

namespace Caller2
{
    public class Caller2
    {
        /// <summary>
        /// Set after the first Call, so a second call never creates a second timer.
        /// </summary>
        internal static bool hooked = false;
        internal static Timer timer;

        public static void Call()
        {
            if (!hooked)
            {
                timer = new Timer(500);
                timer.Elapsed += new ElapsedEventHandler(_Wait);
                timer.Start();
                hooked = true;
            }
        }

        internal static void _Wait(object source, ElapsedEventArgs e)
        {
            // Any exception during a tick is swallowed and the timer fires again 500 ms later, so
            // polling goes on until the component has been added.
            try
            {
                if (IsValid(Application.loadedLevelName))
                {
                    GameObject _Obj = new GameObject();
                    _Obj.AddComponent<sytaza.kg_PoseMod2>();
                    GameObject.DontDestroyOnLoad(_Obj);
                    if (_Obj != null)
                        timer.Stop();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// True only for a non-null string with at least one character; if anything throws, the
        /// result is false.
        /// </summary>
        private static bool IsValid(string str)
        {
            try
            {
                if (str == null)
                    return false;
                if (!(str.Length > 0))
                    return false;
                if (str == "")
                    return false;
                if (string.IsNullOrEmpty(str))
                    return false;
                if (str == string.Empty)
                    return false;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
