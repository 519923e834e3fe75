/*
 * Defines the pose mod's on-screen menus, each a nested kg_PoseModSubMenu subclass whose
 * constructor sets a Name and ten button captions and whose overridden Func, LeftFunc and
 * RightFunc handlers do the work. Navigation goes through kg_PoseMod2.ShowMenu, and every string
 * passed to it here matches a Name set in this file; each Close either returns to a parent menu or
 * calls CloseMenu. Many menus use OnOpen to write live values into kg_PoseMod2.Labels. Pickers are
 * built with kg_PoseMod2.ShowList, which takes an array of strings and a callback given the chosen
 * index and text. The shared XYZ, Color and ShapeEdit editors get their target and behaviour
 * through static fields, which callers must fill before showing the menu.
 */
using _UnityEngine;
using System;
using static sytaza.YanSim;
using UnityEngine.UI;
using UnityEngine;
using System.Reflection;
using System.Collections.Generic;
using System.IO;
namespace sytaza
{
    /// <summary>
    /// Static container only; each nested class is one menu screen.
    /// </summary>
    public static class PoseModMenus
    {
        /// <summary>
        /// Root menu, linking to the four editing menus and the free camera.
        /// </summary>
        public class menu_main : kg_PoseModSubMenu
        {
            /// <summary>
            /// Throughout this file the caption at Labels[n] goes with handler Func(n+1), and
            /// Labels[9] goes with the menu's Close; blank captions mark buttons that have no
            /// handler here.
            /// </summary>
            public menu_main()
            {
                Name = "Main";
                Labels[0] = "Edit Characters";
                Labels[1] = "Advanced Edit";
                Labels[2] = "Edit Scene";
                Labels[3] = "Stuff";
                Labels[4] = "Fly with Camera";
                Labels[5] = "";
                Labels[6] = "";
                Labels[7] = "";
                Labels[8] = "";
                Labels[9] = "Leave";
            }
            /// <summary>
            /// Leaving the root menu closes the mod's menu entirely instead of going to a parent.
            /// </summary>
            public override void Close()
            {
                kg_PoseMod2.CloseMenu();
            }
            public override void Func1() { kg_PoseMod2.ShowMenu("EditChars"); }
            public override void Func2() { kg_PoseMod2.ShowMenu("AdvancedEdit"); }
            public override void Func3() { kg_PoseMod2.ShowMenu("EditScene"); }
            public override void Func4() { kg_PoseMod2.ShowMenu("Stuff"); }
            /// <summary>
            /// Only turns the free camera on; nothing in this menu turns it off again.
            /// </summary>
            public override void Func5() { kg_PoseMod2.FlyWithCamera = true; }
        }
        /// <summary>
        /// Only Close is overridden, so the nine "Crash" captions keep the base class's handlers.
        /// </summary>
        public class menu_crash : kg_PoseModSubMenu
        {
            public menu_crash()
            {
                Name = "Crash";
                Labels[0] = Labels[1] = Labels[2] = Labels[3] = Labels[4] = Labels[5] = Labels[6] = Labels[7] = Labels[8] = "Crash";
                Labels[9] = "Close";
            }
            public override void Close() { kg_PoseMod2.CloseMenu(); }

        }

        /// <summary>
        /// Scrolling list used by kg_PoseMod2.ShowList: row 0 scrolls up, rows 1 to 7 show seven
        /// entries starting at PoseModMenu.ListIndex, and row 8 scrolls down.
        /// </summary>
        public class menu_list : kg_PoseModSubMenu
        {
            public menu_list()
            {
                Name = "List";

                // Captions 1 to 7 are left unset because ListRefresh fills those rows with list
                // entries.
                Labels[0] = "UP";
                Labels[8] = "DOWN";
                Labels[9] = "Close";
            }
            /// <summary>
            /// Redraws the visible rows from ListStuff and ListIndex each time the list is shown.
            /// </summary>
            public override void OnOpen()
            {
                kg_PoseMod2.PoseModMenu.ListRefresh();
            }
            /// <summary>
            /// Returns to whichever menu opened the list, recorded in PoseModMenu.PrevMenu, instead
            /// of a fixed parent.
            /// </summary>
            public override void Close()
            {
                kg_PoseMod2.ShowMenu(kg_PoseMod2.PoseModMenu.PrevMenu);
            }
            /// <summary>
            /// Scrolls up one entry and redraws the seven rows.
            /// </summary>
            public override void Func1()
            {
                kg_PoseMod2.PoseModMenu.ListIndex -= 1;
                // Wraps to the last start index that still fills seven rows: with 20 entries that
                // is 13, so rows show entries 13..19. Lists shorter than seven wrap to 0.
                if (kg_PoseMod2.PoseModMenu.ListIndex < 0) kg_PoseMod2.PoseModMenu.ListIndex = Math.Max(kg_PoseMod2.PoseModMenu.ListStuff.Length - 7, 0);
                kg_PoseMod2.PoseModMenu.ListRefresh();
            }
            /// <summary>
            /// Scrolls down one entry and wraps to the top once the window would run past the end.
            /// </summary>
            public override void Func9()
            {
                kg_PoseMod2.PoseModMenu.ListIndex += 1;
                // With 20 entries the highest start is 13, so a step from 13 to 14 wraps to 0.
                // With five entries the limit is -2, so every step down lands on 0.
                if (kg_PoseMod2.PoseModMenu.ListIndex > kg_PoseMod2.PoseModMenu.ListStuff.Length - 7) kg_PoseMod2.PoseModMenu.ListIndex = 0;
                kg_PoseMod2.PoseModMenu.ListRefresh();
            }
            /// <summary>
            /// Passes the row number, 0 to 6, on to PoseModMenu.Select, which maps it to an entry
            /// and runs the callback given to ShowList.
            /// </summary>
            public void Select(int index)
            {

                kg_PoseMod2.PoseModMenu.Select(index);
            }
            /// <summary>
            /// Buttons 2 to 8 select rows 0 to 6 in turn.
            /// </summary>
            public override void Func2()
            {
                Select(0);
            }
            public override void Func3()
            {
                Select(1);
            }
            public override void Func4()
            {
                Select(2);
            }
            public override void Func5()
            {
                Select(3);
            }
            public override void Func6()
            {
                Select(4);
            }
            public override void Func7()
            {
                Select(5);
            }
            public override void Func8()
            {
                Select(6);
            }
        }
        /// <summary>
        /// Opens the XYZ editor on kg_PoseMod2.EditTransform for rotation, scale or position, and
        /// can also duplicate the object or move it to the player.
        /// </summary>
        public class menu_transform : kg_PoseModSubMenu
        {
            /// <summary>
            /// Value of the chosen property when its editor opened; the Reset callback writes it
            /// back. It is shared by all three properties, so it holds whichever was opened last.
            /// </summary>
            public static Vector3 OrgVal;
            public menu_transform()
            {
                Name = "TransformMenu";
                Labels[0] = "Rotation";
                Labels[1] = "Scale";
                Labels[2] = "Position";
                Labels[3] = "Duplicate";
                Labels[4] = "Place";
                Labels[5] = "";
                Labels[6] = "";
                Labels[7] = "";
                Labels[8] = "";
                Labels[9] = "Close";
            }

