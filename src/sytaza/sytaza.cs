using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.UI;

namespace sytaza
{
    public static class sytaza
    {
        /// <summary>
        /// Wraps a loaded module so a type can be looked up by its short name.
        /// </summary>
        public class Loaded_Module
        {
            public Module Self;

            public Loaded_Module(Module self)
            {
                Self = self;
            }

            /// <summary>
            /// Returns a wrapper even when no type matches; Self is then null, so the first member
            /// lookup on it throws. When several types share a name, the first one found wins.
            /// </summary>
            public Loaded_Type this[string typeName]
            {
                get
                {
                    var type = new Loaded_Type();
                    var AllTypes = Self.GetTypes();
                    for (int i = 0; i < AllTypes.Length; i++)
                        if (AllTypes[i].Name == typeName)
                        {
                            type.Self = AllTypes[i];
                            break;
                        }
                    return type;
                }
                set
                {
                    throw new NotSupportedException("The types of a loaded module cannot be replaced.");
                }
            }
        }
        /// <summary>
        /// Thin wrapper over a Type that gives methods by name with an optional parameter list, and
        /// public properties and fields by name.
        /// </summary>
        public class Loaded_Type
        {
            public Type Self;
            public MethodInfo this[string methodName, Type[] paramTypes = null]
            {
                get
                {
                    if (paramTypes == null)
                        return Self.GetMethod(methodName);
                    else
                        return Self.GetMethod(methodName, paramTypes);
                }
            }

            public PropertyInfo Property(string name)
            {
                return Self.GetProperty(name);
            }

            public FieldInfo Field(string name)
            {
                return Self.GetField(name);
            }
        }
        public static Loaded_Module
    AssemblyCSharp,
    Module_UnityEngine,
    Module_AnimationModule,
    Module_CoreModule,
    Module_ImageConversionModule,
    Module_IMGUIModule,
    Module_PhysicsModule,
    Module_ScreenCaptureModule,
    Module_TextRenderingModule,
    Module_UI,
    Module_UIModule;
        enum _e_unityAssembly
        {
            Core,
            Anim,
            ARRAYSIZE
        }
        public static string[] SceneNames;
        /// <summary>
        /// Finds the game and engine modules among the loaded assemblies by file name, then sets up
        /// the engine wrappers from whichever layout is present.
        /// </summary>
        public static void LoadThem()
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0; i < assemblies.Length; i++)
            {
                // Only the first loaded module of each assembly is checked; names are compared in
                // lower case.
                var module = assemblies[i].GetLoadedModules()[0];
                switch (module.Name.ToLower())
                {
                    case "assembly-csharp.dll":
                        AssemblyCSharp = new Loaded_Module(module);
                        break;
                    case "unityengine.dll":
                        Module_UnityEngine = new Loaded_Module(module);
                        break;
                    case "unityengine.animationmodule.dll":
                        Module_AnimationModule = new Loaded_Module(module);
                        break;
                    case "unityengine.coremodule.dll":
                        Module_CoreModule = new Loaded_Module(module);
                        break;
                    case "unityengine.imageconversionmodule.dll":
                        Module_ImageConversionModule = new Loaded_Module(module);
                        break;
                    case "unityengine.imguimodule.dll":
                        Module_IMGUIModule = new Loaded_Module(module);
                        // This assignment runs during the scan, before the SetUp calls below.
                        _UnityEngine.Assembly_IMGUIModule.Self = Module_IMGUIModule;
                        break;
                    case "unityengine.physicsmodule.dll":
                        Module_PhysicsModule = new Loaded_Module(module);
                        break;
                    case "unityengine.screencapturemodule.dll":
                        Module_ScreenCaptureModule = new Loaded_Module(module);
                        break;
                    case "unityengine.textrenderingmodule.dll":
                        Module_TextRenderingModule = new Loaded_Module(module);
                        break;
                    case "unityengine.ui.dll":
                        Module_UI = new Loaded_Module(module);
                        break;
                    case "unityengine.uimodule.dll":
                        Module_UIModule = new Loaded_Module(module);
                        break;
                }
            }

            // Without UnityEngine.dll nothing else can be set up, so only the missing file is
            // logged.
            if (Module_UnityEngine == null)
            {
                LogMissingDependacy("UnityEngine.dll");
                return;
            }

