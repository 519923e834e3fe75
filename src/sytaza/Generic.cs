/*
 * Shared helpers for the pose mod: finding condition methods by name, resolving files across three
 * folders, saving screenshots without overwriting, and setting blend shapes on a named character.
 * Player finds and caches the character the user controls, and YanSim.Yan builds on that cache, so
 * this choice decides which object every player wrapper changes. SetShape falls through from
 * students, to the player, to any scene object with that name. kg_cutsceneMacro only carries a
 * macro's name, commands and parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using _UnityEngine;

namespace sytaza
{
    public static class Generic
    {
        static public kg_PoseMod2 PoseMod;
        #region Condition
        /// <summary>
        /// Resolves a dotted name such as "Outer.Inner.check": each segment before the last names a
        /// nested type under type, and the last is lower-cased and compared exactly against method
        /// names. A method qualifies when it has no more than paramsLen parameters, and the first
        /// match in GetMethods order is returned, or null when none qualifies.
        /// </summary>
        public static MethodInfo GetCondition2(Type type, string methodName, int paramsLen)
        {
            Type type2 = type;
            string[] methodsSplit = methodName.Trim().Split('.');
            int num;
            for (num = 0; num < methodsSplit.Length - 1; num++)
            {
                type2 = type2.GetNestedType(methodsSplit[num]);
            }
            string lastSplit = methodsSplit[num].ToLower();
            string fixedLastSplit = lastSplit.Replace(".", "__");

            var theTypeMethods = type2.GetMethods();
            var theMethods = new List<MethodInfo>();
            for (var i = 0; i < theTypeMethods.Length; i++)
            {
                if (theTypeMethods[i].Name == fixedLastSplit)
                {
                    var theParameters = theTypeMethods[i].GetParameters();
                    if (!(paramsLen < theParameters.Length)) theMethods.Add(theTypeMethods[i]);
                }
            }

            if (theMethods.Count == 0) return null;
            else return theMethods[0];
        }
        /// <summary>
        /// Searches the registered condition types in list order, with dots turned into double
        /// underscores, so "a.b" finds a public method named a__b. The first type that has such a
        /// method wins, and null means none did.
        /// </summary>
        public static MethodInfo GetCondition(string name)
        {
            MethodInfo mi = null;
            for (int i = 0; i < kg_PoseMod2.PoseModConditions.Count; i++)
            {
                mi = kg_PoseMod2.PoseModConditions[i].GetMethod(name.Replace(".", "__"));
                if (mi != null)
                {
                    break;
                }
            }

            return mi;
        }
        #endregion #Condition
        /// <summary>
        /// Tries the mod folder, then the second folder, then StreamingAssets, and returns the
        /// first path that exists. The first two are joined with no separator, so their values must
        /// end with one, while StreamingAssets gets a slash added. A file missing from all three
        /// throws.
        /// </summary>
        public static string GetFile(string str)
        {
            string dirA = kg_PoseMod2.Dir_PoseMod + str;
            if (File.Exists(dirA)) return dirA;

            dirA = kg_PoseMod2.Dir_PoseMode + str;
            if (File.Exists(dirA)) return dirA;

            dirA = Application.streamingAssetsPath + "/" + str;
            if (File.Exists(dirA)) return dirA;

            throw new Exception("File \"" + str + "\" not found.");
        }
        /// <summary>
        /// Takes the lowest free number: with PoseMod_0.png and PoseMod_1.png present, it writes
        /// PoseMod_2.png. The scan starts at 0 on every call, so a gap left by a deleted file is
        /// filled before any higher number is used.
        /// </summary>
        public static void ScreenShot()
        {
            int index = 0;
            while (true)
            {
                string name = Application.streamingAssetsPath + "/Photographs/PoseMod_" + index++ + ".png";
                if (!File.Exists(name))
                {
                    Assembly_ScreenCaptureModule.CaptureScreenshot(name);
                    break;
                }
            }
        }
        /// <summary>
        /// Checks in order for a student named person, then the player for "yan" or "yanderechan"
        /// in any case, then a scene object of that name whose own SkinnedMeshRenderer takes the
        /// shape. Children are not searched, and when nothing matches the call does nothing.
        /// </summary>
        public static void SetShape(string person, string index, float value)
        {
            var student = kg_PoseMod2.GetStudent(person);
            if (student == null)
            {
                string lowerName = person.ToLower();
                if (lowerName == "yanderechan" || lowerName == "yan")
                {
                    YanSim.Yan.SetShape(index, value);
                }
                else
                {
                    var go = GameObject.Find(person);
                    if (go != null)
                    {
                        var s = go.GetComponent<SkinnedMeshRenderer>();
                        if (s != null)
                        {
                            var shapeIndex = !int.TryParse(index, out int _i) ? s.sharedMesh.GetBlendShapeIndex(index) : Convert.ToInt32(index);
                            s.SetBlendShapeWeight(shapeIndex, value);
                        }
                    }
                }
            }
            else
            {
                student.SetShape(index, value);
            }
                
        }
        public static class Player
        {
            static GameObject m_gameObject = null;

            /// <summary>
            /// Assigning the property to itself runs the getter once, which performs the detection
            /// below and caches its result.
            /// </summary>
            internal static void Init()
            {
                gameObject = gameObject;
            }

            public static bool Valid => gameObject != null;
            public static GameObject gameObject
            {
                get
                {
                    // Unity's overloaded == makes a destroyed cached object count as null, so
                    // detection runs again after the object is gone.
                    if (m_gameObject == null)
                    {
                        var cc = UnityEngine.GameObject.FindObjectsOfType<CharacterController>();
                        // A single CharacterController is taken as the player without any name
                        // check; with none there is no player.
                        if (cc.Length < 2)
                        {
                            m_gameObject = cc.Length == 1 ? cc[0].gameObject : null;
                        }
                        else
                        {
                            YanSim.Yan._Yans = new List<GameObject>();
                            for (var i = 0; i < cc.Length; i++) if (cc[i].gameObject.name.ToUpperInvariant()=="YANDERECHAN") YanSim.Yan._Yans.Add(cc[i].gameObject);
                            // More than one object named YANDERECHAN writes a report file to the
                            // working directory, and the code then still takes the first one
                            // below.
                            if (YanSim.Yan._Yans.Count > 1)
                            {
                                System.IO.File.WriteAllText("PoseMod instability error.txt",
                                    "Instability error number 1 detected. Please report along with game build version.\r\n");
                            
                            } else if (YanSim.Yan._Yans.Count == 0)
                            {
                                // When no object has that name, the Player tag is preferred, then
                                // the first enabled CharacterController.
                                var tagged = GameObject.FindGameObjectWithTag("Player");
                                if (tagged != null)
                                {
                                    m_gameObject = tagged;
                                    return m_gameObject;
                                }

                                for (var i = 0; i < cc.Length; i++) if (cc[i].enabled)
                                    {
                                        m_gameObject = cc[i].gameObject;
                                        return m_gameObject;
                                    }
                            }
                            
                            m_gameObject = YanSim.Yan._Yans.Count > 0 ? YanSim.Yan._Yans[0] : null;

                        }
                    }
                    return m_gameObject;
                }
                // Replaces the cached player without checks; assigning null makes the next read
                // run detection again.
                set { m_gameObject = value; }
            }
            public static Transform transform => gameObject.transform;
            public static _UnityEngine.Assembly_AnimationModule._Animation animation
            {
                get
                {
                    // GetComponentInChildren also checks the object itself, so the name lookup
                    // below runs only when no component of the wrapped type exists anywhere in the
                    // hierarchy. The getter returns null when both lookups fail.
                    var Yan_animation = gameObject.GetComponentInChildren(_UnityEngine.Assembly_AnimationModule._Animation.TheType);
                    if (Yan_animation != null)
                        return new _UnityEngine.Assembly_AnimationModule._Animation(Yan_animation);
                    else
                    {
                        Yan_animation = gameObject.GetComponent("Animation");
                        if (Yan_animation != null)
                            return new _UnityEngine.Assembly_AnimationModule._Animation(Yan_animation);
                        else
                            return null;
                    }
                }
            }
            /// <summary>
            /// Returns the first SkinnedMeshRenderer in the hierarchy, searched again on every
            /// access; it need not be the renderer YanSim.Yan.renderer reads from the game script.
            /// </summary>
            public static SkinnedMeshRenderer renderer => gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
        }
    }
    /// <summary>
    /// Plain holder for a cutscene macro; the constructor keeps the given list and array by
    /// reference, so later edits by the caller show up here.
    /// </summary>
    public class kg_cutsceneMacro
    {
        public string Name;
        public List<string> Commands;
        public string[] Parameters;

        public kg_cutsceneMacro(string name, List<string> commands, string[] parameters)
        {
            Name = name;
            Commands = commands;
            Parameters = parameters;
        }
    }
}