            public override void Close()
            {
                kg_PoseMod2.CloseMenu();
            }
            /// <summary>
            /// Stores the three callbacks in menu_XYZ's static fields before showing it, because
            /// its buttons call them and nothing else passes them on.
            /// </summary>
            public void OpenXYZMenu(menu_XYZ._Used onUse, Action reset, Action clear)
            {
                menu_XYZ.Used = onUse;
                menu_XYZ.Reset = reset;
                menu_XYZ.Clear = clear;
                // Shown last, so that OnOpen's RefreshMenu already sees the new EditField and
                // callbacks.
                kg_PoseMod2.ShowMenu("XYZ");
            }
            /// <summary>
            /// Does nothing if no transform is being edited.
            /// </summary>
            public override void Func1()
            {
                if (kg_PoseMod2.EditTransform != null)
                {
                    // Taken before any change so Reset can restore the angles the editor started
                    // from.
                    OrgVal = kg_PoseMod2.EditTransform.localEulerAngles;
                    // Looked up by name on the transform's runtime type; menu_XYZ.RefreshMenu uses
                    // this PropertyInfo to read the vector it shows.
                    menu_XYZ.EditField = kg_PoseMod2.EditTransform.GetType().GetProperty("localEulerAngles");
                    OpenXYZMenu((incVal) =>
                    {
                        // Each press adds a one-axis step, for example (0, 0.05, 0), to the
                        // current local angles.
                        kg_PoseMod2.EditTransform.localEulerAngles += incVal;
                    }, () =>
                    {
                        kg_PoseMod2.EditTransform.localEulerAngles = OrgVal;
                    }, () =>
                    {
                        // Clear zeroes the rotation, while Reset goes back to OrgVal.
                        kg_PoseMod2.EditTransform.localEulerAngles = new Vector3(0, 0, 0);
                    });
                }
                return;

            }
            public override void Func2()
            {
                if (kg_PoseMod2.EditTransform != null)
                {
                    OrgVal = kg_PoseMod2.EditTransform.localScale;
                    // Set before OpenXYZMenu for the same reason as in Func1, so the labels show
                    // the scale.
                    menu_XYZ.EditField = kg_PoseMod2.EditTransform.GetType().GetProperty("localScale");
                    OpenXYZMenu((incVal) =>
                    {
                        kg_PoseMod2.EditTransform.localScale += incVal;
                    }, () =>
                    {
                        kg_PoseMod2.EditTransform.localScale = OrgVal;
                    }, () =>
                    {
                        // Scale clears to (1, 1, 1), the neutral scale, not to zero.
                        kg_PoseMod2.EditTransform.localScale = new Vector3(1, 1, 1);
                    });
                }
            }
            /// <summary>
            /// Position editor, relative to the parent because it uses localPosition; Clear moves
            /// the object to its parent's origin.
            /// </summary>
            public override void Func3()
            {
                if (kg_PoseMod2.EditTransform != null)
                {
                    OrgVal = kg_PoseMod2.EditTransform.localPosition;
                    menu_XYZ.EditField = kg_PoseMod2.EditTransform.GetType().GetProperty("localPosition");
                    OpenXYZMenu((incVal) =>
                    {
                        kg_PoseMod2.EditTransform.localPosition += incVal;
                    }, () =>
                    {
                        kg_PoseMod2.EditTransform.localPosition = OrgVal;
                    }, () =>
                    {
                        kg_PoseMod2.EditTransform.localPosition = new Vector3(0, 0, 0);
                    });
                }
            }
            /// <summary>
            /// Unity's Instantiate makes the copy with the original's position and rotation and a
            /// name ending in "(Clone)"; the copy is not selected.
            /// </summary>
            public override void Func4()
            {

                GameObject.Instantiate(kg_PoseMod2.EditTransform.gameObject);
            }
            /// <summary>
            /// Sets the world position, not the local one, to the player's position.
            /// </summary>
            public override void Func5()
            {
                kg_PoseMod2.EditTransform.position = Generic.Player.transform.position;
            }
        }
        /// <summary>
        /// Shared Vector3 editor: three axis rows with left and right steps, a step size row, and
        /// Reset and Clear buttons that call the actions the opener supplied.
        /// </summary>
        public class menu_XYZ : kg_PoseModSubMenu
        {
            /// <summary>
            /// Step size per press. It is static, so it carries over between openings and between
            /// properties.
            /// </summary>
            public static float Amount = 0.05f;
            /// <summary>
            /// Signature of the callback that applies one step, given as a vector with a single
            /// non-zero axis.
            /// </summary>
            public delegate void _Used(Vector3 incVal);
            public static _Used Used;
            public static Action Clear;
            public static Action Reset;
            /// <summary>
            /// Property read back for display; it must be set before the menu opens, since
            /// RefreshMenu reads it on EditTransform.
            /// </summary>
            public static System.Reflection.PropertyInfo EditField;
            public menu_XYZ()
            {
                Name = "XYZ";
                Labels[0] = "X";
                Labels[1] = "Y";
                Labels[2] = "Z";
                Labels[3] = "Amount";
                Labels[4] = "Reset";
                Labels[5] = "Clear";
                Labels[6] = "";
                Labels[7] = "";
                Labels[8] = "";
                Labels[9] = "Close";
            }

            public override void Close()
            {
                kg_PoseMod2.CloseMenu();
            }
            public override void OnOpen()
            {
                RefreshMenu();
            }
            /// <summary>
            /// Builds the step vector for one axis and hands it to Used, then redraws. With Amount
            /// 0.05, Use(false, 1) passes (0, -0.05, 0).
            /// </summary>
            public static void Use(bool increase, short letter)
            {
                Vector3 incVal;

                switch (letter)
                {
                    case 0:
                        // The sign comes from increase, so the left button subtracts Amount and
                        // the right one adds it.
                        incVal = new Vector3(increase ? Amount : -Amount, 0, 0);
                        break;
                    case 1:
                        incVal = new Vector3(0, increase ? Amount : -Amount, 0);
                        break;
                    case 2:
                        incVal = new Vector3(0, 0, increase ? Amount : -Amount);
                        break;
                    // Letters other than 0, 1 and 2 pass a zero vector; the buttons here only pass
                    // 0, 1 or 2.
                    default:
                        incVal = new Vector3(0, 0, 0);
                        break;
                }

                // Used comes from the opener, so it decides what the step does to the object.
                Used(incVal);
                RefreshMenu();
            }
            public override void LeftFunc1()
            {
                Use(false, 0);
            }
            public override void RightFunc1()
            {
                Use(true, 0);
            }
            public override void LeftFunc2()
            {
                Use(false, 1);
            }
            public override void RightFunc2()
            {
                Use(true, 1);
            }
            public override void LeftFunc3()
            {
                Use(false, 2);
            }
            public override void RightFunc3()
            {
                Use(true, 2);
            }
            /// <summary>
            /// Changes the step by 0.005 with no bound. From 0.05, ten presses bring it to about 0,
            /// and further presses make it negative, which swaps what the left and right axis
            /// buttons do.
            /// </summary>
            public override void LeftFunc4()
            {
                Amount -= 0.005F;
                RefreshMenu();
            }
            public override void RightFunc4()
            {
                Amount += 0.005F;
                RefreshMenu();
            }
            /// <summary>
            /// Reset and Clear are the opener's actions; the labels are redrawn after either to
            /// show the result.
            /// </summary>
            public override void Func5()
            {
                Reset();
                RefreshMenu();
            }