            // When there is no separate core module, every wrapper is set up from UnityEngine.dll
            // alone. Only the UI library remains a separate file.
            if (Module_CoreModule == null)
            {
                _UnityEngine.Assembly_UnityEngine.SetUp(Module_UnityEngine);
                _UnityEngine.Assembly_AnimationModule.SetUp(Module_UnityEngine);
                _UnityEngine.Assembly_ImageConversionModule.SetUp(Module_UnityEngine);
                _UnityEngine.Assembly_IMGUIModule.SetUp(Module_UnityEngine);
                _UnityEngine.Assembly_PhysicsModule.SetUp(Module_UnityEngine);
                _UnityEngine.Assembly_ScreenCaptureModule.SetUp(Module_UnityEngine, true);
                _UnityEngine.Assembly_TextRenderingModule.SetUp(Module_UnityEngine);
                _UnityEngine.Assembly_UIModule.SetUp(Module_UnityEngine);

                if (Module_UI == null)
                    LogMissingDependacy("UnityEngine.UI.dll");
                else
                {
                    _UnityEngine.Assembly_UI.SetUp(Module_UI);
                }
            }
            else
            {
                // With the split module layout, each wrapper needs its own file, and each missing
                // one is logged on its own.
                _UnityEngine.Assembly_UnityEngine.SetUp(Module_CoreModule);

                if (Module_AnimationModule == null)
                    LogMissingDependacy("UnityEngine.AnimationModule.dll");
                else
                    _UnityEngine.Assembly_AnimationModule.SetUp(Module_AnimationModule);

                if (Module_ImageConversionModule == null)
                    LogMissingDependacy("UnityEngine.ImageConversionModule.dll");
                else
                    _UnityEngine.Assembly_ImageConversionModule.SetUp(Module_ImageConversionModule);

                if (Module_IMGUIModule == null)
                    LogMissingDependacy("UnityEngine.IMGUIModule.dll");
                else
                    _UnityEngine.Assembly_IMGUIModule.SetUp(Module_IMGUIModule);

                if (Module_PhysicsModule == null)
                    LogMissingDependacy("UnityEngine.PhysicsModule.dll");
                else
                    _UnityEngine.Assembly_PhysicsModule.SetUp(Module_PhysicsModule);

                if (Module_ScreenCaptureModule == null)
                    LogMissingDependacy("UnityEngine.ScreenCaptureModule.dll");
                else
                    _UnityEngine.Assembly_ScreenCaptureModule.SetUp(Module_ScreenCaptureModule, false);

                if (Module_TextRenderingModule == null)
                    LogMissingDependacy("UnityEngine.TextRenderingModule.dll");
                else
                    _UnityEngine.Assembly_TextRenderingModule.SetUp(Module_TextRenderingModule);

                if (Module_UI == null)
                    LogMissingDependacy("UnityEngine.UI.dll");
                else
                    _UnityEngine.Assembly_UI.SetUp(Module_UI);

                if (Module_UIModule == null)
                    LogMissingDependacy("UnityEngine.UIModule.dll");
                else
                    _UnityEngine.Assembly_UIModule.SetUp(Module_UIModule);
            }
        }
        /// <summary>
        /// Gets scene names by scanning the game's data file for ".unity" and taking the text back
        /// to the nearest '/', '\' or null byte.
        /// </summary>
        public static void GetScenes()
        {
            List<string> results = new List<string>();

            ////might as well just do both maindata and globalgamemanagers, may as well cover all compiled games, i think its safe.

            string which = Application.dataPath + "/globalgamemanagers";
            // globalgamemanagers is tried first, then maindata; if neither exists SceneNames ends
            // up empty.
            if (File.Exists(which)) { }
            else
            {
                which = Application.dataPath + "/maindata";
                if (!File.Exists(which))
                    goto end; // this will rarely get called, just dont dockblock me?
            }

            var bytes = File.ReadAllBytes(which);
            char[] scanFor = ".unity".ToCharArray();
            uint fpos = 0;
            while (true)
            {
                fpos = ScanBinStr(bytes, scanFor, fpos);
                if (fpos == uint.MaxValue) break;
                uint scenebegin;
                {
                    // A '3' right after ".unity" marks a match that is skipped.
                    uint togetpos = fpos + (uint)scanFor.Length;
                    if (bytes[togetpos] == (byte)'3')
                    {
                        fpos = togetpos; // i dont know what this is, but you can find it inside the scene packs, and it just confuses everything.. sooo
                        continue;
                    }
                    uint scpos = fpos;
                    // Walks back from the match to find where the name starts. If it reaches index
                    // 0 without a separator, scanning stops for the whole file.
                    while (scpos != 0)
                    {
                        if (bytes[scpos] == (byte)'/'
                            || bytes[scpos] == (byte)'\\'
                            || bytes[scpos] == (byte)'\0'
                            )
                        {
                            scenebegin = scpos + 1;
                            string sceneend = string.Empty;
                            uint _scenebegin = scenebegin;
                            while (_scenebegin < fpos)
                            {
                                sceneend += (char)bytes[_scenebegin];
                                _scenebegin++;
                            }
                            // The stored name stops before ".unity"; for example
                            // "Assets/Scenes/Main.unity" gives "Main".
                            results.Add(sceneend);
                            // Moves the search on past ".unity" before the next scan.
                            fpos = togetpos;
                            goto skip_fpos_add;
                        }
                        scpos--;
                    }
                }
                break;
                skip_fpos_add:;
            }
        end:;
            SceneNames = results.ToArray();
        }
        public static void Broadcast(this List<Type> types, Action<Type> action)
        {
            for (int i = 0; i < types.Count; i++) action(types[i]);
        }
        public static T CallFrom<T>(this Type type, string function, object instance = null, object[] parameters = null)
        {
            return (T)type.GetMethod(function).Invoke(instance, parameters);
        }
        public static void CallFrom(this Type type, string function, object instance = null, object[] parameters = null)
        {
            type.GetMethod(function).Invoke(instance, parameters);
        }
        /// <summary>
        /// Appends one line to the log file in the working directory unless another file name is
        /// given.
        /// </summary>
        public static void Log(this string text, string fileName = "PoseModLog.txt") // because i am lazy... you can be lazy too
        {
            File.AppendAllText(fileName, text + "\r\n");
        }
        public static void LogInstability(int errorID)
        {
            File.AppendAllText("PoseMod instability error.txt", "PoseMod instability error number " + errorID + ", please report with build version.\r\n");
        }
        public static void LogMissingDependacy(string dependacyName)
        {
            File.AppendAllText("PoseMod missing dependacy error.txt", "This game is missing the " + dependacyName + " file, features that depend on it won't work.\r\n");
        }
        /// <summary>
        /// Same result as string.IsNullOrEmpty; the checks after the first two can never be reached
        /// with true.
        /// </summary>
        public static bool IsValid(this string str)
        {
            try
            {
                if (str == null) return false;
                if (str.Length <= 0) return false;
                if (str == "") return false;
                if (string.IsNullOrEmpty(str)) return false;
                if (str == string.Empty) return false;
                return true;
            }
            catch
            {
                //this string is invalid
                return false;
            }
        }
        /// <summary>
        /// The new child starts at the parent's origin with no rotation and unit scale.
        /// </summary>
        public static GameObject AddChild(this GameObject parent)
        {
            GameObject go = new GameObject();
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            return go;
        }
        public static bool ReadBool(this string b) { return ToBool(b); }
        /// <summary>
        /// "0", "1" and "?" are handled here; "?" gives a coin flip, and any other text goes to
        /// Convert.ToBoolean, which throws on text it does not know.
        /// </summary>
        public static bool ToBool(this string b)
        {

            switch (b)
            {
                case "0":
                    return false;
                case "1":
                    return true;
                case "?":
                    return UnityEngine.Random.value > 0.5f;
            }
            return Convert.ToBoolean(b);
        }

        public static int ReadInt(this string i) { return ToInt(i); }
        /// <summary>
        /// "?" gives a random int from min inclusive to max exclusive, or from the menu's default
        /// range; other text is parsed and throws if it is not a number.
        /// </summary>
        public static int ToInt(this string i, bool customRand = false, int min = 0, int max = 0)
        {
            if (i == "?")
            {
                if (customRand) return UnityEngine.Random.Range(min, max);
                else return UnityEngine.Random.Range(kg_PoseMod2.IntRangeMin, kg_PoseMod2.IntRangeMax);
            }
            else
                return Convert.ToInt32(i);
        }

        public static float ReadFloat(this string f) { return ToFloat(f); }
        public static float ToFloat(this string f)
        {

            // "?" gives a random float from the menu's float range, where both ends can be
            // returned.
            if (f == "?") return UnityEngine.Random.Range(kg_PoseMod2.FloatRangeMin, kg_PoseMod2.FloatRangeMax);
            else
            {
                return Convert.ToSingle(f);
            }
        }

        public static Vector3 ReadVector3(this string v) { return ToVector3(v); }
        public static Vector3 ToVector3(this string v)
        {
            Vector3 vector3;
            // The result of TryVector3 is ignored, so failed parsing returns whatever the out
            // value was set to.
            kg_PoseMod2.TryVector3(v, out vector3);
            return vector3;
        }

        /// <summary>
        /// Writes up to three decimals with no group separators; for example (1.23456, 0, -2)
        /// becomes "1.235,0,-2".
        /// </summary>
        public static string ToStr(this Vector3 v)
        {
            return v.x.ToString("##0.###") + "," + v.y.ToString("##0.###") + "," + v.z.ToString("##0.###");
        }

        public static uint ScanBinStr(this byte[] bytes, string text, uint startIndex = 0)
        {
            //this just scans for a string in a byte array and returns the first index of the scan.
            return ScanBinStr(bytes, text.ToCharArray(), startIndex);
        }
        /// <summary>
        /// Returns the index of the first full match at or after startIndex, or uint.MaxValue if
        /// none. Bytes are compared with chars, so only single-byte text can match.
        /// </summary>
        public static uint ScanBinStr(this byte[] bytes, char[] text, uint startIndex = 0)
        {
            uint FileLength = (uint)bytes.LongLength;
            uint fpos = 0;
            for (uint s = startIndex; s < FileLength; s++)
            {
                if (bytes[s] == text[0])
                {
                    for (uint i = 0; i < text.Length; i++)
                    {
                        fpos = s + i;
                        // If a partial match runs off the end of the data, the search ends there
                        // with no match.
                        if (fpos >= FileLength)
                            return uint.MaxValue;
                        if (bytes[fpos] != text[i])
                            goto bad_equation;
                    }
                    return s;
                }
            bad_equation://use a label so i dont carry sooo many if statements around everywhere.
                continue;
            }
            return uint.MaxValue;
        }
        public static void LoadImage(this Texture2D tex, string filename)
        {
            _UnityEngine.Assembly_ImageConversionModule.LoadImage(tex, File.ReadAllBytes(filename));
        }
        public static void SetShape(this GameObject obj, string shape, float value)
        {

            SkinnedMeshRenderer smr = obj.GetComponentInChildren<SkinnedMeshRenderer>();
            if (smr != null)
            {
                // Every blend shape with that name is set, not only the first one.
                for (int i = 0; i < smr.sharedMesh.blendShapeCount; i++)
                    if (smr.sharedMesh.GetBlendShapeName(i) == shape)
                        smr.SetBlendShapeWeight(i, value);
            }
        }

        public static MonoBehaviour GetScript(this GameObject obj, string name)
        {
            var scripts = obj.GetComponents<MonoBehaviour>();
            for (int i = 0; i < scripts.Length; i++)
                if (scripts[i].GetType().Name == name) return scripts[i];

            return null;
        }
        /// <summary>
        /// Public methods are tried first, then non-public static and instance ones.
        /// </summary>
        public static MethodInfo GetMethod(this Component script, string name)
        {
            MethodInfo method = script.GetType().GetMethod(name);
            if (method == null)
            {
                method = script.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
                if (method == null)
                    method = script.GetType().GetMethod(name, BindingFlags.Default);
            }
            return method;
        }
        public static System.Reflection.MemberInfo GetFieldOrProperty(this Component script, string name)
        {
            var fop = script.GetProperty(name);
            if (fop == null) return script.GetField(name);
            return fop;
        }
        public static PropertyInfo GetProperty(this Component script, string name)
        {
            return script.GetType().GetProperty(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public);
        }
        public static FieldInfo GetField(this Component script, string name)
        {
            return script.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public);
        }
        /// <summary>
        /// A property whose value is null falls through to the field of the same name.
        /// </summary>
        public static object GetFieldOrPropertyValue(this Component script, string name)
        {
            var fop = script.GetPropertyValue(name);
            if (fop == null) return script.GetFieldValue(name);
            return fop;
        }
        public static object GetPropertyValue(this Component script, string name)
        {
            PropertyInfo prop = script.GetType().GetProperty(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public);
            if (prop == null) return null;
            return prop.GetValue(script, null);
        }
        public static object GetFieldValue(this Component script, string name)
        {
            FieldInfo field = script.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public);
            if (field == null) return null;
            return field.GetValue(script);
        }
        /// <summary>
        /// Both are set when the name matches a property and a field.
        /// </summary>
        public static void EditFieldAndProperty(this Component script, string name, object value)
        {
            EditProperty(script, name, value);
            EditField(script, name, value);
        }
        public static void EditProperty(this Component script, string name, object value)
        {
            PropertyInfo prop = script.GetType().GetProperty(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public);
            if (prop != null)
                prop.SetValue(script, value, null);
        }
        public static void EditField(this Component script, string name, object value)
        {
            // Only public fields are found here, unlike in GetField above.
            FieldInfo field = script.GetType().GetField(name);
            if (field != null)
                field.SetValue(script, value);
        }

        /// <summary>
        /// scriptname is the name of the class not the c# file, its concept is so... irrelevant?
        /// </summary>
        public static void RunMethod(this string scriptName, string methodName, object[] parameters, BindingFlags _flags = BindingFlags.Default)
        {
            // Every component in the scene whose class name matches gets the call, not only the
            // first.
            var components = UnityEngine.Object.FindObjectsOfType<Component>();
            MethodInfo method;

            for (int i = 0; i < components.Length; i++)
                if (components[i].GetType().Name == scriptName)
                {
                    if (_flags == BindingFlags.Default)
                        method = components[i].GetType().GetMethod(methodName);
                    else
                        method = components[i].GetType().GetMethod(methodName, _flags);
                    if (method != null)
                    {
                        method.Invoke(components[i], parameters);
                    }
                }
        }


        public static void Run(this string scriptName, Action<Component> action)
        {
            Component[] components = UnityEngine.Object.FindObjectsOfType<Component>();

            for (int i = 0; i < components.Length; i++)
                if (components[i].GetType().Name == scriptName)
                    action(components[i]);
        }
        /// <summary>
        /// Returns the action's result for the first matching component only, or null when none
        /// match.
        /// </summary>
        public static object Get(this string scriptName, Func<Component, object> action)
        {
            Component[] components = UnityEngine.Object.FindObjectsOfType<Component>();

            for (int i = 0; i < components.Length; i++)
                if (components[i].GetType().Name == scriptName)
                {
                    return action(components[i]);
                }
            return null;
        }
        public static T[] That<T>(this T[] array, Predicate<T> predicate)
        {
            List<T> list = new List<T>();
            foreach (var obj in array)
                if (predicate(obj))
                    list.Add(obj);
            return list.ToArray();
        }

        /// <summary>
        /// The name is first tried as a full type name; if that fails, it is compared to the short
        /// class names of all scene components.
        /// </summary>
        public static Component[] AllOf(this string typeName)
        {
            Component[] components;

            var type = Type.GetType(typeName);
            if (type == null)// my way of checking for something that doesnt inherit component
            {
                components = UnityEngine.Object.FindObjectsOfType<Component>();
                return components.That((obj) => obj.GetType().Name == typeName);
            }
            return (Component[])UnityEngine.Object.FindObjectsOfType(type);
        }

        public static void SetValue(this string ScriptName, string varName, object value)
        {
            ScriptName.Run(obj => obj.EditFieldAndProperty(varName, value));
        }
        public static object GetValue(this string ScriptName, string varName)
        {
            return ScriptName.Get((obj) =>
                {
                    var prop = obj.GetProperty(varName);
                    if (prop != null)
                        return prop.GetValue(obj, null);
                    else
                    {
                        var field = obj.GetField(varName);
                        if (field != null)
                            return field.GetValue(obj);
                        else
                        {
                            return null;
                        }
                    }
                });
        }
        public static Component AddComponent(this GameObject obj, string component)
        {
            // The type name is matched without case and must be one Type.GetType can resolve; null
            // is returned when it is not found.
            Type componentType = Type.GetType(component, false, true);
            if (componentType != null)
                return obj.AddComponent(componentType);
            else
            {
                return null;
            }
        }
        public static Transform FindSibling(this Transform transform, string name)
        {
            // This searches the children of the transform itself, not its siblings, and the
            // transform is included; the first name match is returned.
            Transform[] siblings = transform.GetComponentsInChildren<Transform>();
            for (int i = 0; i < siblings.Length; i++)
                if (siblings[i].name == name)
                    return siblings[i];
            return null;
        }
        public static string TransformGetFullPath(this Transform transform, bool RemoveTopParent = true)
        {
            string path = transform.name;
            Transform parent = transform;

            while (true)
            {
                parent = parent.parent;

                if (parent == null)
                    break;
                else
                    path = parent.name + "/" + path;
            }
            // Drops the root object from the path, for example "Root/Body/Head" becomes
            // "Body/Head".
            if (RemoveTopParent)
            {
                //remove very first parent, just use full paths as "children"
                if (path.Contains('/'))
                    path = path.Remove(0, path.IndexOf('/') + 1);
            }
            return path;
        }
    }
}
