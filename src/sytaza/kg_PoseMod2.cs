/*
 * Runs an in-game pose and scene editing overlay for a Unity game. At start it creates its folders
 * under streaming assets, loads plugin assemblies, sorts their types into chan, command and
 * condition lists, and then raises OnGameStart on the chans. Each frame Update reads hotkeys that
 * toggle a uGUI menu, fly a separate free camera that raycasts what it points at, or move the
 * player directly from input. The menu is one Canvas with ten Text rows whose text comes from the
 * kg_PoseModSubMenu that ShowMenu picks by name, while OnGUI draws debug text. Shared state lives
 * in static fields, so Labels and PoseModMenu exist only after CreateMenu has run. Helpers turn
 * setting and script text into bools, numbers, colors, vectors, scene objects and students, and
 * save or load a hierarchy's local transforms as text poses.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using System.Linq;
using System.Reflection;
using static sytaza.YanSim;

namespace sytaza
{
    /// <summary>
    /// State is kept in static fields so menus, plugins and helpers reach it without a reference.
    /// Start also stores the instance in Generic.PoseMod for the fly methods, which are instance
    /// methods.
    /// </summary>
    public class kg_PoseMod2 : MonoBehaviour
    {
        /// <summary>
        /// Number of label rows in the menu. LabelPositions and every submenu's Labels array are
        /// indexed from 0 to LabelCount - 1, so they need at least this many entries.
        /// </summary>
        public const int LabelCount = 10;
        public static GameObject Self;
        /// <summary>
        /// The plugin chan type whose ThisGameName matches the running game's data folder, or null
        /// when none matched; GetStudent calls into it.
        /// </summary>
        public static System.Type ThisGameType;
        /// <summary>
        /// Set to true in Start; OpenMenu does nothing while it is false.
        /// </summary>
        public static bool CanOpenMenu;
        public static GameObject NewMenuRoot;
        public static Transform NewMenu;
        public static Text[] Labels;
        public static string ListSelected;
        public static kg_PoseModMenu PoseModMenu;
        public static Color DefaultLabelColor;
        /// <summary>
        /// Filled by SelectCharacter and SelectEditObject. In free-camera mode, R also sets
        /// EditObjectRef to the object hit by the camera's forward ray.
        /// </summary>
        public static GameObject EditCharacter, EditObjectRef;
        /// <summary>
        /// Names of the collider, transform and rigidbody that the free camera's forward ray last
        /// hit, written by Update and drawn by OnGUI.
        /// </summary>
        public static string GUICollider, GUITransform, GUIRigidBody;
        public static bool FreeCam, Noclip;
        public static Transform EditTransform;
        public static GameObject SceneEditMenuRoot;
        public static Transform SceneEditMenu;
        public static bool OnLevelChangeEvent_Old = false;
        /// <summary>
        /// Backing field for FreeCamGM; Update treats it becoming null as the free camera having
        /// been destroyed.
        /// </summary>
        private static Transform _FreeCamGM;
        public static bool ShowGUI;
        /// <summary>
        /// Bounds for the random values that "?" yields in TryVector3 and TryColor.
        /// </summary>
        public static float FloatRangeMin, FloatRangeMax;
        public static int IntRangeMin, IntRangeMax;

        /// <summary>
        /// Types collected from plugin assemblies in Start, by exact class name or name prefix;
        /// events and values are looked up on them by reflection.
        /// </summary>
        public static List<Type> PoseModChan = new List<Type>();
        public static List<Type> PoseModCommands = new List<Type>();
        public static List<Type> PoseModConditions = new List<Type>();

        /// <summary>
        /// Vertical offsets of the ten label rows inside the menu panel. They run 20 apart from 100
        /// down to -60, then take a wider 40 step to -100 for the last row.
        /// </summary>
        public static int[] LabelPositions = new int[] { 100, 80, 60, 40, 20, 0, -20, -40, -60, -100 };

        /// <summary>
        /// Submenus that ShowMenu can switch to by their Name; the first entry is also the fallback
        /// of GetMenu.
        /// </summary>
        public static kg_PoseModSubMenu[] Menus = new kg_PoseModSubMenu[]
        {
            new PoseModMenus.menu_main(),new PoseModMenus.menu_crash(),new PoseModMenus.menu_list(),new PoseModMenus.menu_transform(),
            new PoseModMenus.menu_XYZ(),new PoseModMenus.menu_Color(),new PoseModMenus.menu_EditChars(),new PoseModMenus.menu_CustomizeCharacter(),
            new PoseModMenus.menu_EditPose(), new PoseModMenus.menu_AdvancedEdit(), new PoseModMenus.menu_ShapeEdit(), new PoseModMenus.menu_Stuff(),
            new PoseModMenus.menu_EditScene(), new PoseModMenus.menu_Screen()
        };
        /// <summary>
        /// Linear search by exact Name. An unknown name returns Menus[0] rather than null, so
        /// ShowMenu never gets a null submenu from here.
        /// </summary>
        public static kg_PoseModSubMenu GetMenu(string menu)
        {
            for (int i = 0; i < Menus.Length; i++)
            {
                if (Menus[i].Name == menu) return Menus[i];
            }
            return Menus[0];
        }

        /// <summary>
        /// Both folders end in a slash so callers can append relative paths directly, as Start does
        /// with "Cutscenes/ModScript".
        /// </summary>
        public static string Dir_PoseMod
        {
            get
            {
                return Application.streamingAssetsPath + "/PoseMod/";
            }
        }
        public static string Dir_PoseMode
        {
            get
            {
                return Application.streamingAssetsPath + "/PoseMode/";
            }
        }

        // Use this for initialization
        public void Start()
        {
            // Stored first so the static FlyWithCamera setter, which goes through Generic.PoseMod,
            // has an instance to call.
            Generic.PoseMod = this;
            CanOpenMenu = true;
            // CreateDirectory also makes missing parent folders and leaves existing folders and
            // their content in place, so these calls can repeat on every start.
            Directory.CreateDirectory(Dir_PoseMod + "Cutscenes/ModScript");
            Directory.CreateDirectory(Dir_PoseMod + "Bundles");
            Directory.CreateDirectory(Dir_PoseMod + "Sounds");
            Directory.CreateDirectory(Dir_PoseMod + "Poses");
            Directory.CreateDirectory(Application.streamingAssetsPath + "/Photographs");

            sytaza.LoadThem();
            sytaza.GetScenes();
            _UnityEngine.Assembly_UnityEngine._SceneManager._EventSceneLoaded();
            ThisGameType = null;

            // Loads one assembly and sorts its types by name. A type named exactly PoseModChan,
            // PoseModConditions or PoseModCommands joins that list, and names starting with
            // posemod_commands_ or posemod_conditions_ in any letter case also join the command or
            // condition list. Any exception is appended with its stack trace to "Failed
            // loading.txt" in the working directory; types added before the exception stay in the
            // lists.
            Action<string> loadPlugin = fileName =>
            {
                try
                {
                Assembly assembly = System.Reflection.Assembly.LoadFile(Path.GetFullPath(fileName));
                if (assembly != null)
                {
                    // Only the types of the first loaded module are examined.
                    Type[] types = assembly.GetLoadedModules()[0].GetTypes();
                    for (int t = 0; t < types.Length; t++)
                    {
                        switch (types[t].Name)
                        {
                            case "PoseModChan":
                                PoseModChan.Add(types[t]);
                                // Only the first chan whose ThisGameName matches becomes
                                // ThisGameType; later chans are still added to PoseModChan but not
                                // checked.
                                if (ThisGameType == null)
                                {
                                    MethodInfo method = types[t].GetMethod("ThisGameName");
                                    if (method != null)
                                    {
                                        // Takes the last folder of the data path. For a data path
                                        // ending in "SomeGame_Data", the suffix is removed and
                                        // "SomeGame" is compared with the string returned by the
                                        // static, parameterless ThisGameName.
                                        string[] splits = Application.dataPath.Replace("\\", "/").Split('/');
                                        string str = splits[splits.Length - 1];
                                        if (str.Contains("_Data"))
                                        {
                                            str = str.Replace("_Data", "");
                                            string thatGameStr = (string)method.Invoke(null, null);
                                            if (thatGameStr == str) ThisGameType = types[t];
                                        }
                                        else
                                        {
                                            sytaza.Log("Unable to detect game name.", "PoseModLog.txt");
                                        }
                                    }
                                }
                                break;
                            case "PoseModConditions":
                                PoseModConditions.Add(types[t]);
                                break;
                            case "PoseModCommands":
                                PoseModCommands.Add(types[t]);
                                break;
                        }
                        // These prefix checks run apart from the switch. A type named exactly
                        // PoseModCommands lacks the trailing underscore, so it is not added twice.
                        if (types[t].Name.ToLower().StartsWith("posemod_commands_")) PoseModCommands.Add(types[t]);
                        if (types[t].Name.ToLower().StartsWith("posemod_conditions_")) PoseModConditions.Add(types[t]);
                    }
                }
                else throw new Exception();
                }
                catch (Exception e)
                {
                    File.AppendAllText("Failed loading.txt", "Failed loading \"" + fileName + "\" file.\r\n" + e.Message + "\r\n" + e.StackTrace);
                }
            };
            // kg_PoseMod.dll is loaded before any pm_*.dll, so its chan comes first in
            // PoseModChan, which GetPoseModValue reads, and is the first candidate for
            // ThisGameType.
            if (File.Exists("kg_PoseMod.dll"))
            {
                loadPlugin("kg_PoseMod.dll");
            }
            // Searches the current working directory, not streaming assets, and passes only the
            // file name to loadPlugin, which resolves it against that same directory through
            // Path.GetFullPath.
            string[] pm_loads = Directory.GetFiles(@".", @"pm_*.dll");
            for(int i = 0; i < pm_loads.Length; i++)
            {
                string f = Path.GetFileName(pm_loads[i]);
                loadPlugin(f);
			}
            // Raised after all plugins are loaded so that every collected chan receives it.
            CallPoseModEvent("OnGameStart");
        }
        /// <summary>
        /// Created lazily on first read, with a kg_FreeCamRot component and its own Camera clipped
        /// from 0.01 to 100 units. StopFlyWithCam only deactivates it, so the same object is reused
        /// until it is destroyed, as on F10.
        /// </summary>
        public static Transform FreeCamGM
        {
            get
            {
                if (_FreeCamGM == null)
                {
                    _FreeCamGM = new GameObject("PoseMod_FreeCam", typeof(kg_FreeCamRot)).transform;
                    Camera cam = _FreeCamGM.gameObject.AddComponent<Camera>();
                    cam.nearClipPlane = .01f;
                    cam.farClipPlane = 100;
                }
                return _FreeCamGM;
            }
        }
        void OnGUI()
        {
            // Nothing is drawn unless the IMGUI module wrapper reports it is loaded; a credit
            // label covers the screen only while the menu object is active.
            if (_UnityEngine.Assembly_IMGUIModule.Loaded)
            {
                if (PoseModMenu != null)
                {
                    if (PoseModMenu.gameObject.activeSelf)
                    {
                        _UnityEngine.Assembly_IMGUIModule._GUI.color = Color.red;
                        _UnityEngine.Assembly_IMGUIModule._GUI.Label(
                            new Rect(0f, 0f, Screen.width, Screen.height),
                            "PoseMod by tortelor");
                    }
                }
                // Draws the position and Euler angles of Yan's transform in 20-pixel rows and, in
                // free-camera mode, the names from the last raycast below them.
                if (ShowGUI)
                {
                    _UnityEngine.Assembly_IMGUIModule._GUI.color = Color.red;
                    _UnityEngine.Assembly_IMGUIModule._GUI.Label(new Rect(0, 20, 1000, 20), "x " + Yan.transform.position.x);
                    _UnityEngine.Assembly_IMGUIModule._GUI.Label(new Rect(0, 40, 1000, 20), "y " + Yan.transform.position.y);
                    _UnityEngine.Assembly_IMGUIModule._GUI.Label(new Rect(0, 60, 1000, 20), "z " + Yan.transform.position.z);
                    _UnityEngine.Assembly_IMGUIModule._GUI.Label(new Rect(0, 80, 1000, 20), "rx " + Yan.transform.eulerAngles.x);
                    _UnityEngine.Assembly_IMGUIModule._GUI.Label(new Rect(0, 100, 1000, 20), "ry " + Yan.transform.eulerAngles.y);
                    _UnityEngine.Assembly_IMGUIModule._GUI.Label(new Rect(0, 120, 1000, 20), "rz " + Yan.transform.eulerAngles.z);
                    if (FreeCam)
                    {
                        _UnityEngine.Assembly_IMGUIModule._GUI.Label(new Rect(0, 160, 1000, 20), GUICollider);
                        _UnityEngine.Assembly_IMGUIModule._GUI.Label(new Rect(0, 180, 1000, 20), GUITransform);
                        _UnityEngine.Assembly_IMGUIModule._GUI.Label(new Rect(0, 200, 1000, 20), GUIRigidBody);
                    }
                }
            }
        }
        // Update is called once per frame
        public void Update()
        {
            // F10 tears down the free camera and the menu and lets the player move. Reading
            // FreeCamGM here builds a camera first if none exists, and then destroys it.
            if (Input.GetKeyUp(KeyCode.F10))
            {
                FreeCam = false;
                Noclip = false;
                Yan.CanMove = true;
                Destroy(FreeCamGM.gameObject);
                Destroy(NewMenuRoot);
            }
            if (Input.GetKeyUp(KeyCode.L))
            {
                // L loads LoadingScene from any level except SchoolScene.
                if (Application.loadedLevelName != "SchoolScene") _UnityEngine.Assembly_UnityEngine._SceneManager.LoadScene("LoadingScene");
            }
            if (FreeCam)
            {
                // If the camera object was destroyed while FreeCam is still true, the flags are
                // cleared here, and the null check below skips the raycast.
                if (_FreeCamGM == null)
                {
                    FreeCam = false;
                    Noclip = false;
                    Destroy(NewMenuRoot);
                }
                RaycastHit hit;
                // Casts from the camera along its forward axis with no distance limit against
                // layers 0 to 30, since int.MaxValue leaves only bit 31 clear.
                if (_FreeCamGM != null && Physics.Raycast(_FreeCamGM.position, _FreeCamGM.TransformDirection(Vector3.forward), out hit,
                    float.PositiveInfinity, int.MaxValue))
                {
                    try
                    {
                        GUICollider = hit.collider.name;
                    }
                    catch
                    {
                        GUICollider = "";
                    }
                    try
                    {
                        GUITransform = hit.transform.name;
                    }
                    catch
                    {
                        GUITransform = "";
                    }
                    // A hit object without a Rigidbody gives a null hit.rigidbody, so reading its
                    // name throws and the catch stores an empty string; the two blocks above fall
                    // back the same way.
                    try
                    {
                        GUIRigidBody = hit.rigidbody.name;
                    }
                    catch
                    {
                        GUIRigidBody = "";
                    }
                    // R only takes effect while the ray is hitting something.
                    if (Input.GetKeyUp(KeyCode.R))
                    {
                        EditObjectRef = hit.transform.gameObject;
                    }
                }
                if (Input.GetKeyUp(KeyCode.F))
                {
                    Generic.ScreenShot();
                }
                // Q deactivates the free camera and gives movement back to the player; the menu is
                // not reopened.
                if (Input.GetKeyUp(KeyCode.Q))
                {
                    StopFlyWithCam();
                }
            }
            else
            {
                // X builds the menu on first use, and CreateMenu opens it itself. After that, X
                // toggles the menu between open and closed.
                if (Input.GetKeyUp(KeyCode.X))
                {
                    if (NewMenuRoot == null)
                    {
                        CreateMenu();
                    }
                    else
                    {
                        if (NewMenuRoot.activeSelf) CloseMenu();
                        else OpenMenu();
                    }
                }
                // Moves the player each frame by the input axes rotated into the RPG camera's
                // orientation and divided by 3. Holding forward fully gives (0,0,1), which becomes
                // a third of a unit per frame along the camera's forward direction, including any
                // up or down tilt.
                if (Noclip)
                {
                        Generic.Player.transform.position += Yan.RPGCamera.transform.TransformDirection(
                        new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")))/3;
                }
            }
            // Called at the end of every frame, whatever the mode.
            _UnityEngine.Assembly_UnityEngine._SceneManager._EventSceneLoaded_Old();
        }

        /// <summary>
        /// Reads Settings.txt in the PoseMod folder as "Name:Value" lines. Each line's name is
        /// trimmed and lower-cased before comparing, so settingName must be given in lower case.
        /// The first match wins, and only the text between the first and second colon is used. The
        /// value is converted by ProcessParam using typeof(T).Name; a missing setting or a failed
        /// conversion yields default(T).
        /// </summary>
        public static T ReadSetting<T>(string settingName)
        {
            string settingsFile = Dir_PoseMod + "Settings.txt";
            if (File.Exists(settingsFile))
            {
                string[] lines = File.ReadAllLines(settingsFile);
                object retVal = null;
                lines.Any(arg1 => {
                    string[] parts = arg1.Split(':');
                    if (parts[0].Trim().ToLower() == settingName)
                    {
                        retVal = parts[1];
                        return true;
                    }
                    return false;
                });
                // default(T) here is null for string and transparent black (0,0,0,0) for Color.
                if (retVal == null) return default(T);
                try
                {
                    // Example: ReadSetting<Color>("menucolor") on the default file finds
                    // "MenuColor:1,.75,1,1". "Color" maps to the COLOR case, which gives Color(1,
                    // 0.75, 1, 1). A string type is not listed in ProcessParam and comes back
                    // unchanged.
                    retVal = ProcessParam(typeof(T).Name, (string)retVal, null);
                }
                catch
                {
                    return default(T);
                }
                return (T)retVal;
            }
            // When the file is missing, a default file is written and read once more. If writing
            // throws, or the file still does not exist, default(T) is returned, so the recursion
            // goes at most one level.
            try
            {
                File.WriteAllLines(settingsFile, new string[]{
                    "BackgroundImage:",
                    "PointerImage:PoseMod/Pointer.png",
                    "MenuColor:1,.75,1,1",
                    "TextColor:1,1,1,1",
                    "TextShadowColor:0,0,0,.25"
                });
            }
            catch
            {
                return default(T);
            }
            if (File.Exists(settingsFile))return ReadSetting<T>(settingName);
            return default(T);
        }

        /// <summary>
        /// The image a setting names, or null when it names none that exists.
        /// </summary>
        public static Sprite ReadSprite(string settingName)
        {
            // The setting is a path relative to streaming assets: the default
            // "PoseMod/Pointer.png" becomes streamingAssetsPath + "/PoseMod/Pointer.png".
            string ptrImg = ReadSetting<string>(settingName);
            if (ptrImg != null && ptrImg.IsValid())
            {
                ptrImg = Application.streamingAssetsPath + "/" + ptrImg;
                if (File.Exists(ptrImg))
                {
                    // The sprite rect is read after loading, so it takes whatever size the texture
                    // has then, with the pivot at the bottom-left corner.
                    Texture2D newTxt = new Texture2D(0, 0);
                    newTxt.LoadImage(ptrImg);
                    return Sprite.Create(newTxt, new Rect(0, 0, newTxt.width, newTxt.height), new Vector2(0, 0));
                }
            }
            return null;
        }
        /// <summary>
        /// Builds the whole menu: a screen-space overlay Canvas root, a 200x250 panel placed 260
        /// units right of centre, ten Text rows and a pointer image, with colors and images from
        /// settings. It ends by deactivating the root and calling OpenMenu, which activates it and
        /// shows the Main submenu.
        /// </summary>
        public static void CreateMenu()
        {
            NewMenuRoot = new GameObject();
            Canvas canvas = NewMenuRoot.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            NewMenu = NewMenuRoot.AddChild().transform;
            Image img = NewMenu.gameObject.AddComponent<Image>();
            img.color = ReadSetting<Color>("menucolor");
            img.sprite = ReadSprite("backgroundimage");
            img.rectTransform.sizeDelta = new Vector2(200, 250);
            img.transform.localPosition = new Vector3(260, 0, 0);
            NewMenu = img.transform;

            // The font is searched for in three places: first every loaded Font by name, then
            // components whose type is named UILabel through their trueTypeFont property, then
            // uGUI Text components. If Futura Condensed Medium is not found, the fallback is
            // allF[0] when at least two fonts are loaded; otherwise it is the first non-null font
            // met in the later searches.
            Labels = new Text[LabelCount];
            Font f = null;
            Font theReserveFont = null;
            bool fontFound = false;
            Font[] allF = Resources.FindObjectsOfTypeAll<Font>();
            for (int i = 0; i < allF.Length; i++)
            {
                if (allF[i].name == "Futura Condensed Medium")
                {
                    f = allF[i];
                    fontFound = true;
                    break;
                }
            }
            if (!fontFound)
            {
                if (allF.Length > 1) theReserveFont = allF[0];
                MonoBehaviour[] found = FindObjectsOfType<MonoBehaviour>()
                    .That(obj => obj.GetType().Name == "UILabel");
                for (int i = 0; i < found.Length; i++)
                {
                    f = (Font)found[i].GetPropertyValue("trueTypeFont");
                    if (f != null)
                    {
                        if (theReserveFont == null) theReserveFont = f;
                        if (f.name == "Futura Condensed Medium")
                        {
                            fontFound = true;
                            break;
                        }
                    }
                }
            }
            if (!fontFound)
            {
                Text[] foundTxt = FindObjectsOfType<Text>();
                for (int i = 0; i < foundTxt.Length; i++)
                {
                    f = foundTxt[i].font;
                    if (f != null)
                    {
                        if (theReserveFont == null) theReserveFont = f;
                        if (f.name == "Futura Condensed Medium")
                        {
                            fontFound = true;
                            break;
                        }
                    }
                }
            }
            // With no font at all, the method returns here, before the labels, the kg_PoseModMenu
            // component and the pointer are made.
            if (!fontFound)
            {
                if (theReserveFont != null)
                {
                    f = theReserveFont;
                }
                else return;
            }

            DefaultLabelColor = ReadSetting<Color>("textcolor");
            Color txtShadowColor = ReadSetting<Color>("textshadowcolor");
            // Each row is 200x20 at its LabelPositions height, with centred best-fit 18-point text
            // and a shadow; the "LABEL i" text is replaced by ShowMenu.
            for (int i = 0; i < LabelCount; i++)
            {
                GameObject label = NewMenu.gameObject.AddChild();
                Labels[i] = label.AddComponent<Text>();
                Labels[i].alignment = TextAnchor.MiddleCenter;
                Labels[i].rectTransform.sizeDelta = new Vector2(200, 20);
                Labels[i].transform.localPosition = new Vector3(0, LabelPositions[i], 0);
                Labels[i].font = f;
                Labels[i].fontSize = 18;
                Labels[i].resizeTextForBestFit = true;
                Labels[i].color = DefaultLabelColor;
                Shadow shadow = label.AddComponent<Shadow>();
                shadow.effectColor = txtShadowColor;
                Labels[i].text = "LABEL " + i;
            }
            PoseModMenu = NewMenuRoot.AddComponent<kg_PoseModMenu>();
            // Looked up before adding so that only one CanvasScaler ends up on the root;
            // ScaleWithScreenSize then scales the menu with the screen resolution.
            CanvasScaler scaler = NewMenuRoot.GetComponent<CanvasScaler>();
            if (scaler == null) scaler = NewMenuRoot.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;

            GameObject pointerRoot = NewMenu.gameObject.AddChild();
            Image Pointer = pointerRoot.AddComponent<Image>();
            Pointer.rectTransform.sizeDelta = new Vector2(20, 20);
            // The pointer starts 80 units left of the panel centre, level with the first row, and
            // kg_PoseModMenu receives its transform.
            Pointer.transform.localPosition = new Vector3(-80, LabelPositions[0], 0);
            PoseModMenu.Pointer = Pointer.transform;
            Pointer.sprite = ReadSprite("pointerimage");
            NewMenuRoot.SetActive(false);
            OpenMenu();
        }
        public void CreateMenu_v2()
        {
        }

        /// <summary>
        /// True only while the menu exists and its root is active.
        /// </summary>
        public bool PoseModV1MenuOpened
        {
            get
            {
                return NewMenuRoot != null && NewMenuRoot.activeSelf;
            }
        }
        /// <summary>
        /// Freezes the player, builds the menu if needed, resets the selection to the first row,
        /// shows Main and raises OnOpenMenu to the chans.
        /// </summary>
        public static void OpenMenu()
        {
            if ( CanOpenMenu)
            {
                Yan.CanMove = false;
                if (NewMenuRoot == null) CreateMenu();
                PoseModMenu.Selected = 0;
                NewMenuRoot.SetActive(true);
                ShowMenu("Main");
                CallPoseModEvent("OnOpenMenu");
            }
        }
        /// <summary>
        /// Needs a built menu, since it reaches NewMenuRoot and PoseModMenu directly. Player
        /// movement comes back only when Noclip is off. MenuID becomes "Close" and OnCloseMenu is
        /// raised.
        /// </summary>
        public static void CloseMenu()
        {
            if(!Noclip)Yan.CanMove = true;
            NewMenuRoot.SetActive(false);
            PoseModMenu.CurrentMenu = null;
            PoseModMenu.MenuID = "Close";
            CallPoseModEvent("OnCloseMenu");
        }
        /// <summary>
        /// MenuID is set before the switch, so "Close" and "None" are recorded too. "Close" hands
        /// over to CloseMenu, and "None" leaves labels and submenu as they are. Any other name goes
        /// through GetMenu, so an unknown one opens Menus[0]. Its ten labels are copied, colors are
        /// reset to DefaultLabelColor, and OnOpen runs before Refresh.
        /// </summary>
        public static void ShowMenu(string menu)
        {
            PoseModMenu.MenuID = menu;
            switch (menu)
            {
                case "Close":
                    CloseMenu();
                    return;
                case "None":
                    return;
            }
            PoseModMenu.CurrentMenu = GetMenu(menu);
            for (int i = 0; i < LabelCount; i++)
            {
                Labels[i].text = PoseModMenu.CurrentMenu.Labels[i];
                Labels[i].color = DefaultLabelColor;
            }
            PoseModMenu.CurrentMenu.OnOpen();
            PoseModMenu.Refresh();
        }
        /// <summary>
        /// Stores the items and callback and starts at the first item. The current MenuID is
        /// recorded as PrevMenu before ShowMenu overwrites it with "List", so the menu that was
        /// open before the list is kept.
        /// </summary>
        public static void ShowList(string[] stuff,kg_PoseModMenu._OnListSelect onSelect)
        {
            PoseModMenu.ListStuff = stuff;
            PoseModMenu.OnListSelect = onSelect;
            PoseModMenu.ListIndex = 0;
            PoseModMenu.PrevMenu = PoseModMenu.MenuID;
            ShowMenu("List");
        }
        /// <summary>
        /// EditTransform is set before switching, so it is already in place when the TransformMenu
        /// submenu's OnOpen runs.
        /// </summary>
        public static void ShowTransformMenu(Transform obj)
        {
            EditTransform = obj;
            ShowMenu("TransformMenu");
        }
        public static void SelectCharacter(GameObject obj)
        {
            EditCharacter = obj;
        }
        public static void SelectEditObject(GameObject obj)
        {
            EditObjectRef = obj;
        }

        /// <summary>
        /// Reading reports FreeCam. Setting goes through the instance in Generic.PoseMod, so it
        /// relies on Start having run.
        /// </summary>
        public static bool FlyWithCamera
        {
            get
            {
                return FreeCam;
            }
            set
            {
                if (value) Generic.PoseMod.FlyWithCam();
                else Generic.PoseMod.StopFlyWithCam();
            }
        }
        /// <summary>
        /// CloseMenu runs first and may set Yan.CanMove to true, which is why CanMove is set to
        /// false after it. The free camera starts at the RPG camera's position; its rotation is
        /// left as it was.
        /// </summary>
        public void FlyWithCam()
        {
            CloseMenu();
            FreeCam = true;
            Yan.CanMove = false;
            FreeCamGM.gameObject.SetActive(true);
            FreeCamGM.position = Yan.RPGCamera.transform.position;
        }
        /// <summary>
        /// Deactivates rather than destroys the camera, so FlyWithCam reuses it; the FreeCamGM
        /// getter creates one if none exists.
        /// </summary>
        public void StopFlyWithCam()
        {
            FreeCamGM.gameObject.SetActive(false);
            FreeCam = false;
            Yan.CanMove = true;
        }
        /// <summary>
        /// The file is found through Generic.GetFile from "Cutscenes/&lt;filename&gt;.txt", and a
        /// missing file does nothing. With keep, the cutscene component goes on Self; otherwise it
        /// goes on a new, unnamed GameObject.
        /// </summary>
        public static void StartCutscene(string filename, bool keep)
        {
            string fullpath = Generic.GetFile("Cutscenes/" + filename + ".txt");

            if (File.Exists(fullpath))
            {
                kg_CutsceneModule2 cm;
                if (keep)
                {
                    cm = Self.AddComponent<kg_CutsceneModule2>();
                }
                else
                {
                    GameObject newCompObj = new GameObject();
                    cm = newCompObj.AddComponent<kg_CutsceneModule2>();
                }
                cm.PlayCutscene(fullpath);
            }
        }
        /// <summary>
        /// Reads a static field by name from the first chan only; with no chans loaded it returns
        /// defaultValue.
        /// </summary>
        public static object GetPoseModValue(string name, object defaultValue = null)
        {
            if (PoseModChan.Count > 0)
                return PoseModChan[0].GetField(name).GetValue(PoseModChan);
            return defaultValue;
        }
        /// <summary>
        /// Invokes the static, parameterless method of this name on the chans. The empty catch
        /// means any exception from lookup or invocation never reaches the caller.
        /// </summary>
        public static void CallPoseModEvent(string name)
        {
            try
            {
                // Each chan is called on its own; one without this event method is passed over.
                PoseModChan.Broadcast(obj2 =>
                {
                    MethodInfo method = obj2.GetMethod(name);
                    if (method != null) method.Invoke(null, null);
                });
            }
            catch { }
        }
        public static void RunCommand(string command)
        {

        }

        /// <summary>
        /// Converts text to the type named by typename, matched case-insensitively, with or without
        /// its namespace. Bool, int and float use the framework TryParse, and unparseable text
        /// throws with a message naming the value. A type not listed returns theValue unchanged,
        /// which is how string settings pass through.
        /// </summary>
        public static object ProcessParam(string typename, string theValue, GameObject editObj = null)
        {
            switch (typename.ToUpperInvariant())
            {
                case "BOOLEAN":
                case "BOOL":
                case "SYSTEM.BOOLEAN":
                    bool bV;
                    if (bool.TryParse(theValue, out bV)) return bV;
                    else throw new Exception("Parameter :" + theValue + ": is not a valid BOOL.");
                case "INT32":
                case "INT":
                case "SYSTEM.INT32":
                    int iV;
                    if (int.TryParse(theValue, out iV)) return iV;
                    else throw new Exception("Parameter :" + theValue + ": is not a valid INT.");
                case "SINGLE":
                case "FLOAT":
                case "SYSTEM.SINGLE":
                    float fV;
                    if (float.TryParse(theValue, out fV)) return fV;
                    else throw new Exception("Parameter :" + theValue + ": is not a valid FLOAT.");
                // For colors and vectors, "?" gives random components between FloatRangeMin and
                // FloatRangeMax.
                case "COLOR":
                case "UNITYENGINE.COLOR":
                    Color cV;
                    if (TryColor(theValue, out cV)) return cV;
                    else throw new Exception("Parameter :" + theValue + ": is not a valid COLOR.");
                case "VECTOR3":
                case "UNITYENGINE.VECTOR3":
                    Vector3 vV;
                    if (TryVector3(theValue, out vV)) return vV;
                    else throw new Exception("Parameter :" + theValue + ": is not a valid VECTOR3.");
                case "QUATERNION":
                case "GAMEOBJECT":
                case "TRANSFORM":
                case "UNITYENGINE.GAMEOBJECT":
                case "UNITYENGINE.TRANSFORM":
                    // The first character picks the form: '<' starts a bracketed selector, '>'
                    // names a component type, and anything else is a plain name for
                    // GameObject.Find, which only finds active objects.
                    GameObject obj = null;
                    //<(type),(index or name)>
                    switch (theValue[0])
                    {
                        case '<':
                            // Trace "<1,true>Cube": fst is "1,true", the kind comes from
                            // sytaza.ToInt("1"), and the second item goes through sytaza.ToBool.
                            // Removing fst.Length + 2 characters strips the eight-character
                            // "<1,true>" and leaves "Cube".
                            string[] splits = theValue.Split('>');
                            string fst = splits[0].Remove(0, 1);
                            string[] splits2 = fst.Split(',');
                            bool notsingle = fst.Contains(",") ? sytaza.ToBool(splits2[1]) : false;
                            bool isNeg = fst[0] == '-';
                            int type = sytaza.ToInt(splits2[0], false, 0, 0);
                            theValue = theValue.Remove(0, fst.Length + 2);
                            switch (type)
                            {
                                // Kind 0 returns the editObj argument; a null editObj leads to the
                                // not-found exception below.
                                case 0:
                                    obj = editObj;
                                    break;
                                // Kind 1 looks up the remaining text as a name. With the second
                                // item set, Resources.FindObjectsOfTypeAll also covers inactive
                                // objects, and First throws when nothing matches; otherwise
                                // GameObject.Find covers active objects only.
                                case 1:
                                    if (notsingle)
                                    {
                                        obj = Resources.FindObjectsOfTypeAll<GameObject>().First(arg1 => arg1.name == theValue);
                                    }
                                    else
                                        obj = GameObject.Find(theValue);
                                    break;
                                // Any other kind is an index into the GameObject array, counted
                                // from the end when the selector starts with '-'. Where
                                // sytaza.ToInt reads the digits as 2, "<-2>" among 10 objects
                                // picks allObjs[8]. Kinds 0 and 1 are taken above, so without a
                                // minus sign only indexes from 2 up reach this branch.
                                default:
                                    GameObject[] allObjs;
                                    if (notsingle)
                                        allObjs = Resources.FindObjectsOfTypeAll<GameObject>();
                                    else
                                        allObjs = FindObjectsOfType<GameObject>();
                                    
                                    type = sytaza.ToInt(splits2[0].Replace("-", ""), true, 0, allObjs.Length);
                                    if (isNeg)
                                        obj = allObjs[allObjs.Length - type];
                                    else
                                        obj = allObjs[type];
                                    break;
                            }
                            break;
                        // ">TypeName" returns the object of the first component of that type. If
                        // Type.GetType fails, the type is taken from the first component that
                        // sytaza.AllOf returns.
                        case '>':
                            theValue = theValue.Remove(0, 1);
                            Type componentType = Type.GetType(theValue);
                            if (componentType == null)
                                componentType = sytaza.AllOf(theValue)[0].GetType();
                            obj = FindObjectOfType(componentType) is Component found ? found.gameObject : null;
                            break;
                        default:
                            obj = GameObject.Find(theValue);
                            break;
                    }
                    if (obj == null) {
                        throw new Exception("Object \"" + theValue + "\" not found!");
                    }
                    // A Transform gets the object's transform and a Quaternion its rotation.
                    if (typename.ToUpperInvariant() == "QUATERNION") return obj.transform.rotation;
                    if (typename.ToUpperInvariant().EndsWith("TRANSFORM")) return obj.transform;
                    return obj;
                // YAN_STUDENT returns the wrapper from GetStudent, and STUDENTSCRIPT returns its
                // StudentScript component; both throw when no student matches.
                case "YANSIM.YAN_STUDENT":
                case "YAN_STUDENT":
                    Yan_Student student = GetStudent(theValue);
                    if (student != null)
                        return student;
                    else
                        throw new Exception("Student \"" + theValue + "\" not found!");
                case "STUDENTSCRIPT":
                    Yan_Student scriptStudent = GetStudent(theValue);
                    MonoBehaviour studentScript = scriptStudent != null ? scriptStudent.StudentScript : null;
                    if (studentScript == null)
                        throw new Exception("Student \"" + theValue + "\" not found!");
                    return studentScript;
            }
            return theValue;
        }
        /// <summary>
        /// A numeric name is an index into the Students array read from StudentManagerScript
        /// through sytaza.GetValue, and it never falls back to the name search. "-1" parses as an
        /// int, the array index throws, and null is returned. Any other name is matched against
        /// each component from ThisGameType's YanSim_GetStudents, by GameObject name or by its Name
        /// field or property, and the first match is wrapped.
        /// </summary>
        public static Yan_Student GetStudent(string name)
        {
            object stdnt;
            Yan_Student yanstd = new Yan_Student();
            int nameIndex;
            if (int.TryParse(name, out nameIndex))
            {
                try
                {
                    stdnt = ((object[])sytaza.GetValue("StudentManagerScript", "Students"))[nameIndex];
                    yanstd.StudentScript = (MonoBehaviour)stdnt;
                    return yanstd;
                }
                catch
                {
                    return null;
                }
            }
            stdnt = null;
            Component[] all = sytaza.CallFrom<Component[]>(ThisGameType, "YanSim_GetStudents", null, null);
            for (int i = 0; i < all.Length; i++)
            {
                if (all[i].name == name || (string)all[i].GetFieldOrPropertyValue("Name") == name)
                {
                    stdnt = all[i];
                    break;
                }
            }
            if (stdnt != null)
            {
                yanstd.StudentScript = (MonoBehaviour)stdnt;
                return yanstd;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// The Texture overload casts with as, so a texture that is not a Texture2D arrives as
        /// null.
        /// </summary>
        public static Texture2D MergeTextures(Texture BackgroundTex, Texture TopTex)
        {
            return MergeTextures(BackgroundTex as Texture2D, TopTex as Texture2D);
        }
        /// <summary>
        /// Overlays TopTex onto a copy of BackgroundTex's pixels. Every top pixel with alpha above
        /// 0 replaces the background pixel outright, with no blending, so even alpha 1 of 255 wins.
        /// Pixels pair up by array index, so TopTex needs no more pixels than the background.
        /// </summary>
        public static Texture2D MergeTextures(Texture2D BackgroundTex, Texture2D TopTex)
        {
            Texture2D newTex = new Texture2D(BackgroundTex.width, BackgroundTex.height);
            Color32[] bkgCo = BackgroundTex.GetPixels32();
            Color32[] topCo = TopTex.GetPixels32();
            for (int i = 0; i < topCo.Length; i++)
                if (topCo[i].a != 0) bkgCo[i] = topCo[i];
            newTex.SetPixels32(bkgCo);
            newTex.Apply();
            return newTex;
        }
        /// <summary>
        /// "?" gives a random vector. Otherwise at least three comma-separated numbers are needed,
        /// and any after the third are ignored. "1,2.5,-3" gives (1, 2.5, -3), while "1,2" or
        /// "1,x,3" returns false with value left at zero.
        /// </summary>
        public static bool TryVector3(string v, out Vector3 value)
        {
            if (v == "?")
            {
                value = new Vector3(
                    UnityEngine.Random.Range(FloatRangeMin, FloatRangeMax),
                    UnityEngine.Random.Range(FloatRangeMin, FloatRangeMax),
                    UnityEngine.Random.Range(FloatRangeMin, FloatRangeMax)
                    );
                return true;
            }
            string[] vSplit = v.Split(',');
            if(vSplit.Length < 3)
            {
                value = Vector3.zero;
                return false;
            }
            value = Vector3.zero;
            float pX, pY, pZ;
            if (!float.TryParse(vSplit[0], out pX))
                return false;
            if (!float.TryParse(vSplit[1], out pY))
                return false;
            if (!float.TryParse(vSplit[2], out pZ))
                return false;
            value = new Vector3(pX, pY, pZ);
            return true;
        }
        /// <summary>
        /// Works like TryVector3 but takes an optional fourth alpha that defaults to 1, and a
        /// random "?" color is always opaque. "1,.75,1" gives (1, 0.75, 1, 1); on failure, value
        /// stays white.
        /// </summary>
        public static bool TryColor(string v, out Color value)
        {
            if (v == "?")
            {
                value = new Color(
                    UnityEngine.Random.Range(FloatRangeMin, FloatRangeMax),
                    UnityEngine.Random.Range(FloatRangeMin, FloatRangeMax),
                    UnityEngine.Random.Range(FloatRangeMin, FloatRangeMax),
                    1
                    );
                return true;
            }
            value = Color.white;
            string[] vSplit = v.Split(',');
            if (vSplit.Length < 3)
            {
                return false;
            }
            float pX, pY, pZ;
            float pA = 1;
            if (!float.TryParse(vSplit[0], out pX))
                return false;
            if (!float.TryParse(vSplit[1], out pY))
                return false;
            if (!float.TryParse(vSplit[2], out pZ))
                return false;
            if (vSplit.Length > 3)
            {
                if (!float.TryParse(vSplit[3], out pA))
                    return false;
            }
            value = new Color(pX, pY, pZ, pA);
            return true;
        }

        /// <summary>
        /// Writes one line per descendant of obj, inactive ones included, as
        /// path:localPosition:localEulerAngles:localScale. Index 0 of GetComponentsInChildren is
        /// obj's own transform, so the loop starts at 1 and entry 0 stays null, which is written as
        /// an empty first line.
        /// </summary>
        public static void SavePose(GameObject obj,string filename = null)
        {
            Transform[] all = obj.GetComponentsInChildren<Transform>(true);
            int count = all.Length;
            string[] saveThis = new string[count];
            for (int i = 1; i < count; i++)
            {
                saveThis[i] = all[i].TransformGetFullPath(true) + ':'
                    + all[i].localPosition.ToStr() + ':'
                    + all[i].localEulerAngles.ToStr() + ':'
                    + all[i].localScale.ToStr();
            }
            string fileToSaveTo = filename;
            // Without a usable filename, the first free Pose_N.txt is chosen: if Pose_0.txt and
            // Pose_1.txt exist, count ends at 2 and the pose goes to Pose_2.txt. count is reused
            // here after the array size was already fixed.
            if (filename == null || !filename.IsValid())
            {
                string dir = Dir_PoseMod + "Poses/Pose_";
                fileToSaveTo = dir + "0.txt";
                for (count = 0; File.Exists(fileToSaveTo); fileToSaveTo = dir + (++count).ToString() + ".txt") ;
            }
            File.WriteAllLines(fileToSaveTo, saveThis);
        }
        /// <summary>
        /// fileName is given without folder or extension, so "Pose_2" reloads the Pose_2.txt
        /// written by SavePose. Each line's path is looked up with Transform.Find under obj, so it
        /// is taken relative to that object, and paths not found are skipped. Values are local, so
        /// a pose applies to any object with the same hierarchy.
        /// </summary>
        public static void LoadPose(string fileName, GameObject obj)
        {
            string[] all = File.ReadAllLines(Dir_PoseMod + "Poses/" + fileName + ".txt");
            string[] fields;
            Transform chara = obj.transform;
            Transform found;
            for (int i = 0; i < all.Length; i++)
            {
                if (!all[i].IsValid())
                {
                    continue;
                }
                fields = all[i].Split(':');
                found = chara.Find(fields[0]);
                if (found != null)
                {
                    found.localPosition = fields[1].ToVector3();
                    found.localEulerAngles = fields[2].ToVector3();
                    found.localScale = fields[3].ToVector3();
                }
            }
        }
    }
}