            public override void Func6()
            {
                Clear();
                RefreshMenu();
            }

            /// <summary>
            /// Reads the edited vector through EditField on every refresh, so the labels show what
            /// the transform holds and not a stored copy.
            /// </summary>
            public static void RefreshMenu()
            {
                // Format "0.###" shows up to three decimals, so 12.34567 reads 12.346 and 5 reads
                // 5. For rotation Unity reports Euler angles between 0 and 360, so a step below 0
                // on X shows about 359.95.
                kg_PoseMod2.Labels[0].text = "X " + ((Vector3)EditField.GetValue(kg_PoseMod2.EditTransform.transform, null)).x.ToString("0.###");
                kg_PoseMod2.Labels[1].text = "Y " + ((Vector3)EditField.GetValue(kg_PoseMod2.EditTransform.transform, null)).y.ToString("0.###");
                kg_PoseMod2.Labels[2].text = "Z " + ((Vector3)EditField.GetValue(kg_PoseMod2.EditTransform.transform, null)).z.ToString("0.###");
                kg_PoseMod2.Labels[3].text = "Amount " + Amount.ToString("0.###");

            }
        }
        /// <summary>
        /// Colour editor built like menu_XYZ, stepping the red, green and blue of a colour through
        /// callbacks that the opener supplies.
        /// </summary>
        public class menu_Color : kg_PoseModSubMenu
        {
            public static float Amount = 0.05f;
            public delegate void _Used(Color incVal);
            public static _Used Used;
            public static Action Clear;
            public static Action Reset;
            public static Renderer EditRenderer;
            /// <summary>
            /// Colour used by Reset callbacks. Openers set it before OpenColorMenu, either from the
            /// renderer or as white.
            /// </summary>
            public static Color OrgVal;
            public menu_Color()
            {
                Name = "ColorMenu";
                Labels[0] = "Red";
                Labels[1] = "Green";
                Labels[2] = "Blue";
                Labels[3] = "Amount";
                Labels[4] = "Reset";
                Labels[5] = "Clear";
                Labels[6] = "";
                Labels[7] = "";
                Labels[8] = "";
                Labels[9] = "Close";
            }
            /// <summary>
            /// Static, so other menus can open it; it stores the callbacks and then shows the menu,
            /// whose OnOpen reads EditRenderer.
            /// </summary>
            public static void OpenColorMenu(_Used onUse, Action reset, Action clear)
            {
                Used = onUse;
                Reset = reset;
                Clear = clear;
                kg_PoseMod2.ShowMenu("ColorMenu");
            }
            public override void Close()
            {
                kg_PoseMod2.CloseMenu();
            }
            public override void OnOpen()
            {
                RefreshMenu();
            }
            /// <summary>
            /// Each step changes one channel and leaves alpha at 0, so adding it keeps transparency
            /// unchanged; with Amount 0.05, Use(true, 2) adds (0, 0, 0.05, 0).
            /// </summary>
            public static void Use(bool increase, short letter)
            {
                Color incVal;

                switch (letter)
                {
                    case 0:
                        incVal = new Color(increase ? Amount : -Amount, 0, 0, 0);
                        break;
                    case 1:
                        incVal = new Color(0, increase ? Amount : -Amount, 0, 0);
                        break;
                    case 2:
                        incVal = new Color(0, 0, increase ? Amount : -Amount, 0);
                        break;
                    default:
                        // Letters outside 0 to 2 would add white, though the buttons here pass
                        // only 0, 1 or 2.
                        incVal = Color.white;
                        break;
                }

                Used(incVal);
                RefreshMenu();
            }
            public override void LeftFunc1()
            {
                Use(false, 0);
            }
            public override void RightFunc1()
            {
                Use(true, 0);
            }
            public override void LeftFunc2()
            {
                Use(false, 1);
            }
            public override void RightFunc2()
            {
                Use(true, 1);
            }
            public override void LeftFunc3()
            {
                Use(false, 2);
            }
            public override void RightFunc3()
            {
                Use(true, 2);
            }
            /// <summary>
            /// Same unbounded 0.005 step change as in menu_XYZ.
            /// </summary>
            public override void LeftFunc4()
            {
                Amount -= 0.005F;
                RefreshMenu();
            }
            public override void RightFunc4()
            {
                Amount += 0.005F;
                RefreshMenu();
            }
            public override void Func5()
            {
                Reset();
                RefreshMenu();
            }

            public override void Func6()
            {
                Clear();
                RefreshMenu();
            }

