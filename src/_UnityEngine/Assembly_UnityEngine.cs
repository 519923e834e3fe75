/*
 * Reflection wrappers over the core engine module: the loaded level name, GameObject helpers,
 * scene loading with a fallback for older engines, and asset bundle access. SetUp stores the
 * module, then initialises _Application, _SceneManager and _BundleManager in that order;
 * _GameObject.Init is not among them. _EventSceneLoaded_Old compares the level name on each call
 * and runs the mod's scene scripts once per change.
 */
using sytaza;
using static sytaza.Generic;
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace _UnityEngine
{
    public static class Assembly_UnityEngine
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
            _Application.Init();
            _SceneManager.Init();
            _BundleManager.Init();
        }

        public static class _Application
        {
            public static PropertyInfo REF_loadedLevelName = null;

            public static void Init()
            {
                // Reads from Self, so it must run after SetUp. The getter below uses this field
                // directly, so Init must come before any read of loadedLevelName.
                REF_loadedLevelName = Assembly_UnityEngine.Self["Application"].Property("loadedLevelName");
            }

            public static string loadedLevelName
            {
                get
                {
                    return (string)REF_loadedLevelName.GetValue(null, null);
                }
            }
        }

        public class _GameObject
        {
            /// <summary>
            /// Target instance for AddComponent by name; the cached MethodInfo fields are static
            /// and shared by every wrapper.
            /// </summary>
            public object _Self;
            private static MethodInfo _AddComponent1 = null;
            private static MethodInfo _AddComponent2 = null;
            private static MethodInfo _AddComponent3 = null;
            private static MethodInfo _DontDestroyOnLoad = null;

            /// <summary>
            /// Must be called separately, because SetUp does not call it; until then every cached
            /// member stays null.
            /// </summary>
            public static void Init()
            {
                sytaza.sytaza.Loaded_Type _Type = Assembly_UnityEngine.Self["GameObject"];
                _AddComponent1 = _Type["AddComponent", new Type[] { typeof(string) }];
                _AddComponent2 = _Type["AddComponent", new Type[] { typeof(Type) }];
                _DontDestroyOnLoad = _Type["DontDestroyOnLoad", new Type[] { typeof(UnityEngine.GameObject) }];
            }

            /// <summary>
            /// Adds a component by type name through the resolved string overload. Nothing happens
            /// when that overload is missing or Init was never run.
            /// </summary>
            public void AddComponent(string componentName)
            {
                if (_AddComponent1 != null)
                    _AddComponent1.Invoke(_Self, new object[] { componentName });
            }

            public void AddComponent(Type component)
            {
            }

            public void AddComponent<T>(T component)
            {
            }

            public static void DontDestroyOnLoad(object obj)
            {
                if (_DontDestroyOnLoad != null)
                    _DontDestroyOnLoad.Invoke(null, new object[] { obj });
            }
        }

        public class _Transform
        {

        }

        public class _MonoBehaviour
        {

        }

        public static class _SceneManager
        {
            public static bool _Old = false;
            private static MethodInfo _LoadScene = null;
            
            /// <summary>
            /// Last level name seen by _EventSceneLoaded_Old; starts null.
            /// </summary>
            private static string _lastLoadedLevel = null;

            /// <summary>
            /// Tries four candidate names for the scene manager type. If none exists, it falls back
            /// to Application.LoadLevel and sets _Old, so callers can tell which loading API is in
            /// use. If neither type is found, _LoadScene stays null and LoadScene does nothing.
            /// </summary>
            public static void Init()
            {
                Type _Type = Assembly_UnityEngine.Self.Self.GetType("UnityEngine.SceneManagement.SceneManager");

                if (_Type == null)
                    _Type = Assembly_UnityEngine.Self.Self.GetType("UnityEngine.SceneManager");
                if (_Type == null)
                    _Type = Assembly_UnityEngine.Self.Self.GetType("SceneManagement.SceneManager");
                if (_Type == null)
                    _Type = Assembly_UnityEngine.Self.Self.GetType("SceneManager");
                
                if (_Type != null)
                {
                    _Old = false;
                    _LoadScene = _Type.GetMethod("LoadScene", new Type[] { typeof(string) });
                }
                else
                {
                    _Type = Assembly_UnityEngine.Self.Self.GetType("UnityEngine.Application");
                    if (_Type == null)
                        _Type = Assembly_UnityEngine.Self.Self.GetType("Application");
                    
                    if (_Type != null)
                    {
                        _Old = true;
                        _LoadScene = _Type.GetMethod("LoadLevel", new Type[] { typeof(string) });
                    }
                }
            }

            public static void LoadScene(string sceneName)
            {
                if (_LoadScene != null)
                    _LoadScene.Invoke(null, new object[] { sceneName });
            }

            /// <summary>
            /// Clears the cached player object, then fires the OnSceneOpen_ event and starts the
            /// ModScript cutscene named after the scene. Each of these is guarded, so one failure
            /// does not stop the rest. SchoolScene and WelcomeScene also start an extra script.
            /// AllScenes runs last for every scene and has no guard, so its exceptions reach the
            /// caller. Example: "SchoolScene" runs ModScript/SchoolScene, then ModScript/yan, then
            /// ModScript/AllScenes.
            /// </summary>
            private static void _OnSceneLoadedEvent(string sceneName)
            {
                sytaza.Generic.Player.gameObject = null;
                try { kg_PoseMod2.CallPoseModEvent("OnSceneOpen_" + sceneName); } catch { }
                try { kg_PoseMod2.StartCutscene("ModScript/" + sceneName, false); } catch { }
                switch (sceneName)
                {
                    case "SchoolScene": { try { kg_PoseMod2.StartCutscene("ModScript/yan", false); } catch { } break; }
                    case "WelcomeScene": { try { kg_PoseMod2.StartCutscene("ModScript/welcome", false); } catch { } break; }
                }

                kg_PoseMod2.StartCutscene("ModScript/AllScenes", false);
            }

            public static void _EventSceneLoaded()
            {
            }

            /// <summary>
            /// Fires the scene event only when the current level name differs from the last one
            /// seen, so repeated calls within one scene fire once. The first call fires for any
            /// non-null name, because _lastLoadedLevel starts null.
            /// </summary>
            public static void _EventSceneLoaded_Old()
            {
                string levelName = UnityEngine.Application.loadedLevelName;

                if (_lastLoadedLevel != levelName)
                {
                    _lastLoadedLevel = levelName;
                    _OnSceneLoadedEvent(_lastLoadedLevel);
                }
            }
        }

        public static class _BundleManager
        {
            private static MethodInfo _LoadFromFile = null;
            private static MethodInfo _LoadAssetAsync = null;

            public static void Init()
            {
            }

            /// <summary>
            /// These call the AssetBundle API directly rather than through reflection.
            /// </summary>
            public static AssetBundle LoadFromFile(string filename)
            {
                return AssetBundle.LoadFromFile(filename);
            }

            public static AssetBundleRequest LoadAssetAsync(AssetBundle obj, string assetname)
            {
                return obj.LoadAssetAsync(assetname);
            }

            public static void CloseFile(string filename)
            {
            }

            /// <summary>
            /// Reads the whole file and acts only when byte 0 is 'P' and byte 2 is 'M'. The output
            /// drops the first two bytes and XORs each remaining byte with the code of 'P'; for
            /// example, a 10-byte file yields 8 bytes, and output byte 0 is input byte 2 XOR 'P'. A
            /// file shorter than three bytes makes the index checks throw.
            /// </summary>
            public static void OpenFile(string filename)
            {
                byte[] _FileBytes = File.ReadAllBytes(filename);
                if (_FileBytes[0] == 'P' && _FileBytes[2] == 'M')
                {
                    byte[] _NewFileBytes = new byte[_FileBytes.Length - 2];
                    for (int i = 0; i < _NewFileBytes.Length; i++)
                    {
                        _NewFileBytes[i] = (byte)(_FileBytes[i + 2] ^ 'P');
                    }
                    File.WriteAllBytes(Application.persistentDataPath + "/", _NewFileBytes);
                }
            }
        }
    }
}
