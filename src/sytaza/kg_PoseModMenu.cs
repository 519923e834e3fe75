using UnityEngine;
using UnityEngine.UI;

namespace sytaza
{
    public class kg_PoseModMenu : MonoBehaviour
    {
        public kg_PoseModSubMenu CurrentMenu;
        public string MenuID;
        public string PrevMenu;
        public Transform Pointer;

        public delegate void _OnListSelect(int index, string text);

        public int Selected;

        public int ListIndex;

        public string[] ListStuff; //the list being selected from.

        public _OnListSelect OnListSelect;

        void Start()
        {
            CrashTest();
        }

        int _TimesMoved = 0;

        /// <summary>
        /// Keys are polled every frame; select, up and down go through the delegates chosen in
        /// CrashTest, while left and right use GetKey and so repeat every frame the key is held.
        /// </summary>
        void Update()
        {
            if (Pressed_E())
            {
                // Selected is the label row under the pointer; rows 0 to 8 map to Func1 to Func9
                // on the current submenu, and row 9 always closes it.
                switch (Selected)
                {
                    //the select key was pressed on this button.
                    case 0:
                        CurrentMenu.Func1();
                        break;
                    case 1:
                        CurrentMenu.Func2();
                        break;
                    case 2:
                        CurrentMenu.Func3();
                        break;
                    case 3:
                        CurrentMenu.Func4();
                        break;
                    case 4:
                        CurrentMenu.Func5();
                        break;
                    case 5:
                        CurrentMenu.Func6();
                        break;
                    case 6:
                        CurrentMenu.Func7();
                        break;
                    case 7:
                        CurrentMenu.Func8();
                        break;
                    case 8:
                        CurrentMenu.Func9();
                        break;
                    case 9:
                        CurrentMenu.Close();
                        break;
                }
            }
            if (Pressed_W())
            {
                // The counter is reset before each move so the limit in GoOneUp and GoOneDown
                // counts only the empty rows skipped during one press.
                _TimesMoved = 0;
                GoOneUp();
                Refresh();
            }
            if (Pressed_S())
            {
                _TimesMoved = 0;
                GoOneDown();
                Refresh();
            }


            //////////////////
            ///LEFT AND RIGHT
            /////////////////
            if (Input.GetKey(KeyCode.A))
            {
                // Row 9 has no left or right action, so holding A or D on the close row does
                // nothing.
                switch (Selected)
                {
                    case 0:
                        CurrentMenu.LeftFunc1();
                        break;
                    case 1:
                        CurrentMenu.LeftFunc2();
                        break;
                    case 2:
                        CurrentMenu.LeftFunc3();
                        break;
                    case 3:
                        CurrentMenu.LeftFunc4();
                        break;
                    case 4:
                        CurrentMenu.LeftFunc5();
                        break;
                    case 5:
                        CurrentMenu.LeftFunc6();
                        break;
                    case 6:
                        CurrentMenu.LeftFunc7();
                        break;
                    case 7:
                        CurrentMenu.LeftFunc8();
                        break;
                    case 8:
                        CurrentMenu.LeftFunc9();
                        break;
                }
            }
            if (Input.GetKey(KeyCode.D))
            {
                switch (Selected)
                {
                    case 0:
                        CurrentMenu.RightFunc1();
                        break;
                    case 1:
                        CurrentMenu.RightFunc2();
                        break;
                    case 2:
                        CurrentMenu.RightFunc3();
                        break;
                    case 3:
                        CurrentMenu.RightFunc4();
                        break;
                    case 4:
                        CurrentMenu.RightFunc5();
                        break;
                    case 5:
                        CurrentMenu.RightFunc6();
                        break;
                    case 6:
                        CurrentMenu.RightFunc7();
                        break;
                    case 7:
                        CurrentMenu.RightFunc8();
                        break;
                    case 8:
                        CurrentMenu.RightFunc9();
                        break;
                }
            }
        }
        public void Select(int index)
        {
            // The first argument is an offset into ListStuff, while the text is read from the
            // label at Selected rather than from ListStuff.
            OnListSelect(ListIndex + index, kg_PoseMod2.Labels[Selected].text);
        }
        /// <summary>
        /// Moves the pointer up one row, wrapping from 0 to 9 and skipping rows whose label text is
        /// empty by calling itself again.
        /// </summary>
        public void GoOneUp()
        {
            _TimesMoved++;
            // If every row is empty the recursion would never stop; after more than 10 steps the
            // "Crash" menu is shown instead.
            if(_TimesMoved > kg_PoseMod2.LabelCount)
            {
                kg_PoseMod2.ShowMenu("Crash");
                return;
            }
            Selected--;
            if (Selected < 0) Selected = 9;
            if (
                kg_PoseMod2.Labels[Selected].text == ""
                )
            {
                GoOneUp();
            }
        }
        /// <summary>
        /// Moves the pointer down one row, wrapping from 9 to 0, with the same empty-row skip and
        /// step limit as GoOneUp.
        /// </summary>
        public void GoOneDown()
        {
            _TimesMoved++;
            if(_TimesMoved > kg_PoseMod2.LabelCount)
            {
                kg_PoseMod2.ShowMenu("Crash");
                return;
            }
            Selected++;
            if (Selected > 9) Selected = 0;
            if (
                kg_PoseMod2.Labels[Selected].text == ""
                )
            {
                GoOneDown();
            }
        }
        /// <summary>
        /// Only the pointer's y changes, taken from the label position table for the selected row;
        /// x and z are kept.
        /// </summary>
        public void Refresh()
        {
            Pointer.localPosition = new Vector3(Pointer.localPosition.x, kg_PoseMod2.LabelPositions[Selected], Pointer.localPosition.z);
        }
        /// <summary>
        /// Rows 1 to 7 show a window of seven list entries starting at ListIndex; for example
        /// ListIndex 14 fills them with entries 14 to 20.
        /// </summary>
        public void ListRefresh()
        {
            for (int i = 1; i < 8; i++)
            {
                int j = ListIndex + i - 1;
                // Rows past the end of the list are blanked, which is what makes GoOneUp and
                // GoOneDown skip them.
                if (j < ListStuff.Length)
                    kg_PoseMod2.Labels[i].text = ListStuff[j];
                else
                    kg_PoseMod2.Labels[i].text = "";
            }
            Refresh();
        }
        static string XboxA;