            /// <summary>
            /// EditRenderer must be set before the menu opens.
            /// </summary>
            public static void RefreshMenu()
            {
                // Shows only EditRenderer's colour, even when the callback tints several
                // renderers. In Unity, reading .material gives that renderer its own material
                // instance.
                kg_PoseMod2.Labels[0].text = "Red " + EditRenderer.material.color.r.ToString("0.###");
                kg_PoseMod2.Labels[1].text = "Green " + EditRenderer.material.color.g.ToString("0.###");
                kg_PoseMod2.Labels[2].text = "Blue " + EditRenderer.material.color.b.ToString("0.###");
                kg_PoseMod2.Labels[3].text = "Amount " + Amount.ToString("0.###");

            }
        }
        /// <summary>
        /// Character menu: picks a student, shows the current selection in the second row and leads
        /// to the placement, customising, posing and advanced-edit menus.
        /// </summary>
        public class menu_EditChars : kg_PoseModSubMenu
        {
            public menu_EditChars()
            {
                Name = "EditChars";
                Labels[0] = "Select a Character";
                Labels[1] = "";
                Labels[2] = "Place Character";
                Labels[3] = "Customize Character";
                Labels[4] = "Edit Pose / Animation";
                Labels[5] = "Select in Advanced menu";
                Labels[6] = "";
                Labels[7] = "";
                Labels[8] = "";
                Labels[9] = "Back";
            }
            public override void Close()
            {
                kg_PoseMod2.ShowMenu("Main");
            }
            /// <summary>
            /// Row 1 is a status line with no handler; it shows the selected character's object
            /// name or "None selected".
            /// </summary>
            public override void OnOpen()
            {
                if (kg_PoseMod2.EditCharacter == null)
                {
                    kg_PoseMod2.Labels[1].text = "None selected";
                }
                else
                {
                    kg_PoseMod2.Labels[1].text = kg_PoseMod2.EditCharacter.name;
                }
                // Subtracts 0.5 from the red and green of the label's current colour, for example
                // white (1, 1, 1, 1) to (0.5, 0.5, 1, 1), setting the status row apart.
                kg_PoseMod2.Labels[1].color -= new Color(0.5F, 0.5F, 0, 0);
            }
            /// <summary>
            /// Lists every StudentScript component found, then selects the one picked.
            /// </summary>
            public override void Func1()
            {
                try
                {
                    // Components are found by type name through sytaza.AllOf.
                    var Chars = sytaza.AllOf("StudentScript");
                    var Names = new string[Chars.Length];
                    for (int i = 0; i < Chars.Length; i++)
                    {
                        // Uses the student's Name value and falls back to the object name when
                        // IsValid rejects it; the index prefix turns "Name" into "3 - Name".
                        Names[i] = (string)sytaza.GetFieldOrPropertyValue(Chars[i], "Name");
                        if (!sytaza.IsValid(Names[i])) Names[i] = Chars[i].gameObject.name;
                        Names[i] = i.ToString() + " - " + Names[i];
                    }
                    // The callback calls AllOf again and uses the index, so it relies on the same
                    // students coming back in the same order as when the list was built.
                    kg_PoseMod2.ShowList(Names, (index, text) => {
                        kg_PoseMod2.SelectCharacter(sytaza.AllOf("StudentScript")[index].gameObject);
                        kg_PoseMod2.ShowMenu("EditChars");
                    });
                }
                catch (Exception ex)
                {
                    // Any failure while building the list is only logged, and no list opens.
                    Debug.LogException(ex);
                }
            }
            /// <summary>
            /// Moves the selected character to Yan's position; nothing happens with no selection.
            /// </summary>
            public override void Func3()
            {
                if (kg_PoseMod2.EditCharacter != null) kg_PoseMod2.EditCharacter.transform.position = Yan.transform.position;
            }
            public override void Func4()
            {
                if (kg_PoseMod2.EditCharacter != null) kg_PoseMod2.ShowMenu("CustomizeCharacter");
            }
            public override void Func5()
            {
                if (kg_PoseMod2.EditCharacter != null) kg_PoseMod2.ShowMenu("EditPose");
            }
            public override void Func6()
            {
                if (kg_PoseMod2.EditCharacter != null)
                {
                    kg_PoseMod2.SelectEditObject(kg_PoseMod2.EditCharacter);
                    kg_PoseMod2.ShowMenu("AdvancedEdit");
                }
            }
        }
        /// <summary>
        /// Changes the selected character's school outfit, accessory, hairstyle and hair colour
        /// through fields found by name on its StudentScript and Cosmetic components.
        /// </summary>
        public class menu_CustomizeCharacter : kg_PoseModSubMenu
        {
            public static int _EditMaterial;
            public menu_CustomizeCharacter()
            {
                Name = "CustomizeCharacter";
                Labels[0] = "Clothes";
                Labels[1] = "Accessories";
                Labels[2] = "Hair Style";
                Labels[3] = "Hair Color";
                Labels[4] = "Textures";
                Labels[5] = "";
                Labels[6] = "";
                Labels[7] = "";
                Labels[8] = "";
                Labels[9] = "Back";
            }
            public override void Close()
            {
                kg_PoseMod2.ShowMenu("EditChars");
            }
            /// <summary>
            /// Needs a selected character; it has no null check of its own.
            /// </summary>
            public override void Func1()
            {
                MonoBehaviour scr = kg_PoseMod2.EditCharacter.GetComponent("StudentScript") as MonoBehaviour;
                // Steps Schoolwear by one through values 1 to 4.
                int clothing = (int)sytaza.GetFieldOrPropertyValue(scr, "Schoolwear") + 1;
                // From 4 the next value would be 5, which wraps to 1; a stored 0 also becomes 1.
                if (clothing > 4) clothing = 1;
                sytaza.EditFieldAndProperty(scr, "Schoolwear", clothing);
                // MonoBehaviour.Invoke schedules ChangeSchoolwear by name with no delay, so the
                // student rebuilds its outfit from the new Schoolwear.
                scr.Invoke("ChangeSchoolwear", 0);
            }
            /// <summary>
            /// Builds a picker of the student's accessory objects.
            /// </summary>
            public override void Func2()
            { 
                var Student = new Yan_Student(kg_PoseMod2.EditCharacter);
                var _accessories = Student.Accessories;
                var things = new string[_accessories.Length];
                for (int i = 0; i < things.Length; i++) {
                    // An entry whose name can't be read, such as a missing object, is listed as
                    // "None" so the indexes still line up with the array.
                    try
                    {
                        things[i] = i + " - " +_accessories[i].name;
                    }
                    catch
                    {
                        things[i] = i + " - " +"None";
                    }
                }
                // The chosen index shows that accessory and is also written into Cosmetic's
                // Accessory field.
                kg_PoseMod2.ShowList(things, (index, text) => {
                    Yan_Student student = new Yan_Student(kg_PoseMod2.EditCharacter);
                    var accessories = Student.Accessories;
                    foreach (GameObject accessory in accessories) if (accessory != null) accessory.SetActive(false);
                    // A "None" entry has a null accessory: all are hidden and none is shown.
                    if (accessories[index] != null) accessories[index].SetActive(true);
                    // The Cosmetic component is looked up on the student's StudentScript by field
                    // name.
                    MonoBehaviour cosmetic = sytaza.GetFieldValue(student.StudentScript, "Cosmetic") as MonoBehaviour;
                    sytaza.EditFieldAndProperty(cosmetic, "Accessory", index);
                });
            }
            /// <summary>
            /// Hairstyle picker built the same way as the accessory list.
            /// </summary>
            public override void Func3()
            {
                var Student = new Yan_Student(kg_PoseMod2.EditCharacter);
                var _hairstyles = Student.Hairstyles;
                var things = new string[_hairstyles.Length];
                for (int i = 0; i < things.Length; i++) {
                    try
                    {
                        things[i] = i + " - " + _hairstyles[i].name;
                    }
                    catch
                    {
                        things[i] = i + " - " + "None";
                    }
                }

                kg_PoseMod2.ShowList(things, (index, text) => {
                    Yan_Student student = new Yan_Student(kg_PoseMod2.EditCharacter);
                    var hairstyles = Student.Hairstyles;
                    foreach (GameObject hairstyle in hairstyles) if (hairstyle != null) hairstyle.SetActive(false);
                    if (hairstyles[index] != null) hairstyles[index].SetActive(true);
                    MonoBehaviour cosmetic = sytaza.GetFieldValue(student.StudentScript, "Cosmetic") as MonoBehaviour;
                    sytaza.EditFieldAndProperty(cosmetic, "Hairstyle", index);
                    // HairRenderer is updated so that the Hair Color menu colours the hairstyle
                    // now shown, and none after "None".
                    sytaza.EditFieldAndProperty(cosmetic, "HairRenderer", hairstyles[index] != null ? hairstyles[index].GetComponentInChildren<Renderer>() : null);
                });
            }
            /// <summary>
            /// Opens the colour editor on the Renderer held in Cosmetic's HairRenderer, so it
            /// colours the hairstyle last chosen through Func3.
            /// </summary>
            public override void Func4()
            {
                var scr = kg_PoseMod2.EditCharacter.GetComponent("StudentScript") as MonoBehaviour;
                // EditRenderer must be set before OpenColorMenu, because the colour menu's OnOpen
                // reads it.
                menu_Color.EditRenderer = sytaza.GetFieldOrPropertyValue(sytaza.GetFieldValue(scr, "Cosmetic") as MonoBehaviour, "HairRenderer") as Renderer;
                // The colour from before editing is kept so Reset can restore it.
                menu_Color.OrgVal = menu_Color.EditRenderer.material.color;
                    menu_Color.OpenColorMenu((incVal) =>
                    {
                        menu_Color.EditRenderer.material.color += incVal;
                    }, () =>
                    {
                        menu_Color.EditRenderer.material.color = menu_Color.OrgVal;
                    }, () =>
                    {
                        // Clear sets opaque white, (1, 1, 1) with alpha 1.
                        menu_Color.EditRenderer.material.color = new Color(1, 1, 1);
                    });
            }
            public override void Func5()
            {

            }
        }
        /// <summary>
        /// Posing menu for the selected character: edit-mode toggle, animation list, stop, portrait
        /// creation and saving or loading poses.
        /// </summary>
        public class menu_EditPose : kg_PoseModSubMenu
        {
            public static YanSim.Yan_Student Student;
            public menu_EditPose()
            {
                Name = "EditPose";
                Labels[0] = "Edit Mode : ";
                Labels[1] = "Existing Animations";
                Labels[2] = "Stop Animation";
                Labels[3] = "Create Portrait";
                Labels[4] = "Save Pose";
                Labels[5] = "Load Pose";
                Labels[6] = "";
                Labels[7] = "";
                Labels[8] = "";
                Labels[9] = "Back";
            }
            public override void Close()
            {
                kg_PoseMod2.ShowMenu("EditChars");
            }
            public override void OnOpen()
            {
                // A fresh wrapper is built on each opening so the menu follows the character now
                // selected; the other buttons use this static copy. Its flag is read from the
                // student's Stop, which the EditMode setter writes.
                Student = new Yan_Student(kg_PoseMod2.EditCharacter);
                Student._EditMode = (bool)sytaza.GetFieldValue(Student.StudentScript, "Stop");
                kg_PoseMod2.Labels[0].text = "Edit Mode : " + Student._EditMode.ToString();
            }
            /// <summary>
            /// Flips the mode through the EditMode setter, then shows the new flag.
            /// </summary>
            public override void Func1()
            {
                Student.EditMode = !Student._EditMode;
                kg_PoseMod2.Labels[0].text = "Edit Mode : " + Student._EditMode.ToString();
            }

