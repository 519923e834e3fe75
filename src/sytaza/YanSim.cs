/*
 * Wraps the game's scripts, which are looked up by type name, so the pose mod can read and change
 * the player, the students, prompts and the rooftop without compiling against them. Every member
 * goes through the reflection helpers imported from sytaza.sytaza. The static members on
 * YanSim and Yan reach the YandereScript by name, while Yan_Student and Yan_Prompt each hold one
 * script instance and send every field read and write through it. Yan's gameObject and transform
 * come from Generic.Player, so whatever object that class picked as the player is the one these
 * wrappers move. Values pass through object, so each typed getter casts to the type the game field
 * is expected to hold.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using static sytaza.sytaza;

namespace sytaza
{
    /// <summary>
    /// Static container for the wrappers; it keeps no state of its own, and only Yan's caches and
    /// the nested instances hold any.
    /// </summary>
    public static class YanSim
    {
        #region Yan_School
        /// <summary>
        /// Backed by a PlayerPrefs key rather than a game field, so the value persists between
        /// sessions and a read returns whatever was last saved, or 0 if the key was never set.
        /// </summary>
        public static float Atmosphere
        {
            get { return PlayerPrefs.GetFloat("SchoolAtmosphere"); }
            set
            {
                // The pref is written before SetAtmosphere runs, so the manager's method is called
                // with the new value already stored.
                PlayerPrefs.SetFloat("SchoolAtmosphere", value);
                sytaza.RunMethod("StudentManagerScript", "SetAtmosphere", null);
            }
        }
        public static void SetStudentLimit(int newLimit)
        {
            UnityEngine.Object[] Students = (UnityEngine.Object[])sytaza.GetValue("StudentManagerScript", "Students");
            // The new array keeps the element type of the manager's, so it can be written back.
            UnityEngine.Object[] resized = (UnityEngine.Object[])Array.CreateInstance(Students.GetType().GetElementType(), newLimit);
            Array.Copy(Students, resized, Math.Min(Students.Length, newLimit));
            sytaza.SetValue("StudentManagerScript", "Students", resized);
        }
        #endregion
        #region Yan
        public static void Yan_SetValue(this string theName, object value)
        {
            // The lambda receives the YandereScript component and sets theName on it; because this
            // is an extension on string, a call reads as "Reputation".Yan_SetValue(v).
            sytaza.Run("YandereScript", (Component obj) =>
            {
                sytaza.EditFieldAndProperty(obj, theName, value);
            });
        }
        public static object Yan_GetValue(this string theName)
        {
            return sytaza.Get("YandereScript", (Component obj) =>
            {
                // A property with the name is tried before a field, so the property wins when both
                // exist; when neither exists the result is null, which the typed getters in Yan
                // then cast.
                return
                    sytaza.GetProperty(obj, theName) is PropertyInfo a ? a.GetValue(obj, null) :
                    sytaza.GetField(obj, theName)    is FieldInfo a2 ? a2.GetValue(obj) : null;
            });
        }
        /// <summary>
        /// Typed views of the player: each property forwards to Yan_GetValue or Yan_SetValue with
        /// the game's member name, so a renamed game member breaks only the matching string here.
        /// </summary>
        public static class Yan
        {
            /// <summary>
            /// Filled by Generic.Player when more than one CharacterController exists, with every
            /// one whose object name is YANDERECHAN in any case.
            /// </summary>
            public static List<GameObject> _Yans;
            public static GameObject gameObject
            {
                // Delegates to Generic.Player, so assigning here replaces the cached player object
                // for every caller of either class.
                get { return Generic.Player.gameObject; }
                set { Generic.Player.gameObject = value; }
            }
            public static Transform transform { get => Generic.Player.transform; }
            /// <summary>
            /// A new wrapper is built on each read, around whatever CharacterAnimation holds at
            /// that moment.
            /// </summary>
            public static _UnityEngine.Assembly_AnimationModule._Animation animation { get => new _UnityEngine.Assembly_AnimationModule._Animation(sytaza.GetValue("YandereScript", "CharacterAnimation")); }
            public static SkinnedMeshRenderer renderer { get => (SkinnedMeshRenderer)sytaza.GetValue("YandereScript", "MyRenderer"); set => Yan_SetValue("MyRenderer", value); }
            public static float Reputation { get { return (float)Yan_GetValue("Reputation"); } set { Yan_SetValue("Reputation", value); } }
            public static float Sanity { get { return (float)Yan_GetValue("Sanity"); } set { Yan_SetValue("Sanity", value); } }
            public static Mesh NoTorsoMesh { get { return (Mesh)Yan_GetValue("NoTorsoMesh"); } set { Yan_SetValue("NoTorsoMesh", value); } }
            public static string IdleAnim { get { return (string)Yan_GetValue("IdleAnim"); } set { Yan_SetValue("IdleAnim", value); } }
            public static string WalkAnim { get { return (string)Yan_GetValue("WalkAnim"); } set { Yan_SetValue("WalkAnim", value); } }
            public static string RunAnim { get { return (string)Yan_GetValue("RunAnim"); } set { Yan_SetValue("RunAnim", value); } }
            public static int Schoolwear { get { return (int)Yan_GetValue("Schoolwear"); } set { Yan_SetValue("Schoolwear", value); } }
            public static Texture FaceTexture { get { return (Texture)Yan_GetValue("FaceTexture"); } set { Yan_SetValue("FaceTexture", value); } }
            public static Texture[] CasualTextures { get { return (Texture[])Yan_GetValue("CasualTextures"); } set { Yan_SetValue("CasualTextures", value); } }
            public static Texture[] UniformTextures { get { return (Texture[])Yan_GetValue("UniformTextures"); } set { Yan_SetValue("UniformTextures", value); } }
            public static GameObject[] Hairstyles { get { return (GameObject[])Yan_GetValue("Hairstyles"); } set { Yan_SetValue("Hairstyles", value); } }
            public static GameObject[] ClubAccessories { get { return (GameObject[])Yan_GetValue("ClubAccessories"); } set { Yan_SetValue("ClubAccessories", value); } }
            public static int Hairstyle { get { return (int)Yan_GetValue("Hairstyle"); } set { Yan_SetValue("Hairstyle", value); } }
            public static bool CanMove { get { return (bool)Yan_GetValue("CanMove"); } set { Yan_SetValue("CanMove", value); } }
            public static bool SanityBased { get { return (bool)Yan_GetValue("SanityBased"); } set { Yan_SetValue("SanityBased", value); } }
            public static GameObject _CinematicCamera;
            /// <summary>
            /// Cached after the first read, and Unity's overloaded == treats a destroyed object as
            /// null, so a destroyed camera triggers a fresh lookup. The setter writes only the game
            /// field, so the getter keeps returning the earlier cached object until it is destroyed
            /// or _CinematicCamera is cleared.
            /// </summary>
            public static GameObject CinematicCamera { get { if (_CinematicCamera == null) _CinematicCamera = (GameObject)Yan_GetValue("CinematicCamera"); return _CinematicCamera; } set { Yan_SetValue("CinematicCamera", value); } }
            public static MonoBehaviour _RPGCamera;
            /// <summary>
            /// Uses the same caching as CinematicCamera, and its setter likewise leaves the cache
            /// untouched.
            /// </summary>
            public static MonoBehaviour RPGCamera { get { if (_RPGCamera == null) _RPGCamera = (MonoBehaviour)Yan_GetValue("RPGCamera"); return _RPGCamera; } set { Yan_SetValue("RPGCamera", value); } }
            public static Transform Head { get { return (Transform)Yan_GetValue("Head"); } set { Yan_SetValue("Head", value); } }
            public static Transform LeftEye { get { return (Transform)Yan_GetValue("LeftEye"); } set { Yan_SetValue("LeftEye", value); } }
            public static Transform RightEye { get { return (Transform)Yan_GetValue("RightEye"); } set { Yan_SetValue("RightEye", value); } }
            /// <summary>
            /// Generic shortcut for members that have no typed property here; the cast unboxes, so
            /// T must match the stored type exactly: Get&lt;float&gt;("Sanity") works but
            /// Get&lt;double&gt;("Sanity") throws InvalidCastException.
            /// </summary>
            public static T Get<T>(string theName) { return (T)Yan_GetValue(theName); }
            /// <summary>
            /// A numeric string is used directly as the blend shape index, and any other string is
            /// looked up as a shape name on the shared mesh: "2" sets shape 2, while "Smile" sets
            /// whatever index the mesh gives that name.
            /// </summary>
            public static void SetShape(string index, float value)
            {
                var r = renderer;
                var i = !int.TryParse(index, out int _i) ? r.sharedMesh.GetBlendShapeIndex(index) : Convert.ToInt32(index);
                renderer.SetBlendShapeWeight(i, value);
            }
            public static void UpdateHair() { sytaza.RunMethod("YandereScript", "UpdateHair", null); }
            /// <summary>
            /// Unlike UpdateHair, SetUniform is reached with the instance and non-public binding
            /// flags passed explicitly.
            /// </summary>
            public static void SetUniform() { sytaza.RunMethod("YandereScript", "SetUniform", null, BindingFlags.Instance | BindingFlags.NonPublic); }
            public static bool Visible
            {
                // Only the body renderer is consulted; the hair, eyes and other parts the setter
                // switches are not checked.
                get => renderer.enabled;
                set
                {
                    renderer.enabled = value;
                    // Only the hair object at the current Hairstyle index is switched, and the
                    // other hairstyles keep their state.
                    Hairstyles[Hairstyle].SetActive(value);
                    LeftEye.gameObject.SetActive(value);
                    RightEye.gameObject.SetActive(value);
                    Get<Camera>("HeartCamera").enabled = value;
                    Get<GameObject>("Barcode").GetComponent<Renderer>().enabled = value;
                    ((SkinnedMeshRenderer)sytaza.GetFieldValue(Get<MonoBehaviour>("PantyAttacher"), "newRenderer")).enabled = value;
                }
            }
        }
        #region Yan_Student
        /// <summary>
        /// Wraps one StudentScript component and keeps no copies, so every property reads or writes
        /// the live script through reflection on each access.
        /// </summary>
        public class Yan_Student
        {
            public MonoBehaviour StudentScript;
            public Yan_Student() { }
            public Yan_Student(MonoBehaviour studentScript) { StudentScript = studentScript; }
            /// <summary>
            /// Finds the component by its type name; an object without one leaves StudentScript
            /// null.
            /// </summary>
            public Yan_Student(GameObject student) { StudentScript = (MonoBehaviour)student.GetComponent("StudentScript"); }

            public GameObject gameObject => StudentScript.gameObject;
            public Transform transform => StudentScript.transform;
            public string Name
            {
                get { return (string)sytaza.GetFieldOrPropertyValue(StudentScript, "Name"); }
                set { sytaza.EditFieldAndProperty(StudentScript, "Name", value); }
            }
            public SkinnedMeshRenderer renderer
            {
                get { return (SkinnedMeshRenderer)sytaza.GetFieldOrPropertyValue(StudentScript, "MyRenderer"); }
                set { sytaza.EditFieldAndProperty(StudentScript, "MyRenderer", value); }
            }
            public bool Male
            {
                get { return (bool)sytaza.GetFieldOrPropertyValue(StudentScript, "Male"); }
                set { sytaza.EditFieldAndProperty(StudentScript, "Male", value); }
            }
            public bool Teacher
            {
                get { return (bool)sytaza.GetFieldOrPropertyValue(StudentScript, "Teacher"); }
                set { sytaza.EditFieldAndProperty(StudentScript, "Teacher", value); }
            }
            public Texture CasualTexture
            {
                get { return (Texture)sytaza.GetFieldOrPropertyValue(StudentScript, "CasualTexture"); }
                set { sytaza.EditFieldAndProperty(StudentScript, "CasualTexture", value); }
            }
            public Texture SocksTexture
            {
                get { return (Texture)sytaza.GetFieldOrPropertyValue(StudentScript, "SocksTexture"); }
                set { sytaza.EditFieldAndProperty(StudentScript, "SocksTexture", value); }
            }
            public Texture UniformTexture
            {
                get { return (Texture)sytaza.GetFieldOrPropertyValue(StudentScript, "UniformTexture"); }
                set { sytaza.EditFieldAndProperty(StudentScript, "UniformTexture", value); }
            }
            public bool Indoors
            {
                get { return (bool)sytaza.GetFieldOrPropertyValue(StudentScript, "Indoors"); }
                set { sytaza.EditFieldAndProperty(StudentScript, "Indoors", value); }
            }
            public Transform CurrentDestination
            {
                get { return (Transform)sytaza.GetFieldOrPropertyValue(StudentScript, "CurrentDestination"); }
                set { sytaza.EditFieldAndProperty(StudentScript, "CurrentDestination", value); }
            }
            public Vector3 Pathfinding_destination
            {
                // Each Pathfinding_* property fetches the Pathfinding component from the student's
                // field on every access and then reads or writes the named member on it, so it
                // follows that field if the field is reassigned.
                get { return (Vector3)sytaza.GetFieldOrPropertyValue((MonoBehaviour)sytaza.GetFieldValue(StudentScript, "Pathfinding"), "destination"); }
                set { sytaza.EditFieldAndProperty((MonoBehaviour)sytaza.GetFieldValue(StudentScript, "Pathfinding"), "destination", value); }
            }
            public Transform Pathfinding_target
            {
                get { return (Transform)sytaza.GetFieldOrPropertyValue((MonoBehaviour)sytaza.GetFieldValue(StudentScript, "Pathfinding"), "target"); }
                set { sytaza.EditFieldAndProperty((MonoBehaviour)sytaza.GetFieldValue(StudentScript, "Pathfinding"), "target", value); }
            }
            public float Pathfinding_speed
            {
                get { return (float)sytaza.GetFieldOrPropertyValue((MonoBehaviour)sytaza.GetFieldValue(StudentScript, "Pathfinding"), "speed"); }
                set { sytaza.EditFieldAndProperty((MonoBehaviour)sytaza.GetFieldValue(StudentScript, "Pathfinding"), "speed", value); }
            }
            public float Pathfinding_maxSpeed
            {
                get { return (float)sytaza.GetFieldOrPropertyValue((MonoBehaviour)sytaza.GetFieldValue(StudentScript, "Pathfinding"), "maxSpeed"); }
                set { sytaza.EditFieldAndProperty((MonoBehaviour)sytaza.GetFieldValue(StudentScript, "Pathfinding"), "maxSpeed", value); }
            }
            public Transform Head
            {
                get { return (Transform)sytaza.GetFieldOrPropertyValue(StudentScript, "Head"); }
                set { sytaza.EditFieldAndProperty(StudentScript, "Head", value); }
            }
            public _UnityEngine.Assembly_AnimationModule._Animation animation { get => new _UnityEngine.Assembly_AnimationModule._Animation(sytaza.GetFieldOrPropertyValue(StudentScript, "CharacterAnimation")); }
            public string IdleAnim
            {
                get { return (string)sytaza.GetFieldOrPropertyValue(StudentScript, "IdleAnim"); }
                set { sytaza.EditFieldAndProperty(StudentScript, "IdleAnim", value); }
            }
            public string WalkAnim
            {
                get { return (string)sytaza.GetFieldOrPropertyValue(StudentScript, "WalkAnim"); }
                set { sytaza.EditFieldAndProperty(StudentScript, "WalkAnim", value); }
            }
            public string RunAnim
            {
                get { return (string)sytaza.GetFieldOrPropertyValue(StudentScript, "RunAnim"); }
                set { sytaza.EditFieldAndProperty(StudentScript, "RunAnim", value); }
            }
            public Transform[] Destinations
            {
                get { return (Transform[])sytaza.GetFieldOrPropertyValue(StudentScript, "Destinations"); }
                set { sytaza.EditFieldAndProperty(StudentScript, "Destinations", value); }
            }
            public int Phase
            {
                get { return (int)sytaza.GetFieldOrPropertyValue(StudentScript, "Phase"); }
                set { sytaza.EditFieldAndProperty(StudentScript, "Phase", value); }
            }
            /// <summary>
            /// Picks a hair array from the Cosmetic component. Male is checked first, so a male
            /// teacher gets MaleHair; only a non-male with Teacher set gets TeacherHair, and
            /// everyone else gets FemaleHair.
            /// </summary>
            public GameObject[] Hairstyles
            {
                get
                {
                    var Cosmetic = (MonoBehaviour)sytaza.GetFieldValue(StudentScript, "Cosmetic");
                    if ((bool)sytaza.GetFieldValue(StudentScript, "Male"))
                        return (GameObject[])sytaza.GetFieldValue(Cosmetic, "MaleHair");
                    else
                        return (bool)sytaza.GetFieldValue(StudentScript, "Teacher") ?
                            (GameObject[])sytaza.GetFieldValue(Cosmetic, "TeacherHair") :
                            (GameObject[])sytaza.GetFieldValue(Cosmetic, "FemaleHair");
                }
            }
            /// <summary>
            /// Chooses the accessory array in the same Male-then-Teacher order as Hairstyles.
            /// </summary>
            public GameObject[] Accessories
            {
                get
                {
                    var Cosmetic = (MonoBehaviour)sytaza.GetFieldValue(StudentScript, "Cosmetic");
                    if ((bool)sytaza.GetFieldValue(StudentScript, "Male"))
                        return (GameObject[])sytaza.GetFieldValue(Cosmetic, "MaleAccessories");
                    else
                        return (bool)sytaza.GetFieldValue(StudentScript, "Teacher") ?
                            (GameObject[])sytaza.GetFieldValue(Cosmetic, "TeacherAccessories") :
                            (GameObject[])sytaza.GetFieldValue(Cosmetic, "FemaleAccessories");
                }
            }
            /// <summary>
            /// Shared backing flag for EditMode and EditMode2, so reading either one reports
            /// whichever was set last.
            /// </summary>
            public bool _EditMode;
            /// <summary>
            /// Freezes the student while its scripts keep running: Stop and ClubActivity are set to
            /// the flag, and the pathfinder's canMove and canSearch to its inverse. True therefore
            /// halts both movement and path searches, and false sets them back to true.
            /// </summary>
            public bool EditMode
            {
                get => _EditMode;
                set
                {
                    _EditMode = value;
                    sytaza.EditFieldAndProperty(StudentScript, "Stop", _EditMode);
                    sytaza.EditFieldAndProperty(StudentScript, "ClubActivity", _EditMode);
                    sytaza.EditFieldAndProperty((MonoBehaviour)sytaza.GetFieldValue(StudentScript, "Pathfinding"), "canMove", !_EditMode);
                    sytaza.EditFieldAndProperty((MonoBehaviour)sytaza.GetFieldValue(StudentScript, "Pathfinding"), "canSearch", !_EditMode);
                }
            }
            /// <summary>
            /// A stronger freeze: after setting Stop, it disables the StudentScript and its
            /// Pathfinding component outright, so their Unity updates stop until the flag is set
            /// false again. ClubActivity and the pathfinder flags are left as they are.
            /// </summary>
            public bool EditMode2
            {
                get => _EditMode;
                set
                {
                    _EditMode = value;
                    sytaza.EditFieldAndProperty(StudentScript, "Stop", _EditMode);
                    StudentScript.enabled = !_EditMode;
                    ((MonoBehaviour)sytaza.GetFieldValue(StudentScript, "Pathfinding")).enabled = !_EditMode;
                }
            }
            public void Kill()
            {
            }
            /// <summary>
            /// BroadcastMessage calls GetDestinations on every component of this object and its
            /// children that defines it, not only on StudentScript.
            /// </summary>
            public void GetDestinations()
            {
                StudentScript.BroadcastMessage("GetDestinations");
            }
            public void ScheduleBlocks_destination(int index, string value) { }
            public void ScheduleBlocks_action(int index, string value) { }
            /// <summary>
            /// Resolves the index or name the same way as Yan.SetShape, applied to this student's
            /// MyRenderer.
            /// </summary>
            public void SetShape(string index, float value)
            {
                var r = renderer;
                var i = !int.TryParse(index, out int _i) ? r.sharedMesh.GetBlendShapeIndex(index) : Convert.ToInt32(index);
                renderer.SetBlendShapeWeight(i, value);
            }
            public void EmptyTorso()
            {
            }
            /// <summary>
            /// Calls the game's gender-specific uniform method by reflection, chosen from the Male
            /// field as it stands at the time of the call.
            /// </summary>
            public void SetTheUniform()
            {
                if (Male)
                    sytaza.GetMethod(StudentScript, "SetMaleUniform").Invoke(StudentScript, null);
                else
                    sytaza.GetMethod(StudentScript, "SetFemaleUniform").Invoke(StudentScript, null);
            }

            /// <summary>
            /// Wraps every object AllOf returns for StudentScript, keeping their order; each
            /// element must be a MonoBehaviour or the cast throws.
            /// </summary>
            public static Yan_Student[] GetAll()
            {
                var al = sytaza.AllOf("StudentScript");
                Yan_Student[] arr = new Yan_Student[al.Length];
                for (var i = 0; i < al.Length; i++) arr[i]=new Yan_Student((MonoBehaviour)al[i]);
                return arr;
            }
        }
        #endregion

        #region Yan_Prompt
        /// <summary>
        /// Wraps one PromptScript found on the given object by its type name.
        /// </summary>
        public class Yan_Prompt
        {
            MonoBehaviour TheScript;

            public Yan_Prompt(GameObject obj)
            {
                TheScript = (MonoBehaviour)obj.GetComponent("PromptScript");
            }

            /// <summary>
            /// Goes through Unity's MonoBehaviour.Invoke with zero delay, which schedules Hide by
            /// name instead of running it inside this statement.
            /// </summary>
            public void Hide() { TheScript.Invoke("Hide", 0f); }
            public bool enabled { get { return TheScript.enabled; } set { TheScript.enabled = value; } }
            /// <summary>
            /// The getter uses GetFieldValue, but the setter reflects the field directly and
            /// assigns the array reference, so the game then holds the caller's array.
            /// </summary>
            public bool[] HideButton { get => (bool[])sytaza.GetFieldValue(TheScript, "HideButton"); set => sytaza.GetField(TheScript, "HideButton").SetValue(TheScript, value); }
        }
        #endregion
        #region Yan_School_RooftopScript
        /// <summary>
        /// Read-only lookups of two objects on the game's RooftopScript, fetched again on every
        /// access.
        /// </summary>
        public static class Yan_RooftopScript
        {
            public static GameObject Fence { get => (GameObject)sytaza.GetValue("RooftopScript", "Fence"); }
            public static GameObject Railing { get => (GameObject)sytaza.GetValue("RooftopScript", "Railing"); }
        }
        #endregion
        #endregion
    }
}