        delegate bool _Pressed_E();
        delegate bool _Pressed_S();
        delegate bool _Pressed_W();

        static _Pressed_E Pressed_E;
        static _Pressed_S Pressed_S;
        static _Pressed_W Pressed_W;

        /// <summary>
        /// Chooses the input source for each key once: controller or game input when the lookup
        /// works, otherwise keyboard keys.
        /// </summary>
        public static void CrashTest()
        {
            try
            {
                XboxA = (string)sytaza.AssemblyCSharp["InputNames"].Field("Xbox_A").GetValue(null);
                // This call only checks that the button name is known to the input manager; if any
                // step throws, the E key is used instead.
                Input.GetButtonDown(XboxA);
                Pressed_E = Pressed_E_Game;
            }
            catch
            {
                Pressed_E = Pressed_E_Keyboard;
            }

            try
            {

                var Field = sytaza.AssemblyCSharp["InputManagerScript"].Field("TappedDown");
                // The game's input script is used when its flag can be read; otherwise the
                // keyboard is used.
                if (Field.GetValue(Field) is bool)
                    Pressed_S = Pressed_S_Game;
                else
                    Pressed_S = Pressed_S_Keyboard;
            }
            catch
            {
                Pressed_S = Pressed_S_Keyboard;
            }

            try
            {
                var Field = sytaza.AssemblyCSharp["InputManagerScript"].Field("TappedUp");
                if (Field.GetValue(Field) is bool)
                    Pressed_W = Pressed_W_Game;
                else
                    Pressed_W = Pressed_W_Keyboard;
            }
            catch
            {
                Pressed_W = Pressed_W_Keyboard;
            }
        }
        static bool Pressed_E_Game() { return Input.GetButtonDown(XboxA); }
        static bool Pressed_E_Keyboard() { return Input.GetKeyUp(KeyCode.E); }
        /// <summary>
        /// The field is looked up again by reflection on every call, that is on every frame.
        /// </summary>
        static bool Pressed_S_Game() { var Field = sytaza.AssemblyCSharp["InputManagerScript"].Field("TappedDown"); return (bool)Field.GetValue(Field); }
        static bool Pressed_S_Keyboard() { return Input.GetKeyUp(KeyCode.S) || Input.GetKeyUp(KeyCode.DownArrow); }
        static bool Pressed_W_Game() { var Field = sytaza.AssemblyCSharp["InputManagerScript"].Field("TappedUp"); return (bool)Field.GetValue(Field); }
        static bool Pressed_W_Keyboard() { return Input.GetKeyUp(KeyCode.W) || Input.GetKeyUp(KeyCode.UpArrow); }
    }
}