            /// <summary>
            /// Gets the character's animations from a static CharacterAnims method on
            /// kg_PoseMod2.ThisGameType, called by reflection with the character as its only
            /// argument.
            /// </summary>
            public override void Func2()
            {
                // The result must be an array of UnityEngine.Object, or the cast throws.
                var _ChAnim = (UnityEngine.Object[])kg_PoseMod2.ThisGameType.GetMethod("CharacterAnims").Invoke(null, new object[] { kg_PoseMod2.EditCharacter });
                var CharacterAnims =new String[_ChAnim.Length];
                for (int i = 0; i < CharacterAnims.Length; i++ )
                {
                    try
                    {
                        // An entry whose name can't be read is listed as "None".
                        CharacterAnims[i] = _ChAnim[i].name;
                    }
                    catch
                    {
                        CharacterAnims[i] = "None";
                    }
                }
                // The listed name is played on the student's animation component.
                kg_PoseMod2.ShowList(CharacterAnims, (int index, string text) =>
                {
                    Student.animation.Play(text);
                });
            }

            /// <summary>
            /// Stops all playback on the student's animation component.
            /// </summary>
            public override void Func3()
            {
                Student.animation.Stop();
            }
            /// <summary>
            /// Builds the nested ObjPortrait type from ThisGameType on a new, empty GameObject and
            /// asks it to make a default portrait.
            /// </summary>
            public override void Func4()
            {
                Type _objPortrait = kg_PoseMod2.ThisGameType.GetNestedType("ObjPortrait");
                Component obj = new GameObject().AddComponent(_objPortrait);
                // SendMessage calls the method by name on every MonoBehaviour of that object,
                // passing null.
                obj.SendMessage("CreateDefaultPortrait", null);
            }

