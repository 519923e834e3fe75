/*
 * Tests of the mod's rules: parsing text into typed values, game objects and students, reading
 * default settings, random values from "?", finding the player among several character
 * controllers, looking up students, file lookup order, and the crash menu. Helper P calls
 * ProcessParam, and Error returns the message of the Exception it throws. Most tests start from
 * Game.Start, but the random value test only sets and then resets the static ranges.
 */
using System;
using System.IO;
using System.Linq;
using sytaza;
using UnityEngine;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// editObj is the object that "&lt;0&gt;" refers to.
    /// </summary>
    static object P(string type, string value, GameObject editObj = null) { return kg_PoseMod2.ProcessParam(type, value, editObj); }
    static string Error(string type, string value) { return Assert.Throws<Exception>(() => P(type, value)).Message; }

    [Fact]
    public void ProcessParamTurnsTextIntoValuesObjectsAndStudents()
    {
        Game.Start();
        Assert.Equal(true, P("bool", "True"));
        Assert.Equal(42, P("Int32", "42"));
        Assert.Equal(1.5f, P("float", "1.5"));
        // A colour given with three parts gets an alpha of 1.
        Assert.Equal(new Color(0, 0.5f, 1, 1), P("color", "0,.5,1"));
        Assert.Equal(new Vector3(1, 2, 3), P("Vector3", "1,2,3"));
        foreach (string type in new[] { "BOOL", "INT", "FLOAT", "COLOR", "VECTOR3" })
            Assert.Equal("Parameter :x: is not a valid " + type + ".", Error(type, "x"));
        Assert.Equal("some text", P("String", "some text"));

        GameObject door = GameObject.Find("Door"), hidden = new GameObject("Hidden");
        hidden.SetActive(false);
        GameObject[] active = UnityEngine.Object.FindObjectsOfType<GameObject>(), all = Resources.FindObjectsOfTypeAll<GameObject>();
        Assert.Same(door, P("GameObject", "Door"));
        // "<0>" with an edit object returns that object's component of the asked type, here its
        // Transform.
        Assert.Same(door.transform, P("Transform", "<0>", door));
        Assert.Same(door, P("GameObject", "<1>Door"));
        // Adding true inside the brackets widens the search to inactive objects, so without it the
        // hidden object is not found.
        Assert.Same(hidden, P("GameObject", "<1,true>Hidden"));
        // A bare number indexes the FindObjectsOfType array, and a negative number counts from its
        // end, so -2 is the second to last. With true, the index goes into FindObjectsOfTypeAll
        // instead.
        Assert.Same(active[3], P("GameObject", "<3>"));
        Assert.Same(active[active.Length - 2], P("GameObject", "<-2>"));
        Assert.Same(all[all.Length - 1], P("GameObject", "<-1,true>"));
        Assert.Equal("Object \"Hidden\" not found!", Error("GameObject", "<1>Hidden"));
        Assert.Equal("Object \"Nothing\" not found!", Error("GameObject", "Nothing"));

        StudentScript[] students = UnityEngine.Object.FindObjectOfType<StudentManagerScript>().Students;
        Assert.Same(students[0], ((YanSim.Yan_Student)P("YAN_STUDENT", "Aoi Hoshino")).StudentScript);
        // StudentScript "1" gives Students[1], while YAN_STUDENT looks the student up by name and
        // wraps it.
        Assert.Same(students[1], P("StudentScript", "1"));
        Assert.Equal("Student \"Nobody\" not found!", Error("YanSim.Yan_Student", "Nobody"));
        Assert.Equal("Student \"99\" not found!", Error("StudentScript", "99"));
    }

    [Fact]
    public void WithoutSettingsTheDefaultsAreWrittenAndRead()
    {
        Game.Start();
        string settings = Game.PoseMod + "Settings.txt";
        File.Delete(settings);
        try
        {
            // With no settings file present, the first read writes the defaults in the order
            // listed below. Keys are looked up in lower case, and an unknown key gives
            // default(Color).
            Assert.Equal(new Color(1, .75f, 1, 1), kg_PoseMod2.ReadSetting<Color>("menucolor"));
            Assert.Equal(new[] { "BackgroundImage:", "PointerImage:PoseMod/Pointer.png", "MenuColor:1,.75,1,1", "TextColor:1,1,1,1", "TextShadowColor:0,0,0,.25" },
                File.ReadAllLines(settings));
            Assert.Equal("PoseMod/Pointer.png", kg_PoseMod2.ReadSetting<string>("pointerimage"));
            Assert.Equal(new Color(0, 0, 0, .25f), kg_PoseMod2.ReadSetting<Color>("textshadowcolor"));
            Assert.Equal(default(Color), kg_PoseMod2.ReadSetting<Color>("nosuchsetting"));
        }
        finally
        {
            File.Delete(settings);
        }
    }

    [Fact]
    public void AQuestionMarkGivesARandomValueInItsRange()
    {
        kg_PoseMod2.FloatRangeMin = 2; kg_PoseMod2.FloatRangeMax = 3;
        kg_PoseMod2.IntRangeMin = 5; kg_PoseMod2.IntRangeMax = 8;
        try
        {
            // Over 64 draws, "?" should give both true and false.
            Assert.Equal(2, Enumerable.Range(0, 64).Select(i => "?".ToBool()).Distinct().Count());
            for (int i = 0; i < 20; i++)
            {
                Assert.InRange("?".ToFloat(), 2, 3);
                // IntRangeMax is not reached, so 5 to 8 gives 5, 6 or 7. The arguments (true, 20,
                // 22) replace the range and give 20 or 21.
                Assert.InRange("?".ToInt(), 5, 7);
                Assert.InRange("?".ToInt(true, 20, 22), 20, 21);
                Vector3 v;
                Color c;
                Assert.True(kg_PoseMod2.TryVector3("?", out v));
                Assert.True(kg_PoseMod2.TryColor("?", out c));
                foreach (float f in new[] { v.x, v.y, v.z, c.r, c.g, c.b }) Assert.InRange(f, 2, 3);
                // Vector and colour parts are drawn from the float range, but the colour's alpha
                // stays at 1.
                Assert.Equal(1, c.a);
            }
        }
        finally
        {
            // The ranges are reset to 0 even when an assertion fails, so later tests are not
            // affected.
            kg_PoseMod2.FloatRangeMin = kg_PoseMod2.FloatRangeMax = 0;
            kg_PoseMod2.IntRangeMin = kg_PoseMod2.IntRangeMax = 0;
        }
        Assert.True("1".ToBool() && !"0".ToBool() && "true".ToBool());
        Assert.Equal(7, "7".ToInt());
        Assert.Equal(2.5f, "2.5".ToFloat());
        Vector3 vector;
        Color color;
        Assert.True(kg_PoseMod2.TryVector3("1,2,3", out vector));
        Assert.True(kg_PoseMod2.TryColor("1,0,0,.5", out color));
        Assert.Equal(new Vector3(1, 2, 3), vector);
        Assert.Equal(new Color(1, 0, 0, .5f), color);
        // Both parsers need at least three parts, so "1,2" is rejected.
        Assert.False(kg_PoseMod2.TryVector3("1,2", out vector) || kg_PoseMod2.TryColor("1,2", out color));
    }

    [Fact]
    public void ThePlayerIsFoundAmongSeveralCharacterControllers()
    {
        Game.Start();
        string report = Path.Combine(Game.Folder, "PoseMod instability error.txt");
        File.Delete(report);
        // Clearing the stored player forces the next read to detect it again.
        Func<GameObject> detect = () => { Generic.Player.gameObject = null; return Generic.Player.gameObject; };
        GameObject player = GameObject.Find("YandereChan");
        player.name = "Bob";
        player.tag = "Untagged";
        player.GetComponent<CharacterController>().enabled = false;
        // Renamed, untagged and with its controller disabled, the player is still found while it
        // is the only character controller.
        Assert.Same(player, detect());

        GameObject other = new GameObject("yanderechan", typeof(CharacterController));
        // A second controller named "yanderechan" is chosen over the renamed player.
        Assert.Same(other, detect());
        player.name = "YandereChan";
        Assert.Same(player, detect());
        // Once the name is "YandereChan" again, the player wins, and the test expects the
        // instability report to have been written.
        Assert.True(File.Exists(report));
        File.Delete(report);

        player.name = "Bob";
        other.name = "Other";
        GameObject tagged = new GameObject("Tagged", typeof(CharacterController)) { tag = "Player" };
        // A controller tagged Player is chosen ahead of any name.
        Assert.Same(tagged, detect());
        tagged.tag = "Untagged";
        // With no tag and neither name, the test expects the object called Other.
        Assert.Same(other, detect());
        Assert.True(Generic.Player.Valid);

        // With no character controller there is no player.
        foreach (CharacterController controller in UnityEngine.Object.FindObjectsOfType<CharacterController>()) controller.gameObject.SetActive(false);
        // Once every controller is inactive, there is no player and Valid becomes false.
        Assert.Null(detect());
        Assert.False(Generic.Player.Valid);
    }

    [Fact]
    public void GetStudentTakesAnIndexOrAName()
    {
        Game.Start();
        StudentScript[] students = UnityEngine.Object.FindObjectOfType<StudentManagerScript>().Students;
        Assert.Same(students[0], kg_PoseMod2.GetStudent("0").StudentScript);
        Assert.Same(students[0], kg_PoseMod2.GetStudent("Aoi Hoshino").StudentScript);
        // "0" and "Aoi Hoshino" both give Students[0], and the object name Student_3 gives
        // Students[2].
        Assert.Same(students[2], kg_PoseMod2.GetStudent("Student_3").StudentScript);
        Assert.Null(kg_PoseMod2.GetStudent("Nobody"));
        Assert.Null(kg_PoseMod2.GetStudent("99"));
        YanSim.SetStudentLimit(students.Length + 1);
        StudentScript[] more = UnityEngine.Object.FindObjectOfType<StudentManagerScript>().Students;
        Assert.Equal(students.Length + 1, more.Length);
        // Raising the limit by one grows the array by one and keeps the existing students in their
        // slots.
        Assert.Same(students[2], more[2]);
    }

    [Fact]
    public void GetFilePrefersPoseModThenPoseModeThenStreamingAssets()
    {
        Game.Start();
        string[] paths = { kg_PoseMod2.Dir_PoseMod + "rule.txt", kg_PoseMod2.Dir_PoseMode + "rule.txt", Application.streamingAssetsPath + "/rule.txt" };
        Directory.CreateDirectory(kg_PoseMod2.Dir_PoseMode);
        foreach (string path in paths) File.WriteAllText(path, "");
        foreach (string path in paths)
        {
            // Each file is deleted once it has been found, so the next location in order is what
            // gets returned.
            Assert.Equal(path, Generic.GetFile("rule.txt"));
            File.Delete(path);
        }
        // With none of the three locations holding the file, GetFile throws this message.
        Assert.Equal("File \"rule.txt\" not found.", Assert.Throws<Exception>(() => Generic.GetFile("rule.txt")).Message);
    }

    [Fact]
    public void ThePointerGivesUpOnAllBlankRowsAndShowsTheCrashMenu()
    {
        Game.Start();
        Game.Keys("x");
        string[] crash = Enumerable.Repeat("Crash", 9).Concat(new[] { "Close" }).ToArray();
        foreach (string key in new[] { "s", "w" })
        {
            // With every label blank, neither s nor w can find a row to stop on, so the menu shows
            // nine Crash rows and Close.
            foreach (var label in kg_PoseMod2.Labels) label.text = "";
            Game.Keys(key);
            Assert.Equal(crash, Game.Rows);
        }
    }
}
