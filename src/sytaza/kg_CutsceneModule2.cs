/*
 * Runs a cutscene script, a text file of colon-separated lines, on the GameObject this component
 * is attached to. PlayCutscene collects macro definitions from an optional Header.txt and from the
 * script, and expands macro calls inline into FileLines. It then adds one component for each type
 * in kg_PoseMod2.PoseModCommands and PoseModConditions and calls their OnRun. Each Update executes
 * the line at CurrentCommand: a variable assignment into Vars, a reflected field or method access
 * on a scene component, a jump, an if/then/else, arithmetic, or a call to a matching public method
 * on a command component. The OneFrame, HoldFrame and EditObj properties mirror fields on the
 * first command component, so that component and the script share run state. Errors are caught per
 * line and written to CutsceneError.txt, and the component destroys itself after the last line or
 * an end command.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Reflection;

namespace sytaza
{
    /// <summary>
    /// Update runs as soon as the component is enabled, and it reads FileLines and
    /// _PoseModCommands, so PlayCutscene must run before the first Update.
    /// </summary>
    public class kg_CutsceneModule2 : UnityEngine.MonoBehaviour
    {

        /// <summary>
        /// One instance per type in kg_PoseMod2.PoseModCommands, in the same order, so index y in
        /// that list finds its instance here; element 0 also holds the OneFrame, HoldFrame, EditObj
        /// and ErrorMessage fields.
        /// </summary>
        private UnityEngine.MonoBehaviour[] _PoseModCommands;
        /// <summary>
        /// One instance per type in kg_PoseMod2.PoseModConditions, kept in the same order as that
        /// list so IF_Condition can map a found method back to its instance.
        /// </summary>
        private UnityEngine.MonoBehaviour[] _PoseModConditions;

        /// <summary>
        /// Script variables. "[name]:text" stores a string, "[name]:&lt;Type&gt;:..." stores
        /// whatever object a component field holds, and add/sub/mul/div replace the value with a
        /// float.
        /// </summary>
        private Dictionary<string, object> Vars = new Dictionary<string, object>();
        /// <summary>
        /// Macros by name. The header file and the script both add to it, and a later definition
        /// with the same name replaces an earlier one.
        /// </summary>
        private Dictionary<string, kg_cutsceneMacro> Macros = new Dictionary<string, kg_cutsceneMacro>();
        /// <summary>
        /// The script after macro expansion. Every line index used by jumps, errors and Branches
        /// refers to this list, and _if rewrites the then and else lines in place.
        /// </summary>
        private List<string> FileLines;
        /// <summary>
        /// Original text of then/else lines, stored by line index the first time an if reaches
        /// them.
        /// </summary>
        private Dictionary<int, string> Branches = new Dictionary<int, string>();

        /// <summary>
        /// The last line split on ':'. IF_Condition also reads it, so it still holds the if line
        /// while conditions are evaluated.
        /// </summary>
        private string[] Commands;
        /// <summary>
        /// Zero-based index into FileLines of the line being executed.
        /// </summary>
        private int CurrentCommand = 0;

        private string _command;

        public FieldInfo REF_OneFrame;
        public bool __OneFrame; 
        /// <summary>
        /// Reads and writes the "_OneFrame" field of the first command component. The FieldInfo is
        /// looked up once and cached. When that field doesn't exist, only __OneFrame is used. When
        /// true, Update keeps executing lines in the same frame.
        /// </summary>
        public bool OneFrame
        {
            get
            {
                if (REF_OneFrame == null)
                    REF_OneFrame = sytaza.GetField(_PoseModCommands[0], "_OneFrame");

                if (REF_OneFrame != null)
                    __OneFrame = (bool)REF_OneFrame.GetValue(_PoseModCommands[0]);

                return __OneFrame;
            }
            set
            {
                if (REF_OneFrame == null)
                    REF_OneFrame = sytaza.GetField(_PoseModCommands[0], "_OneFrame");

                if (REF_OneFrame != null)
                    REF_OneFrame.SetValue(_PoseModCommands[0], value);

                __OneFrame = value;
            }
        }

        public FieldInfo REF_HoldFrame;
        public bool __HoldFrame;
        /// <summary>
        /// Mirrors the "_HoldFrame" field of the first command component in the same way as
        /// OneFrame. While true, Update doesn't advance, so the same line runs again next frame.
        /// </summary>
        public bool HoldFrame
        {
            get
            {
                if (REF_HoldFrame == null)
                    REF_HoldFrame = sytaza.GetField(_PoseModCommands[0], "_HoldFrame");

                if (REF_HoldFrame != null)
                    __HoldFrame = (bool)REF_HoldFrame.GetValue(_PoseModCommands[0]);

                return __HoldFrame;
            }
            set
            {
                if (REF_HoldFrame == null)
                    REF_HoldFrame = sytaza.GetField(_PoseModCommands[0], "_HoldFrame");

                if (REF_HoldFrame != null)
                    REF_HoldFrame.SetValue(_PoseModCommands[0], value);

                __HoldFrame = value;
            }
        }


        public FieldInfo REF_EditObj;
        public UnityEngine.GameObject __EditObj;
        /// <summary>
        /// Mirrors the "EditObj" field of the first command component. It is passed as the parent
        /// object to kg_PoseMod2.ProcessParam when lines resolve objects and parameters, and a
        /// "&lt;0&gt;:address" line sets it.
        /// </summary>
        public UnityEngine.GameObject EditObj
        {
            get
            {
                if (REF_EditObj == null)
                    REF_EditObj = sytaza.GetField(_PoseModCommands[0], "EditObj");

                if (REF_EditObj != null)
                    __EditObj = (UnityEngine.GameObject)REF_EditObj.GetValue(_PoseModCommands[0]);

                return __EditObj;
            }
            set
            {
                if (REF_EditObj == null)
                    REF_EditObj = sytaza.GetField(_PoseModCommands[0], "EditObj");

                if (REF_EditObj != null)
                    REF_EditObj.SetValue(_PoseModCommands[0], value);

                __EditObj = value;
            }
        }


        /// <summary>
        /// Loads the script named by cutsceneToload and prepares it; it doesn't execute any line
        /// itself. CurrentCommand is reset, but Vars, Macros and Branches are left as they are.
        /// </summary>
        public void PlayCutscene(string cutsceneToload)
        {
            CurrentCommand = 0;

            // Replaces FileLines with the lines of fileName and records every macro it defines.
            // Because FileLines is replaced on each call, only the macros from the header survive;
            // its other lines are dropped.
            void load(string fileName)
            {
                FileLines = new List<string>();
                FileLines.AddRange(File.ReadAllLines(fileName));
                for (int i = 0; i < FileLines.Count; i++)
                {
                    string s = FileLines[i].Trim();
                    // A macro definition is a line such as "{move}:OBJ:POS". The name is the first
                    // field with its braces removed, and the remaining fields are the parameter
                    // tokens, kept untrimmed.
                    if (s.IsValid() && s[0] == '{')
                    {
                        string[] macroCmd = s.Split(':');
                        string macroName = macroCmd[0].Replace("{", "").Replace("}", "");
                        macroName = macroName.Trim();

                        if (macroName.IsValid())
                        {
                            List<string> macroLines = new List<string>();

                            // The body is every following line up to, but not including, the first
                            // line starting with '#'. If there is no such line, the body runs to
                            // the end of the file. The definition lines stay in FileLines, and the
                            // '{' case of Update skips them at run time.
                            for (int j = i + 1; j < FileLines.Count; j++)
                            {
                                string m_s = FileLines[j].Trim();
                                if (m_s.StartsWith("#")) break;
                                macroLines.Add(m_s);
                            }

                            // The parameter names are the fields after the name. "{move}:OBJ:POS"
                            // gives ["OBJ", "POS"], and a definition without fields gives an empty
                            // array.
                            string[] par = new string[macroCmd.Length - 1];
                            for (int j = 0; j < par.Length; j++)
                                par[j] = macroCmd[j + 1];
                            Macros[macroName] = new kg_cutsceneMacro(macroName, macroLines, par);
                        }
                    }
                }
            }

            // The header is loaded first, so the script's own macros replace header macros that
            // have the same name.
            string headerFile = kg_PoseMod2.Dir_PoseMod + "Cutscenes/ModScript/Header.txt";

            if (File.Exists(headerFile))
                load(headerFile);

            load(cutsceneToload);

        // Expands macro calls. Each pass stops at the first line whose first field equals a macro
        // name and restarts from the top, so calls inside inserted bodies are expanded too. The
        // definition line "{move}:..." never matches, because its first field still carries the
        // braces.
        UpdateMacros:;
            for (int i = 0; i < FileLines.Count; i++)
            {
                string ln = FileLines[i].Trim();

                if (ln.IsValid())
                {
                    string[] s = ln.Split(':');

                    // The name is matched without trimming the first field, so "move :x" doesn't
                    // call macro "move".
                    if (Macros.ContainsKey(s[0]))
                    {
                        kg_cutsceneMacro mcr = Macros[s[0]];
                        string[] newmc_lines = new string[mcr.Commands.Count];
                        for (int j = 0; j < newmc_lines.Length; j++)
                        {
                            newmc_lines[j] = mcr.Commands[j];

                            for (int k = 0; k < mcr.Parameters.Length; k++)
                            {
                                // Parameter tokens are replaced by plain text substitution, in
                                // parameter order. Calling "move:Cube:Up" on a body line
                                // "pos:OBJ:POS" gives "pos:Cube:Up". A call with fewer arguments
                                // than parameters throws here, and extra arguments are ignored.
                                newmc_lines[j] = newmc_lines[j].Replace(mcr.Parameters[k], s[k + 1]);
                            }
                        }

                        // The call line becomes empty, and the body is inserted before it, so the
                        // expanded lines take the call's place followed by one blank line that
                        // Update skips.
                        FileLines[i] = string.Empty;
                        FileLines.InsertRange(i, newmc_lines);
                        goto UpdateMacros;
                    }
                }
            }

            // Adds one component per command type. Each one's ThisCutscene field, if any, is
            // pointed at the first command instance, and OnRun, if any, is invoked in list order.
            // When OnRun runs for instance i, only instances up to i exist.
            _PoseModCommands = new UnityEngine.MonoBehaviour[kg_PoseMod2.PoseModCommands.Count];
            for (int i = 0; i < kg_PoseMod2.PoseModCommands.Count; i++)
            {
                _PoseModCommands[i] = base.gameObject.AddComponent(kg_PoseMod2.PoseModCommands[i]) as UnityEngine.MonoBehaviour;

                FieldInfo cutscene = sytaza.GetField(_PoseModCommands[i], "ThisCutscene");
                if (cutscene != null)
                    cutscene.SetValue(_PoseModCommands[i], _PoseModCommands[0]);

                MethodInfo onRun = sytaza.GetMethod(_PoseModCommands[i], "OnRun");
                if (onRun != null)
                    onRun.Invoke(_PoseModCommands[i], null);
            }

            // Condition components get the same setup. Their ThisCutscene also points at the first
            // command instance, not at a condition.
            _PoseModConditions = new UnityEngine.MonoBehaviour[kg_PoseMod2.PoseModConditions.Count];
            for (int i = 0; i < kg_PoseMod2.PoseModConditions.Count; i++)
            {
                _PoseModConditions[i] = base.gameObject.AddComponent(kg_PoseMod2.PoseModConditions[i]) as UnityEngine.MonoBehaviour;

                FieldInfo cutscene = sytaza.GetField(_PoseModConditions[i], "ThisCutscene");
                if (cutscene != null)
                    cutscene.SetValue(_PoseModConditions[i], _PoseModCommands[0]);

                MethodInfo onRun = sytaza.GetMethod(_PoseModConditions[i], "OnRun");
                if (onRun != null)
                    onRun.Invoke(_PoseModConditions[i], null);
            }
        }

        /// <summary>
        /// Overwrites CutsceneError.txt with two lines: the failing line's text and its index. The
        /// index counts lines of FileLines after macro expansion, starting at zero, so it can
        /// differ from the line number in the script file.
        /// </summary>
        public void CutsceneCrashLog(string msg)
        {
            string[] cr_log = new string[2];

            cr_log[0] = "Command '" + FileLines[CurrentCommand] + "'";
            cr_log[1] = "Line '" + CurrentCommand + "' ERROR: " + msg;

            File.WriteAllLines(kg_PoseMod2.Dir_PoseMod + "CutsceneError.txt", cr_log);
        }



        /// <summary>
        /// Replaces each "[name]" in the line with the value of a string variable. For an unknown
        /// name it puts an empty string. Other variables stay as "[name]", so a later step can pass
        /// them as objects. With Vars["who"] = "Bob" and Vars["n"] = 2f, "say:[who]:[n]:[x]"
        /// becomes "say:Bob:[n]:".
        /// </summary>
        public string ReadVarsString(string line)
        {
            string retVal = line;

            bool isVar = true;
            char[] c;

            int initPos = 0;
            int endPos = 0;

        // After each replacement the scan restarts on the new text, because the character
        // positions have changed.
        GetVar:;
            isVar = true;
            c = retVal.ToCharArray();

            for (int i = 0; i < c.Length; i++)
            {
                if (isVar)
                {
                    // Between '[' and ']', another '[' is taken as part of the name.
                    if (c[i] == '[')
                    {
                        isVar = false;
                        initPos = i;
                    }
                }
                else
                {
                    if (c[i] == ']')
                    {
                        string varName = string.Empty;
                        endPos = i;

                        for (int j = initPos + 1; j < endPos; j++)
                            varName += c[j];

                        string valDef;

                        if (Vars.ContainsKey(varName))
                        {
                            // The test is on the type name, so any type whose name contains
                            // "tring" counts as text here.
                            if (Vars[varName].GetType().Name.Contains("tring")) //Is Var a string? im lazy so use the annoying type detector
                                valDef = Vars[varName].ToString();
                            else
                            {
                                // Any other variable stays as "[name]", to be passed as its object.
                                isVar = true;
                                continue;
                            }
                        }
                        else
                            valDef = string.Empty;

                        // Replace removes every occurrence of this "[name]" at once, not just the
                        // one found.
                        retVal = retVal.Replace("[" + varName + "]", valDef);
                        goto GetVar;
                    }
                }
            }

            return retVal;
        }


        /// <summary>
        /// Executes the line at CurrentCommand and then, at End, decides whether to advance, stop,
        /// or continue in the same frame. The jmp and skip commands leave the method by their own
        /// paths.
        /// </summary>
        public void Update()
        {
            // Target for jmp and for OneFrame. Both re-enter with the next line in the same frame.
            a:;

                    try
                    {
                        _command = FileLines[CurrentCommand].Trim();
                        // Empty lines, including the ones left by macro expansion and by blanked
                        // then/else lines, do nothing.
                        if (_command.Length == 0) goto End;

                        // Lines starting with '#', '/', ';' or ':' are skipped. This covers
                        // comments, macro terminators and labels written as ":name".
                        switch (_command[0])
                        {
                            case '#':
                            case '/':
                            case ';':
                            case ':':
                                goto End;

                            //CALL FUNCTION OF OBJECT COMPONENT
                            case '<':
                                // Component access, "<Type>:address:OPERATION:...". The raw line
                                // is split without ReadVarsString, so "[name]" fields are looked
                                // up in Vars as objects rather than substituted as text. A missing
                                // object or component, or an unknown operation, does nothing.
                                Commands = FileLines[CurrentCommand].Split(':');
                                //objName = type of object
                                string objName = this.Commands[0].Trim().Replace("<", "").Replace(">", "");
                                //objAddress = gameobject address
                                string objAddress = this.Commands[1];

                                // "<0>:address" only sets EditObj. It resolves the address with no
                                // parent.
                                if (objName == "0")
                                    EditObj = (UnityEngine.GameObject)kg_PoseMod2.ProcessParam("GAMEOBJECT", objAddress, null);
                                else
                                {
                                    // The address is resolved relative to the current EditObj.
                                    UnityEngine.GameObject parentObj = EditObj;
                                    UnityEngine.GameObject gObj = (UnityEngine.GameObject)kg_PoseMod2.ProcessParam("GAMEOBJECT", objAddress, parentObj);

                                    if (gObj != null)
                                    {
                                        UnityEngine.Component gObjComponent = gObj.GetComponent(objName);

                                        if (gObjComponent != null)
                                        {
                                            string oper = Commands[2].ToUpperInvariant().Trim();
                                            switch (oper)
                                            {
                                                case "CALL":
                                                    MethodInfo gObjMethod = sytaza.GetMethod(gObjComponent, this.Commands[3]);
                                                    // CALL invokes a method with no arguments by name.
                                                    // If no method is found, gObjMethod is null and the
                                                    // call throws into the crash log.
                                                    gObjMethod.Invoke(gObjComponent, null);
                                                    break;

                                                case "SET":
                                                    string paramName = this.Commands[3];

                                                    // Array form of SET:
                                                    // "<Type>:addr:SET:<2>items:Type:value" writes
                                                    // element 2 of the list field "items". The text
                                                    // before '>' loses its '<' and becomes the index.
                                                    if (paramName[0] == '<') //array
                                                    {
                                                        string[] arr_command = paramName.Split('>');
                                                        int arrayElement = sytaza.ToInt(arr_command[0].Remove(0, 1));
                                                        IList gObjArray = (IList)sytaza.GetFieldOrPropertyValue(gObjComponent, arr_command[1]);

                                                        paramName = this.Commands[4];
                                                        // The value is either "[var]", an object from Vars,
                                                        // or a type name followed by its text, which
                                                        // ProcessParam converts. For example, "Single:2" is
                                                        // taken from fields 4 and 5.
                                                        if (paramName[0] == '[')
                                                        {
                                                            gObjArray[arrayElement] = this.Vars[paramName.Replace("[", "").Replace("]", "")];
                                                        }
                                                         else
                                                            gObjArray[arrayElement] = kg_PoseMod2.ProcessParam(paramName, this.Commands[5], parentObj);
                                                    }
                                                    else
                                                    {

                                                        paramName = this.Commands[4];
                                                        if (paramName[0] == '[')
                                                        {
                                                            sytaza.EditFieldAndProperty(gObjComponent, this.Commands[3], this.Vars[paramName.Replace("[", "").Replace("]", "")]);
                                                        }
                                                        else
                                                            sytaza.EditFieldAndProperty(gObjComponent, this.Commands[3], kg_PoseMod2.ProcessParam(paramName, this.Commands[5], parentObj));
                                                    }
                                                    break;
                                                // INVOKE uses MonoBehaviour.Invoke with no delay, so
                                                // it throws if the component isn't a MonoBehaviour.
                                                case "INVOKE":
                                                    ((UnityEngine.MonoBehaviour)gObjComponent).Invoke(this.Commands[3], 0f);
                                                    break;

                                                case "SENDMESSAGE":
                                                    gObjComponent.SendMessage(this.Commands[3], UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                    break;

                                                case "BROADCASTMESSAGE":
                                                    gObjComponent.BroadcastMessage(this.Commands[3], UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                    break;

                                                case "ARRAYSET":
                                                    // "<Type>:addr:ARRAYSET:field:index:value..." is the
                                                    // same as the SET array form, but the index is a
                                                    // separate field. A value given as "[var]" sits in
                                                    // field 5, and a type/text pair sits in fields 5 and
                                                    // 6.
                                                    string paramName2 = this.Commands[5];
                                                    int index = sytaza.ToInt(this.Commands[4]);
                                                    IList gObjArray2 = (IList)sytaza.GetFieldOrPropertyValue(gObjComponent, this.Commands[3]);

                                                    if (paramName2[0] == '[')
                                                        gObjArray2[index] = this.Vars[paramName2.Replace("[", "").Replace("]", "")];
                                                    else
                                                        gObjArray2[index] = kg_PoseMod2.ProcessParam(paramName2, this.Commands[6], parentObj);

                                                    break;

                                            }
                                        }
                                    }
                                }

                                break;

                            //SET VALUE AS VAR

                            case '[':
                                // Variable assignment. "[name]:text" stores the untrimmed text
                                // after the first colon as a string. "[name]:<Type>:address:field"
                                // stores the value of a field or property of a component.
                                Commands = FileLines[CurrentCommand].Split(':');
                                _command = Commands[0].Trim();
                                _command = _command.Replace("[", "").Replace("]", "");

                                string varType = this.Commands[1].Trim();

                                // Only the component form throws when the object or component is
                                // missing. The error reaches the catch and the crash log, and the
                                // script goes on.
                                if (varType[0] == '<')
                                {
                                    varType = varType.Replace("<", "").Replace(">", "");
                                    string varObj = Commands[2];
                                    UnityEngine.GameObject parentObj3 = EditObj;
                                    UnityEngine.GameObject gObj2 = (UnityEngine.GameObject)kg_PoseMod2.ProcessParam("GAMEOBJECT", varObj, parentObj3);

                                    if (gObj2 != null)
                                    {
                                        UnityEngine.Component gObjComponent = gObj2.GetComponent(varType);
                                        if(gObjComponent != null)
                                        {
                                            string cmd = this.Commands[3].Trim();
                                            if (cmd[0] == '<') //array
                                            {
                                                string[] arr_command = cmd.Split('>');
                                                arr_command[0] = arr_command[0].Remove(0, 1);
                                                int arrayElement = sytaza.ToInt(arr_command[0]);
                                                // For "<3>items", arr_command[0] becomes "3", and
                                                // removing 2 + 1 characters leaves "items". So this
                                                // reads element 3 of the list field "items".
                                                Vars[_command] = ((IList)sytaza.GetFieldOrPropertyValue(gObjComponent, cmd.Remove(0, 2 + arr_command[0].Length)))[arrayElement];
                                            }
                                            else
                                                Vars[_command] = sytaza.GetFieldOrPropertyValue(gObjComponent, cmd);
                                        }
                                        else
                                            throw new Exception("GameObject \"" + varObj + "\" doesn't has a component named\"" + varType + "\".");
                                    }
                                    else
                                        throw new Exception("GameObject \"" + varObj + "\" doesn't exists.");
                                }
                                else
                                {
                                    Vars[_command] = this.Commands[1];
                                }
                                break;

                            //Bracket
                            case '{':
                                while (!FileLines[++CurrentCommand].Trim().StartsWith("#")) ;
                                // The loop leaves CurrentCommand on the macro's '#' line, and End
                                // then steps past it, so a definition body is never executed in
                                // place.
                                break;
                            //COMMANDS
                            default:

                                // Only here are string variables substituted into the text before
                                // the line is split. The command name is matched in lower case.
                                string s = ReadVarsString(FileLines[CurrentCommand]);

                                Commands = s.Split(':');
                                _command = Commands[0].ToLower().Trim();

                                switch (_command)
                                {
                                    //WIP COMMAND DO NOT USE
                                    case "_test":
                                        {
                                            // Writes "ran.txt" relative to the process's working
                                            // directory.
                                            System.IO.File.WriteAllText("ran.txt", "oof");
                                        }
                                        break;

                                    case "lbl":
                                    case "label":
                                        break;

                                    //Jump
                                    case "jmp":
                                        {
                                            // Jumps to the first line that equals "label:X" or
                                            // "lbl:X" exactly. Untrimmed lines with extra spaces
                                            // do not match. goto a then runs the label line (a
                                            // no-op) and advances in the same frame. A missing
                                            // label is an error on the jmp line.
                                            int jmpLine = CurrentCommand;
                                            CurrentCommand = 0;

                                            foreach (string nextlabel in FileLines)
                                            {
                                                if (nextlabel == "label:" + Commands[1])
                                                {
                                                    break;
                                                }
                                                if (nextlabel == "lbl:" + Commands[1])
                                                {
                                                    break;
                                                }

                                                CurrentCommand += 1;

                                            }
                                            // The foreach only ends without a match after counting
                                            // every line, so CurrentCommand == FileLines.Count
                                            // means the label wasn't found.
                                            if (CurrentCommand >= FileLines.Count)
                                            {
                                                CurrentCommand = jmpLine;
                                                throw new Exception("Label '" + Commands[1] + "' doesn't exists.");
                                            }
                                            goto a;
                                        }

                                    case "skip":
                                        // Moves to the next line and ends the frame without
                                        // checking HoldFrame or OneFrame; past the last line the
                                        // script ends.
                                        CurrentCommand++;
                                        if (CurrentCommand < FileLines.Count)
                                            return;
                                        goto case "end";

                                    case "end":
                                        // "end" and "skip" past the last line disable and destroy
                                        // this component, and Update stops being called.
                                        this.enabled = false;
                                        Destroy(this);
                                        return;

                                    //If statements
                                    case "if":
                                        // _if receives the line after variable substitution, not
                                        // the split fields.
                                        _if(s);
                                        break;

                                    //Math
                                    case "add":
                                        {
                                            // Each math command stores a float, so the variable is
                                            // no longer a string afterward. From then on
                                            // ReadVarsString leaves "[name]" in place, and it is
                                            // passed as an object wherever a field starts with
                                            // '['. A missing variable or non-numeric text throws
                                            // into the crash log.
                                            string varName = Commands[1].Trim();
                                            // The variable may hold a float or text holding a
                                            // number, such as one stored by "[name]:5".
                                            Vars[varName] = Convert.ToSingle(Vars[varName]) + sytaza.ToFloat(Commands[2].Trim());
                                            break;
                                        }

                                    case "sub":
                                        {
                                            string varName = Commands[1].Trim();
                                            Vars[varName] = Convert.ToSingle(Vars[varName]) - sytaza.ToFloat(Commands[2].Trim());
                                            break;
                                        }

                                    case "mul":
                                        {
                                            string varName = Commands[1].Trim();
                                            Vars[varName] = Convert.ToSingle(Vars[varName]) * sytaza.ToFloat(Commands[2].Trim());
                                            break;
                                        }

                                    case "div":
                                        {
                                            string varName = Commands[1].Trim();
                                            // Float division by zero gives infinity or NaN rather
                                            // than throwing.
                                            Vars[varName] = Convert.ToSingle(Vars[varName]) / sytaza.ToFloat(Commands[2].Trim());
                                            break;
                                        }


                                    //Run PoseMod Commands
                                    default:

                                        // Any other name calls a public method on a command
                                        // component. Dots in the name become "__", so "cam.move"
                                        // looks for a method named "cam__move".
                                        int i = 0;
                                        int y = 0;
                                        var _params = default(ParameterInfo[]);
                                        var findCommand = new Func<System.Type, MethodInfo>((Type type) =>
                                        {
                                            string methodName = _command.Replace(".", "__");
                                            MethodInfo[] methods = type.GetMethods();
                                            List<MethodInfo> matches = new List<MethodInfo>();

                                            for (int j = 0; j < methods.Length; j++)
                                                if (methods[j].Name == methodName)
                                                {
                                                    _params = methods[j].GetParameters();
                                                    if (Commands.Length >= _params.Length)
                                                        matches.Add(methods[j]);
                                                }

                                            if (matches.Count == 0)
                                                return null;

                                            return matches[0];
                                        });

                                        MethodInfo methodc = null;
                                        UnityEngine.MonoBehaviour _obj = null;

                                        //Get the command
                                        for (y = 0; y < kg_PoseMod2.PoseModCommands.Count; y++)
                                        {
                                            // Types are searched in list order, and the first type
                                            // that has a matching method wins, even if a later
                                            // type also defines it.
                                            MethodInfo method = findCommand(kg_PoseMod2.PoseModCommands[y]);

                                            if (method != null)
                                            {
                                                methodc = method;
                                                break;
                                            }
                                        }

                                        if (methodc == null)
                                            throw new Exception("Command '" + _command + "' doesn't exists. You can add a / before it if it's not a command.");

                                        // Works because _PoseModCommands was built in the same
                                        // order as kg_PoseMod2.PoseModCommands.
                                        _obj = _PoseModCommands[y];
                                        _params = methodc.GetParameters();

                                        //Get the parameters
                                        object[] obj = new object[_params.Length];

                                        // Extra fields beyond the parameter count are ignored.
                                        if (_params.Length > Commands.Length - 1)
                                            throw new Exception("Not enought parameters.");

                                        for (i = 0; i < _params.Length; i++)
                                        {
                                            string parameter = _params[i].ParameterType.Name;
                                            UnityEngine.GameObject objParent = EditObj;

                                            // An argument starting with '[' passes the stored
                                            // object, which is how non-string variables reach
                                            // commands. An empty argument throws here.
                                            if (Commands[i + 1][0] == '[') //If is var
                                            {
                                                obj[i] = Vars[Commands[i + 1].Replace("[", "").Replace("]", "")];
                                            }
                                            else
                                            {
                                                // ProcessParam gets the parameter's type name, such
                                                // as "Single" or "GameObject", the raw text, and the
                                                // current EditObj.
                                                obj[i] = kg_PoseMod2.ProcessParam(parameter, Commands[i + 1], objParent);
                                            }
                                        }

                                        UnityEngine.MonoBehaviour.print("calling cmd " + _command + " on " + y);
                                        methodc.Invoke(_obj, obj);

                                        break;
                                }
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        string exMessage;
                        // A non-empty ErrorMessage on the first command component is logged
                        // instead of the exception text. An error doesn't stop the script:
                        // execution falls through to End and moves on.
                        string realEx = (string)sytaza.GetFieldValue(_PoseModCommands[0], "ErrorMessage");

                        if (realEx.IsValid())
                            exMessage = realEx;
                        else
                            exMessage = ex.Message + "\r\n" + ex.StackTrace;
                        CutsceneCrashLog(exMessage);
                    }
            End:;

            // HoldFrame returns before advancing, so the same line runs again on the next frame
            // until something clears the flag.
            if (HoldFrame)
                return;
            CurrentCommand += 1;

            // Past the last line, the component disables and destroys itself, and the script ends.
            if (CurrentCommand >= FileLines.Count)
            {
                this.enabled = false;
                Destroy(this);
                return;
            }


            // With OneFrame set, the next line runs immediately. Lines keep running in this frame
            // until the flag is cleared, HoldFrame is set, or the script ends.
            if (OneFrame)
                goto a;
        }


        /// <summary>
        /// Evaluates "if:" lines. Each "(name:arg...)" group is replaced by "&lt;True&gt;" or
        /// "&lt;False&gt;" from IF_Condition, and the result picks which of the next two lines
        /// runs. For example, "if:(isOn:Lamp) AND (hasKey)" becomes "&lt;True&gt; AND
        /// &lt;False&gt;", which is false.
        /// </summary>
        public void _if(string line)
        {

            string arg = "";
            bool read = false;
            int i = 0;

            // Drops the first three characters of the trimmed line, the "if:" prefix.
            string newLine = line.Trim().Remove(0, 3);

            a:;
            while (i < newLine.Length)
            {
                // A '(' while already reading restarts the argument, so the innermost group is
                // evaluated first. "((a))" becomes "(<True>)", then "<True>".
                if (newLine[i] == '(')
                {
                    read = true;
                    arg = "";
                }
                else if (read)
                {
                    if (newLine[i] == ')')
                    {
                        // After each replacement the scan restarts at position 0 on the rewritten
                        // line. Identical groups are all replaced at once.
                        newLine = newLine.Replace("(" + arg + ")", IF_Condition(arg));
                        arg = "";
                        read = false;
                        i = 0;
                        goto a;
                    }
                    else
                        arg += newLine[i];
                }
                i++;

            }

            // Results joined by AND/OR go through the gate parser.
            bool result = newLine.Contains("<") ? IF_Condition(new string[] { newLine }) : sytaza.ReadBool(newLine);

            // The then line (next) and else line (after it) keep their text in Branches, so each
            // time the if runs, the branch that matches is put in place and the other blanked.
            for (int b = 1; b <= 2; b++)
            {
                // Line at + 1 is the then line, checked for a "then:" prefix, and line at + 2 is
                // the else line, checked for "else:". The stored text is the trimmed line without
                // its five-character prefix.
                int at = CurrentCommand + b;
                if (!Branches.ContainsKey(at) && at < FileLines.Count && FileLines[at].Trim().ToLower().StartsWith(b == 1 ? "then:" : "else:"))
                    Branches[at] = FileLines[at].Trim().Remove(0, 5);
                // The branch that matches gets its stored text back and the other becomes empty.
                // Because the original text is kept, an if reached again through jmp can pick a
                // different branch.
                if (Branches.ContainsKey(at))
                    FileLines[at] = (b == 1) == result ? Branches[at] : string.Empty;
            }

            // When false, the line after the if is skipped, and End advances once more.
            if (!result)
                CurrentCommand++;
        }

        /// <summary>
        /// Evaluates one "name:arg..." condition and returns "&lt;True&gt;" or "&lt;False&gt;", the
        /// form the gate parser expects.
        /// </summary>
        public string IF_Condition(string condition)
        {
            return "<" + IF_Condition(condition.Trim().Split(':')) + ">";
        }

        /// <summary>
        /// Either combines "&lt;True&gt;"/"&lt;False&gt;" results joined by AND/OR, or looks up and
        /// invokes a condition method. A condition that isn't found is written to the crash log and
        /// counts as false, without throwing.
        /// </summary>
        public bool IF_Condition(string[] condition)
        {

            //Tag parser + boolean gates
            if (condition.Length == 1 && (condition[0].Contains("<True>") || condition[0].Contains("<False>")))
            {
                // After the mapping, the line alternates operand and operator digits.
                // "<True>OR<False>AND<False>" becomes "13020".
                string cLine = condition[0].Replace(" ", "").Replace("<False>", "0").Replace("<True>", "1").Replace("AND", "2").Replace("OR", "3");

                // Operators apply strictly left to right with no precedence. "13020" gives (1 OR
                // 0) AND 0, which is false.
                bool retVal = sytaza.ReadBool(cLine[0].ToString());

                // Each operand after the first is joined by the operator before it.
                for (int i = 2; i < cLine.Length; i += 2)
                {
                    if (cLine[i - 1] == '2')
                        retVal = retVal && sytaza.ReadBool(cLine[i].ToString());
                    else
                        retVal = retVal || sytaza.ReadBool(cLine[i].ToString());
                }
                return retVal;
            }


            //Get Name and parameters
            int y = 0;

            MethodInfo method = null;
            for (y = 0; y < kg_PoseMod2.PoseModConditions.Count; y++)
            {
                // Each condition type is asked in list order for a method with this name and this
                // many arguments, and the first one found is used.
                method = Generic.GetCondition2(kg_PoseMod2.PoseModConditions[y], condition[0], condition.Length - 1);

                if (method != null)
                    break;
            }

            if (method != null)
            {
                // Works because _PoseModConditions was built in the same order as
                // kg_PoseMod2.PoseModConditions.
                UnityEngine.MonoBehaviour _obj = _PoseModConditions[y];
                ParameterInfo[] _params2 = method.GetParameters();

                //Get the parameters
                object[] obj = new object[_params2.Length];

                if (_params2.Length > Commands.Length + 1)
                    throw new Exception("Not enought parameters on IF condition \"" + condition[0].Trim());

                UnityEngine.GameObject objParent = EditObj;
                for (int i = 0; i < _params2.Length; i++)
                {
                    string par = condition[i + 1].Trim();

                    // As with commands, "[var]" passes the stored object, and any other text is
                    // converted by ProcessParam using the parameter's type name and EditObj.
                    if (par[0] == '[') //If is var
                    {
                        obj[i] = Vars[par.Replace("[", "").Replace("]", "")];
                    }
                    else
                    {
                        obj[i] = kg_PoseMod2.ProcessParam(_params2[i].ParameterType.Name, par, objParent);
                    }
                }
                // The cast assumes the condition method returns a bool.
                return (bool)method.Invoke(_obj, obj);
            }
            else
            {
                // Logs against CurrentCommand, which is still the if line.
                CutsceneCrashLog("Condition \"" + condition[0].Trim() + "\" doesn't exists.");
                return false;
            }
        }

    }
}