            /// <summary>
            /// Saves the selected character's pose with a null second argument.
            /// </summary>
            public override void Func5()
            {

                kg_PoseMod2.SavePose(kg_PoseMod2.EditCharacter, null);
            }
            /// <summary>
            /// Lists the .txt files in the Poses folder by file name and loads the pick onto the
            /// selected character.
            /// </summary>
            public override void Func6()
            {
                // If the folder doesn't exist, Directory.GetFiles throws and no list opens.
                var poses = Directory.GetFiles(kg_PoseMod2.Dir_PoseMod + "/Poses/", "*.txt");
                // Leaves just the name, for example ".../Poses/sit.txt" becomes "sit", which
                // LoadPose receives.
                for (int i = 0; i < poses.Length; i++) poses[i] = Path.GetFileNameWithoutExtension(poses[i]);
                kg_PoseMod2.ShowList(poses, (index, text) => {
                    kg_PoseMod2.LoadPose(text, kg_PoseMod2.EditCharacter);
                });
            }
        }
        /// <summary>
        /// Scene menu: starts or stops the clock, shifts the time, changes the atmosphere and
        /// starts cutscenes. Each change redraws the labels.
        /// </summary>
        public class menu_EditScene : kg_PoseModSubMenu
        {
            public menu_EditScene()
            {
                Name = "EditScene";
                Labels[0] = "Time:";
                Labels[1] = "Time:";
                Labels[2] = "Atmosphere:";
                Labels[3] = "Cutscenes";
                Labels[4] = "Sky and Camera effects";
                Labels[5] = "";
                Labels[6] = "";
                Labels[7] = "";
                Labels[8] = "";
                Labels[9] = "Back";
            }
            public override void Close()
            {
                kg_PoseMod2.ShowMenu("Main");
            }
            /// <summary>
            /// Fills the three status rows from the live clock and atmosphere values.
            /// </summary>
            public override void OnOpen()
            {
                Refreshmenu();
            }
            /// <summary>
            /// Toggles the clock's StopTime flag; the clock is the first ClockScript that AllOf
            /// finds.
            /// </summary>
            public override void Func1()
            {
                Component Clock = sytaza.AllOf("ClockScript")[0];
                if (Clock != null)
                {
                    // Reads the flag, negates it and writes it back, all by member name.
                    sytaza.EditFieldAndProperty(Clock, "StopTime", !(bool)sytaza.GetFieldOrPropertyValue(Clock, "StopTime"));
                }
                Refreshmenu();
            }
            /// <summary>
            /// Moves PresentTime back by 1; the value is read as a float, so the stored member must
            /// be a float.
            /// </summary>
            public override void LeftFunc2()
            {
                Component Clock = sytaza.AllOf("ClockScript")[0];
                if (Clock != null)
                {
                    sytaza.EditFieldAndProperty(Clock, "PresentTime", (float)sytaza.GetFieldOrPropertyValue(Clock, "PresentTime") - 1);
                }
                Refreshmenu();
            }
            public override void RightFunc2()
            {
                Component Clock = sytaza.AllOf("ClockScript")[0];
                if (Clock != null)
                {
                    sytaza.EditFieldAndProperty(Clock, "PresentTime", (float)sytaza.GetFieldOrPropertyValue(Clock, "PresentTime") + 1);
                }
                Refreshmenu();
            }
            public override void LeftFunc3()
            {
                try
                {
                    // The atmosphere goes through static YanSim_GetAtmosphere and
                    // YanSim_SetAtmosphere methods on ThisGameType, in steps of 0.01.
                    float atmos = sytaza.CallFrom<float>(kg_PoseMod2.ThisGameType, "YanSim_GetAtmosphere", null, null) - 0.01F;
                    // Held at 0 so steps can't go below it; RightFunc3 holds it at 1 in the same
                    // way.
                    if (atmos < 0) atmos = 0;
                    // Any failure in the reflection calls is silently ignored, and the labels are
                    // still refreshed.
                    sytaza.CallFrom(kg_PoseMod2.ThisGameType, "YanSim_SetAtmosphere", null, new object[1] { atmos });
                }
                catch
                {

                }
                Refreshmenu();
            }
            public override void RightFunc3()
            {
                try
                {
                    float atmos = sytaza.CallFrom<float>(kg_PoseMod2.ThisGameType, "YanSim_GetAtmosphere", null, null) + 0.01F;
                    if (atmos > 1) atmos = 1;
                    sytaza.CallFrom<bool>(kg_PoseMod2.ThisGameType, "YanSim_SetAtmosphere", null, new object[1] { atmos });

                }
                catch
                {
                   
                }
                Refreshmenu();
            }
            /// <summary>
            /// Lists the .txt files in the mod's Cutscenes folder and starts the one picked.
            /// </summary>
            public override void Func4()
            {
                var dir = kg_PoseMod2.Dir_PoseMod + "Cutscenes/";
                var Cutscenes = Directory.GetFiles(dir, "*.txt");
                for (int i = 0; i < Cutscenes.Length; i++)
                {
                    // Removing the folder prefix and ".txt" turns ".../Cutscenes/intro.txt" into
                    // "intro". This relies on GetFiles returning paths that begin with dir exactly
                    // as it was built.
                    Cutscenes[i] = Cutscenes[i].Replace(dir, "").Replace(".txt", "");
                }
                kg_PoseMod2.ShowList(Cutscenes, (index, text) =>
                {
                    // The menu is closed first, then the cutscene starts with false as its second
                    // argument.
                    kg_PoseMod2.CloseMenu();
                    kg_PoseMod2.StartCutscene(text, false);
                });
            }
            /// <summary>
            /// Rewrites rows 0 to 2, falling back to bare captions when no clock is found.
            /// </summary>
            public void Refreshmenu()
            {
                Component Clock = sytaza.AllOf("ClockScript")[0];
                if (Clock != null)
                {
                    // Shows whether time runs, the negation of StopTime, so a running clock reads
                    // "Time: True".
                    kg_PoseMod2.Labels[0].text = "Time: " + !(bool)sytaza.GetFieldOrPropertyValue(Clock, "StopTime");
                    kg_PoseMod2.Labels[1].text = "Time: " + ((string)sytaza.GetFieldOrPropertyValue(Clock, "TimeText"));
                    // Atmosphere is only read when a clock was found, so it also goes blank
                    // without one.
                    kg_PoseMod2.Labels[2].text = "Atmosphere: " + sytaza.CallFrom<float>(kg_PoseMod2.ThisGameType, "YanSim_GetAtmosphere", null, null).ToString("0.###");
                }
                else
                {
                    kg_PoseMod2.Labels[0].text = "Time:";
                    kg_PoseMod2.Labels[1].text = "Time:";
                    kg_PoseMod2.Labels[2].text = "Atmosphere:";
                }
            }
        }
        /// <summary>
        /// Miscellaneous menu for Yan's hair and eye colour and hairstyle, screen toggles and scene
        /// loading.
        /// </summary>
        public class menu_Stuff : kg_PoseModSubMenu
        {
            public menu_Stuff()
            {
                Name = "Stuff";
                Labels[0] = "Yan Hair Color";
                Labels[1] = "Yan Eye Color";
                Labels[2] = "Screen";
                Labels[3] = "Yan Hair";
                Labels[4] = "Scenes";
                Labels[5] = "";
                Labels[6] = "";
                Labels[7] = "";
                Labels[8] = "";
                Labels[9] = "Back";
            }
            public override void Close()
            {
                kg_PoseMod2.ShowMenu("Main");
            }

