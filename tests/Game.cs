using System;
using System.IO;
using System.Linq;
using sytaza;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as the example host plays it, started once for the test run; each test begins in a
/// fresh school level with the menu closed and no scripts left from earlier tests.
/// </summary>
public static class Game
{
    static bool started;

    public static string Folder => AppDomain.CurrentDomain.BaseDirectory;
    public static string PoseMod => kg_PoseMod2.Dir_PoseMod;

    public static void Start()
    {
        if (!started)
        {
            // A plugin that is no .NET assembly sits in the game's folder beside the good ones.
            File.Delete(Path.Combine(Folder, "Failed loading.txt"));
            File.WriteAllText(Path.Combine(Folder, "pm_notanassembly.dll"), "not a plugin");
            Assert.True(example.Host.Start(Folder));
            started = true;
            return;
        }
        if (kg_PoseMod2.FreeCam) kg_PoseMod2.FlyWithCamera = false;
        if (kg_PoseMod2.NewMenuRoot != null && kg_PoseMod2.NewMenuRoot.activeSelf) kg_PoseMod2.CloseMenu();
        kg_PoseMod2.Noclip = kg_PoseMod2.ShowGUI = false;
        foreach (string dir in new[] { "Cutscenes", "Cutscenes/ModScript", "Poses" })
            foreach (string file in Directory.GetFiles(PoseMod + dir, "*.txt")) File.Delete(file);
        File.Delete(PoseMod + "CutsceneError.txt");
        Engine.LoadLevel("SchoolScene");
        Keys("");
    }

    /// <summary>
    /// One frame for each line, as typed into the example.
    /// </summary>
    public static void Keys(params string[] lines)
    {
        foreach (string line in lines) example.Host.Frame(line);
    }

    public static string[] Rows => kg_PoseMod2.Labels.Select(l => l.text).ToArray();
    public static string Row => kg_PoseMod2.Labels[kg_PoseMod2.PoseModMenu.Selected].text;

    /// <summary>
    /// Moves the pointer down to the row that starts with text.
    /// </summary>
    public static void MoveTo(string text)
    {
        for (int i = 0; i < 10 && !Row.StartsWith(text); i++) Keys("s");
        Assert.StartsWith(text, Row);
    }

    public static void Pick(string text)
    {
        MoveTo(text);
        Keys("e");
    }

    public static void Open(params string[] rows)
    {
        Keys("x");
        foreach (string row in rows) Pick(row);
    }

    /// <summary>
    /// Opens Edit Characters, selects the first student, then picks the rows given.
    /// </summary>
    public static void EditFirstStudent(params string[] rows)
    {
        Open("Edit Characters", "Select a Character", "0 - Aoi Hoshino");
        foreach (string row in rows) Pick(row);
    }

    public static GameObject Student(int index) { return GameObject.Find("Student_" + index); }

    /// <summary>
    /// The weight of the player's face shape of that name.
    /// </summary>
    public static float YanShape(string name)
    {
        SkinnedMeshRenderer body = GameObject.Find("YandereChan").transform.Find("Body").GetComponent<SkinnedMeshRenderer>();
        return body.GetBlendShapeWeight(body.sharedMesh.GetBlendShapeIndex(name));
    }

    /// <summary>
    /// Writes a cutscene script and runs it through the mod, one frame at a time.
    /// </summary>
    public static void Script(string name, int frames, params string[] lines)
    {
        File.WriteAllLines(PoseMod + "Cutscenes/" + name + ".txt", lines);
        kg_PoseMod2.StartCutscene(name, false);
        for (int i = 0; i < frames; i++) Keys("");
    }

    public static string Errors => File.Exists(PoseMod + "CutsceneError.txt") ? File.ReadAllText(PoseMod + "CutsceneError.txt") : "";
}
