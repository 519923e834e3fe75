// The host: does what the game and its mod loader do for the mod. It lays out the game folder,
// builds the school level whenever a level loads, starts the mod, then runs one frame per line of
// standard input and prints what the screen shows after it.
//
// Input, one frame per line: the keys held in that frame, separated by spaces, by Unity's key
// names in any case (x, s, e, a, d, f10, r, q, l, w, uparrow...); "mouse X Y" moves the mouse by
// X and Y in that frame; "wait N" runs N plain frames; an empty line is one plain frame; a line
// starting with # is skipped.
using System;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

namespace example
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (!Host.Start(Directory.GetCurrentDirectory()))
            {
                Console.WriteLine("The mod did not attach itself.");
                return 1;
            }
            Console.Write(Host.Show("(mod attached)"));
            string line;
            while ((line = Console.ReadLine()) != null) Console.Write(Host.Frame(line));
            return 0;
        }
    }

    /// <summary>
    /// The host's part, which the tests play too.
    /// </summary>
    public static class Host
    {
        const string GameName = "SchoolGame";
        static readonly string[] Levels = { "WelcomeScene", "TitleScene", "HomeScene", "StreetScene", "SchoolScene", "LoadingScene", "CreditsScene" };

        static int frames;

        /// <summary>
        /// Lays out the game folder, loads the school level and starts the mod; false when the
        /// mod does not attach itself.
        /// </summary>
        public static bool Start(string gameFolder)
        {
            string dataFolder = Path.Combine(gameFolder, GameName + "_Data");
            LayOutGameFolder(dataFolder);
            Application.dataPath = dataFolder;
            Application.persistentDataPath = Path.Combine(gameFolder, "PersistentData");
            Directory.CreateDirectory(Application.persistentDataPath);

            // The mod finds kg_PoseMod.dll and writes its logs in the working directory.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

            Engine.LevelLoaded = level => SchoolLevel.Build();
            Engine.LoadLevel("SchoolScene");
            sytaza.Mod.Start(gameFolder);

            // The mod attaches itself from a timer thread; frames go on meanwhile, as in the game.
            DateTime giveUp = DateTime.Now.AddSeconds(10);
            while (UnityEngine.Object.FindObjectOfType<sytaza.kg_PoseMod2>() == null)
            {
                if (DateTime.Now > giveUp) return false;
                Engine.Frame();
                Thread.Sleep(50);
            }
            Engine.Frame();
            frames++;
            return true;
        }

        /// <summary>
        /// Runs the frame (or frames) one input line asks for and gives what the screen shows.
        /// </summary>
        public static string Frame(string line)
        {
            line = line.Trim();
            if (line.StartsWith("#")) return "";
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0].ToLowerInvariant() == "wait")
            {
                int count;
                if (!int.TryParse(words[1], out count) || count < 1)
                    return "wait needs a number of frames: " + line + "\n";
                for (int i = 1; i < count; i++) { Engine.Frame(); frames++; }
                return RunFrame(new FrameInput(), line);
            }
            string error;
            FrameInput input = ReadFrame(words, out error);
            return input == null ? error + "\n" : RunFrame(input, line);
        }

        /// <summary>
        /// The game's data folder: StreamingAssets, and globalgamemanagers naming the levels of
        /// the build (plus a bundle path, which is no level).
        /// </summary>
        static void LayOutGameFolder(string dataFolder)
        {
            Directory.CreateDirectory(Path.Combine(dataFolder, "StreamingAssets"));
            using (MemoryStream data = new MemoryStream())
            {
                byte[] header = { 0, 0, 0, 0, 0x16, 0, 0, 0, 0x11, 0, 0, 0, 0, 0, 0, 0 };
                data.Write(header, 0, header.Length);
                Write(data, "2019.4.31f1\0");
                foreach (string level in Levels) Write(data, "Assets/Scenes/" + level + ".unity\0");
                Write(data, "Assets/Bundles/school_props.unity3d\0");
                data.Write(header, 0, header.Length);
                File.WriteAllBytes(Path.Combine(dataFolder, "globalgamemanagers"), data.ToArray());
            }
        }

        static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        static FrameInput ReadFrame(string[] words, out string error)
        {
            error = null;
            FrameInput input = new FrameInput();
            for (int i = 0; i < words.Length; i++)
            {
                if (words[i].ToLowerInvariant() == "mouse")
                {
                    float x, y;
                    if (i + 2 >= words.Length || !float.TryParse(words[i + 1], out x) || !float.TryParse(words[i + 2], out y))
                    {
                        error = "mouse needs X and Y: " + string.Join(" ", words);
                        return null;
                    }
                    input.MouseX = x;
                    input.MouseY = y;
                    i += 2;
                    continue;
                }
                KeyCode key;
                try
                {
                    key = (KeyCode)Enum.Parse(typeof(KeyCode), words[i], true);
                }
                catch (ArgumentException)
                {
                    error = "No key named " + words[i];
                    return null;
                }
                input.Keys.Add(key);
            }
            return input;
        }

        static string RunFrame(FrameInput input, string what)
        {
            Engine.Frame(input);
            frames++;
            return Show(what);
        }

        /// <summary>
        /// What the screen shows: the level, the mod's menu while it is open (the pointer's row
        /// marked with >), and the GUI labels drawn in the frame.
        /// </summary>
        public static string Show(string what)
        {
            StringBuilder screen = new StringBuilder();
            screen.AppendLine("== frame " + frames + " [" + what + "] level " + Application.loadedLevelName);
            GameObject menu = sytaza.kg_PoseMod2.NewMenuRoot;
            if (menu != null && menu.activeSelf && sytaza.kg_PoseMod2.Labels != null)
            {
                int selected = sytaza.kg_PoseMod2.PoseModMenu != null ? sytaza.kg_PoseMod2.PoseModMenu.Selected : -1;
                screen.AppendLine("   menu:");
                for (int i = 0; i < sytaza.kg_PoseMod2.Labels.Length; i++)
                {
                    var label = sytaza.kg_PoseMod2.Labels[i];
                    screen.AppendLine("   " + (i == selected ? ">" : " ") + " " + i + " " + (label != null ? label.text : ""));
                }
            }
            foreach (string label in Engine.Labels) screen.AppendLine("   gui: " + label);
            return screen.ToString();
        }
    }
}