            /// <summary>
            /// Colours every active renderer under Yan's head whose name lacks "Iris", which leaves
            /// out the eyes.
            /// </summary>
            public override void Func1()
            {
                // Reset restores white and not the colour that was there before editing.
                menu_Color.OrgVal = Color.white;
                // The first matching active renderer feeds the colour labels. The menu needs such
                // a renderer, since RefreshMenu reads it on open.
                menu_Color.EditRenderer = Array.Find(Yan.Head.GetComponentsInChildren<Renderer>(), r => r.gameObject.activeInHierarchy && !r.name.Contains("Iris"));
                menu_Color.OpenColorMenu((incVal) =>
                {
                    Transform face = Yan.Head;
                    Renderer[] renderers = face.GetComponentsInChildren<Renderer>();
                    foreach (Renderer renderer in renderers)
                    {
                        if (renderer.gameObject.activeInHierarchy && renderer.name.Contains("Iris") == false)
                        {
                            // The activeInHierarchy test skips hidden parts, such as hairstyles
                            // not shown, so they keep their colour.
                            renderer.material.color += incVal;
                        }
                    }
                }, () =>
                {
                    Transform face = Yan.Head;
                    Renderer[] renderers = face.GetComponentsInChildren<Renderer>();
                    foreach (Renderer renderer in renderers)
                    {
                        if (renderer.gameObject.activeInHierarchy && renderer.name.Contains("Iris") == false)
                        {
                            renderer.material.color = menu_Color.OrgVal;
                        }
                    }
                }, () =>
                {
                    Transform face = Yan.Head;
                    Renderer[] renderers = face.GetComponentsInChildren<Renderer>();
                    foreach (Renderer renderer in renderers)
                    {
                        if (renderer.gameObject.activeInHierarchy && renderer.name.Contains("Iris") == false)
                        {
                            renderer.material.color = menu_Color.OrgVal;
                        }
                    }
                });
            }
            /// <summary>
            /// Same as Func1 but only for renderers whose names contain "Iris", so it changes the
            /// eye colour.
            /// </summary>
            public override void Func2()
            {
                menu_Color.OrgVal = Color.white;
                // The first active iris renderer supplies the values the colour menu shows.
                menu_Color.EditRenderer = Array.Find(Yan.Head.GetComponentsInChildren<Renderer>(), r => r.gameObject.activeInHierarchy && r.name.Contains("Iris"));
                menu_Color.OpenColorMenu((incVal) =>
                {
                    Transform face = Yan.Head;
                    Renderer[] renderers = face.GetComponentsInChildren<Renderer>();
                    foreach (Renderer renderer in renderers)
                    {
                        if (renderer.gameObject.activeInHierarchy && renderer.name.Contains("Iris") == true)
                        {
                            renderer.material.color += incVal;
                        }
                    }
                }, () =>
                {
                    Transform face = Yan.Head;
                    Renderer[] renderers = face.GetComponentsInChildren<Renderer>();
                    foreach (Renderer renderer in renderers)
                    {
                        if (renderer.gameObject.activeInHierarchy && renderer.name.Contains("Iris") == true)
                        {
                            renderer.material.color = menu_Color.OrgVal;
                        }
                    }
                }, () =>
                {
                    Transform face = Yan.Head;
                    Renderer[] renderers = face.GetComponentsInChildren<Renderer>();
                    foreach (Renderer renderer in renderers)
                    {
                        if (renderer.gameObject.activeInHierarchy && renderer.name.Contains("Iris") == true)
                        {
                            renderer.material.color = menu_Color.OrgVal;
                        }
                    }
                });
            }
            public override void Func3()
            {
                kg_PoseMod2.ShowMenu("Screen");
            }
            public override void Func4()
            {
                var _hairstyles = Yan.Hairstyles;
                var things = new string[_hairstyles.Length];
                for (int i = 0; i < things.Length; i++)
                {
                    try
                    {
                        things[i] = i + " - " + _hairstyles[i].name;
                    }
                    catch
                    {
                        things[i] = i + " - " + "None";
                    }
                }

                kg_PoseMod2.ShowList(things, (index, text) => {
                    var hairstyles = Yan.Hairstyles;
                    foreach (GameObject hairstyle in hairstyles) if (hairstyle != null) hairstyle.SetActive(false);
                    // The hair chosen is shown and its index stored in Yan.Hairstyle; a "None"
                    // entry is null and shows nothing.
                    if (hairstyles[index] != null) hairstyles[index].SetActive(true);
                    Yan.Hairstyle = index;    
                });
            }
            /// <summary>
            /// Lists sytaza.SceneNames and loads the chosen scene by name.
            /// </summary>
            public override void Func5()
            {
                kg_PoseMod2.ShowList(sytaza.SceneNames, (index, text) =>
                {
                    // Called through the _UnityEngine wrapper's SceneManager; the current scene is
                    // replaced.
                    _UnityEngine.Assembly_UnityEngine._SceneManager.LoadScene(text);
                });
            }
        }
        /// <summary>
        /// Screen toggles for Yan's visibility, noclip and the mod's own GUI.
        /// </summary>
        public class menu_Screen : kg_PoseModSubMenu
        {
            public static bool HUD = true;
            public menu_Screen()
            {
                Name = "Screen";
                Labels[0] = "Show Yandere Chan:";
                Labels[1] = "Show Hud:";
                Labels[2] = "Noclip:";
                Labels[3] = "Show GUI:";
                Labels[4] = "";
                Labels[5] = "";
                Labels[6] = "";
                Labels[7] = "";
                Labels[8] = "";
                Labels[9] = "Back";
            }
            public override void Close()
            {
                kg_PoseMod2.ShowMenu("Stuff");
            }
            public override void OnOpen()
            {
                RefreshLabels();
            }
            /// <summary>
            /// Every row shows its live state, for example "Noclip: True", read again on each call.
            /// </summary>
            public static void RefreshLabels()
            {
                if (Yan.renderer != null) kg_PoseMod2.Labels[0].text = "Show Yandere Chan: " + Yan.renderer.enabled;
                else kg_PoseMod2.Labels[0].text = "Show Yandere Chan: Not present";
                // The HUD row is left blank.
                kg_PoseMod2.Labels[1].text = "";
                kg_PoseMod2.Labels[2].text = "Noclip: " + kg_PoseMod2.Noclip;
                kg_PoseMod2.Labels[3].text = "Show GUI: " + kg_PoseMod2.ShowGUI;
            }
            /// <summary>
            /// Toggles Yan.Visible only when Yan has a renderer; the row shows renderer.enabled
            /// afterwards.
            /// </summary>
            public override void Func1()
            {
                if (Yan.renderer != null)
                {
                    Yan.Visible = !Yan.Visible;
                    RefreshLabels();
                }
            }
            public override void Func2()
            {
                RefreshLabels();
            }
            /// <summary>
            /// Noclip and ShowGUI are kept on kg_PoseMod2 and only flipped and shown here.
            /// </summary>
            public override void Func3()
            {
                kg_PoseMod2.Noclip = !kg_PoseMod2.Noclip;
                RefreshLabels();
            }
            public override void Func4()
            {
                kg_PoseMod2.ShowGUI = !kg_PoseMod2.ShowGUI;
                RefreshLabels();
            }
        }

        /// <summary>
        /// Low-level editor for any object: picks a skinned mesh, walks its bone hierarchy, and
        /// edits its transform, blend shapes or animations through EditObjectRef.
        /// </summary>
        public class menu_AdvancedEdit : kg_PoseModSubMenu
        {
            public menu_AdvancedEdit()
            {
                Name = "AdvancedEdit";
                Labels[0] = "Select Something";
                Labels[1] = "";
                Labels[2] = "Edit Transform";
                Labels[3] = "Select child bone";
                Labels[4] = "Select parent bone";
                Labels[5] = "Shapes";
                Labels[6] = "Animations";
                Labels[7] = "";
                Labels[8] = "";
                Labels[9] = "Back";
            }
            public override void Close()
            {
                kg_PoseMod2.ShowMenu("Main");
            }
            /// <summary>
            /// Same status-row handling as the character menu, but for EditObjectRef.
            /// </summary>
            public override void OnOpen()
            {
                if (kg_PoseMod2.EditObjectRef == null)
                {
                    kg_PoseMod2.Labels[1].text = "None selected";
                }
                else
                {
                    kg_PoseMod2.Labels[1].text = kg_PoseMod2.EditObjectRef.name;
                }
                kg_PoseMod2.Labels[1].color -= new Color(0.5F, 0.5F, 0, 0);
            }

            /// <summary>
            /// Lists every SkinnedMeshRenderer that FindObjectsOfType returns, which by default
            /// leaves out inactive objects.
            /// </summary>
            public override void Func1()
            {
                SkinnedMeshRenderer[] SkinnedMeshRend = UnityEngine.Object.FindObjectsOfType<SkinnedMeshRenderer>();
                String[] Options = new String[SkinnedMeshRend.Length];
                // Each entry is "name &instanceID". The ID keeps entries with the same name apart,
                // and the callback uses it to find the object.
                for (int i = 0; i < SkinnedMeshRend.Length; i++) Options[i] = SkinnedMeshRend[i].name + " &" + SkinnedMeshRend[i].GetInstanceID();
                kg_PoseMod2.ShowList(Options, (index, text) =>
                {
                    GameObject FoundObject = null;

                    // The last piece after '&' is the ID, so a name that itself contains '&' still
                    // works: "Body &-1234" gives -1234.
                    String[] _text = text.Split('&');
                    int id = sytaza.ToInt(_text[_text.Length - 1], false, 0, 0);
                    // The renderers are searched again and matched by instance ID instead of list
                    // position, so a change in order doesn't pick the wrong one.
                    SkinnedMeshRenderer[] SkinnedMeshRenderers = UnityEngine.Object.FindObjectsOfType<SkinnedMeshRenderer>();
                    for (int i = 0; i < SkinnedMeshRenderers.Length; i++) if (SkinnedMeshRenderers[i].GetInstanceID() == id)
                        {
                            FoundObject = SkinnedMeshRenderers[i].gameObject;
                            break;
                        }
                    // When no ID matches, null is passed as the selection.
                    kg_PoseMod2.SelectEditObject(FoundObject);
                    kg_PoseMod2.ShowMenu("AdvancedEdit");
                });
            }
            /// <summary>
            /// Opens the transform editor on the selected object; button 2 is the status row and
            /// has no handler.
            /// </summary>
            public override void Func3()
            {
                if (kg_PoseMod2.EditObjectRef != null) kg_PoseMod2.ShowTransformMenu(kg_PoseMod2.EditObjectRef.transform);
            }
            /// <summary>
            /// Lists the direct children of the selection by name.
            /// </summary>
            public override void Func4()
            {
                if (kg_PoseMod2.EditObjectRef != null)
                {
                    String[] Options = new String[kg_PoseMod2.EditObjectRef.transform.childCount];
                    for (int i = 0; i < Options.Length; i++)
                    {
                        Options[i] = kg_PoseMod2.EditObjectRef.transform.GetChild(i).name;
                    }
                    // The pick is found again by GetChild(index), so it relies on the child order
                    // staying the same while the list is open.
                    kg_PoseMod2.ShowList(Options, (index, text) =>
                    {
                        kg_PoseMod2.SelectEditObject(kg_PoseMod2.EditObjectRef.transform.GetChild(index).gameObject);
                        kg_PoseMod2.ShowMenu("AdvancedEdit");
                    });
                }
            }
            public override void Func5()
            {
                // An object with no parent stays selected.
                if (kg_PoseMod2.EditObjectRef != null && kg_PoseMod2.EditObjectRef.transform.parent != null)
                {
                    kg_PoseMod2.SelectEditObject(kg_PoseMod2.EditObjectRef.transform.parent.gameObject);
                    kg_PoseMod2.ShowMenu("AdvancedEdit");
                }
            }
            /// <summary>
            /// Lists the blend shapes of the first SkinnedMeshRenderer on the selection or its
            /// children, as "name weight".
            /// </summary>
            public override void Func6()
            {
                if (kg_PoseMod2.EditObjectRef != null)
                {
                    SkinnedMeshRenderer FoundObject = kg_PoseMod2.EditObjectRef.GetComponentInChildren<SkinnedMeshRenderer>();
                    // With no skinned mesh the list is empty.
                    String[] Options = new String[FoundObject != null ? FoundObject.sharedMesh.blendShapeCount : 0];
                    if (FoundObject != null)
                    {
                        for (int i = 0; i < Options.Length; i++)
                        {
                            Options[i] = FoundObject.sharedMesh.GetBlendShapeName(i) + " " + FoundObject.GetBlendShapeWeight(i).ToString();
                        }
                    }
                    // ManualOpen looks up the same renderer again from EditObjectRef, so the index
                    // matches as long as the selection hasn't changed.
                    kg_PoseMod2.ShowList(Options, (index, text) =>
                    {
                        menu_ShapeEdit.ManualOpen(index);
                    });
                }
            }           
            /// <summary>
            /// Lists the clips of an Animation component and then those of an Animator, both
            /// searched on the selection and its children.
            /// </summary>
            public override void Func7()
            {
                if (kg_PoseMod2.EditObjectRef != null)
                {
                    Animation foundAnim = kg_PoseMod2.EditObjectRef.GetComponentInChildren<Animation>();
                    Animator foundAnimator = kg_PoseMod2.EditObjectRef.GetComponentInChildren<Animator>();
                    List<string> Options = new List<string>();
                    if (foundAnim != null)
                    {
                        foreach (AnimationState state in foundAnim) Options.Add(state.name);
                    }
                    // Entries past the Animation's clips come from the Animator.
                    int animCount = Options.Count;
                    if (foundAnimator != null)
                    {
                        foreach (AnimationClip clip in foundAnimator.runtimeAnimatorController.animationClips) Options.Add(clip.name);
                    }
                    kg_PoseMod2.ShowList(Options.ToArray(), (index, text) =>
                    {
                        // The index tells the two groups apart, so a name found in both plays on
                        // the component it was listed under.
                        if (index < animCount) foundAnim.Play(text);
                        else foundAnimator.Play(text);
                    });
                }
            }
        }
        /// <summary>
        /// Edits the weight of one blend shape on a renderer chosen in the Shapes list.
        /// </summary>
        public class menu_ShapeEdit : kg_PoseModSubMenu
        {
            /// <summary>
            /// ShapeIndex and Sk are static and set only by ManualOpen, which must run before the
            /// menu shows, since OnOpen reads both.
            /// </summary>
            static int ShapeIndex;
            static SkinnedMeshRenderer Sk;
            public menu_ShapeEdit()
            {
                Name = "ShapeEdit";
                Labels[0] = "ShapeName";
                Labels[1] = "Value";
                Labels[2] = "Set to 100";
                Labels[3] = "Set to 0";
                Labels[4] = "Move by 10";
                Labels[5] = "Move by 1";
                Labels[6] = "Move by 0.1";
                Labels[7] = "Move by 0.01";
                Labels[8] = "";
                Labels[9] = "Back";
            }
            public override void Close()
            {
                kg_PoseMod2.ShowMenu("AdvancedEdit");
            }
            /// <summary>
            /// Row 0 shows the shape's name and row 1 its current weight.
            /// </summary>
            public override void OnOpen()
            {
                kg_PoseMod2.Labels[0].text = Sk.sharedMesh.GetBlendShapeName(ShapeIndex);
                RefreshValue();
            }
            public static void RefreshValue()
            {
                kg_PoseMod2.Labels[1].text = Sk.GetBlendShapeWeight(ShapeIndex).ToString();
            }
            /// <summary>
            /// Opened from menu_AdvancedEdit's Shapes list with the chosen shape index.
            /// </summary>
            public static void ManualOpen(int index)
            {
                ShapeIndex = index;
                // Looked up again from the current selection rather than passed in.
                Sk = kg_PoseMod2.EditObjectRef.GetComponentInChildren<SkinnedMeshRenderer>();
                kg_PoseMod2.ShowMenu("ShapeEdit");
            }
            /// <summary>
            /// The name row also acts as a back button.
            /// </summary>
            public override void Func1()
            {
                Close();
            }
            public override void Func3()
            {
                Sk.SetBlendShapeWeight(ShapeIndex, 100);
                RefreshValue();
            }
            public override void Func4()
            {
                Sk.SetBlendShapeWeight(ShapeIndex, 0);
                RefreshValue();
            }

            /// <summary>
            /// Adds value to the current weight with no limit in this code, so 95 with "Move by 10"
            /// asks for 105.
            /// </summary>
            public void MoveBy(float value)
            {
                Sk.SetBlendShapeWeight(ShapeIndex, Sk.GetBlendShapeWeight(ShapeIndex) + value);
                RefreshValue();
            }
            /// <summary>
            /// Rows 5 to 8 step by 10, 1, 0.1 and 0.01; left subtracts and right adds.
            /// </summary>
            public override void LeftFunc5()
            {
                MoveBy(-10);
            }
            public override void RightFunc5()
            {
                MoveBy(10);
            }
            public override void LeftFunc6()
            {
                MoveBy(-1);
            }
            public override void RightFunc6()
            {
                MoveBy(1);
            }
            public override void LeftFunc7()
            {
                MoveBy(-0.1F);
            }
            public override void RightFunc7()
            {
                MoveBy(0.1F);
            }
            public override void LeftFunc8()
            {
                MoveBy(-0.01F);
            }
            public override void RightFunc8()
            {
                MoveBy(0.01F);
            }
        }
    }
}
