/*
 * Runs mod scripts and checks what they change. The tests write script files into the ModScript
 * folder under Game.PoseMod, or pass lines straight to Game.Script, then load a level or let the
 * script run. They then read back the player's shape values, student fields, object names and
 * rotations, and Game.Errors. Each test begins with Game.Start.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ScriptTests
{
    /// <summary>
    /// Writes a one-line script that sets one of the player's shapes to 100; for example,
    /// LevelScript("yan", "Blink") writes "shape:yan:Blink:100" into yan.txt.
    /// </summary>
    static void LevelScript(string name, string shape)
    {
        File.WriteAllText(Game.PoseMod + "Cutscenes/ModScript/" + name + ".txt", "shape:yan:" + shape + ":100");
    }

    /// <summary>
    /// Loads the level, then feeds four empty key steps so the asserts read shapes only after those
    /// steps.
    /// </summary>
    static void Load(string level)
    {
        Engine.LoadLevel(level);
        Game.Keys("", "", "", "");
    }

    [Fact]
    public void TheLevelsScriptsRunWhenTheLevelChanges()
    {
        Game.Start();
        LevelScript("WelcomeScene", "Smile");
        LevelScript("welcome", "Sad");
        LevelScript("yan", "Blink");
        LevelScript("AllScenes", "Angry");
        Load("WelcomeScene");
        // In WelcomeScene, WelcomeScene.txt, welcome.txt and AllScenes.txt have run, but yan.txt
        // has not, so Blink stays 0.
        Assert.Equal(new float[] { 100, 100, 0, 100 }, new[] { Game.YanShape("Smile"), Game.YanShape("Sad"), Game.YanShape("Blink"), Game.YanShape("Angry") });
        Load("SchoolScene");
        // After the switch to SchoolScene, Smile and Sad read 0 again, yan.txt has now run, and
        // AllScenes.txt runs in both levels.
        Assert.Equal(new float[] { 0, 0, 100, 100 }, new[] { Game.YanShape("Smile"), Game.YanShape("Sad"), Game.YanShape("Blink"), Game.YanShape("Angry") });
        // A level's own script that is missing stops none of the others.
        File.Delete(Game.PoseMod + "Cutscenes/ModScript/welcome.txt");
        Load("WelcomeScene");
        Assert.Equal(100, Game.YanShape("Angry"));
    }

    [Fact]
    public void ScriptLinesReadSetCallAndJump()
    {
        Game.Start();
        File.WriteAllLines(Game.PoseMod + "Cutscenes/ModScript/Header.txt", new[] { "{phase}:WHO:N", "<StudentScript>:WHO:SET:Phase:Int32:N", "#" });
        Game.Script("lines", 40,
            "// a comment",
            "{rename}:WHO:NEWNAME",
            "<StudentScript>:WHO:SET:Name:String:NEWNAME",
            "#",
            "rename:Student_1:Alice",
            "phase:Student_7:2",
            "[nm]:<StudentScript>:Student_3:Name",
            "<StudentScript>:Student_4:SET:Name:[nm]",
            "[d]:<StudentScript>:Student_1:<1>Destinations",
            "<StudentScript>:Student_5:SET:CurrentDestination:[d]",
            "<StudentScript>:Student_5:SET:<0>Destinations:[d]",
            "<StudentScript>:Student_6:SET:Schoolwear:Int32:3",
            "<StudentScript>:Student_6:CALL:SetMaleUniform",
            "<StudentScript>:Student_7:INVOKE:GetDestinations",
            "<StudentScript>:Student_8:SET:Schoolwear:Int32:2",
            "<StudentScript>:Student_8:SENDMESSAGE:ChangeSchoolwear",
            "<StudentScript>:Student_2:SET:Phase:Int32:1",
            "<StudentScript>:Student_2:BROADCASTMESSAGE:GetDestinations",
            "<CosmeticScript>:Student_3:ARRAYSET:FemaleHair:0:GameObject:Wall",
            "<0>:Student_4",
            "<StudentScript>:<0>:SET:Phase:Int32:1",
            "jmp:over",
            "<StudentScript>:Student_1:SET:Name:String:Jumped",
            "label:over",
            "skip",
            "end",
            "<StudentScript>:Student_1:SET:Name:String:AfterEnd");
        StudentScript S(int i) => Game.Student(i).GetComponent<StudentScript>();
        // Alice comes from the rename command defined inside the script; the name set after the
        // jmp and the one after "end" are never applied.
        Assert.Equal("Alice", S(1).Name);
        // Student_4 gets the Name of Student_3, which was read into [nm].
        Assert.Equal("Emi Kuroda", S(4).Name);
        Transform hallway = S(1).Destinations[1];
        // [d] holds the very Transform at Destinations[1] of Student_1, so both SETs store that
        // same reference.
        Assert.Same(hallway, S(5).CurrentDestination);
        Assert.Same(hallway, S(5).Destinations[0]);
        // Schoolwear was set to 3 just before CALL SetMaleUniform, so the 1 read here comes from
        // that call.
        Assert.Equal(1, S(6).Schoolwear);
        Assert.Equal("Club", S(7).CurrentDestination.name);
        Assert.Same(S(8).CasualTexture, S(8).MyRenderer.material.mainTexture);
        Assert.Equal("Hallway", S(2).CurrentDestination.name);
        Assert.Same(GameObject.Find("Wall"), Game.Student(3).GetComponent<CosmeticScript>().FemaleHair[0]);
        // "<0>:Student_4" binds slot <0> to Student_4, so the next line's <0> address reaches that
        // student.
        Assert.Equal(1, S(4).Phase);
        // Game.Errors is empty, so the comment line, "skip" and every other line parsed without
        // error.
        Assert.Equal("", Game.Errors);
    }

    [Fact]
    public void APluginsCommandRunsFromAScript()
    {
        Game.Start();
        // The script defines no rename of its own here, so the plugin's rename(GameObject, string)
        // renames the Wall object.
        Game.Script("plugin", 3, "rename:Wall:Bricks");
        Assert.NotNull(GameObject.Find("Bricks"));
    }

    [Fact]
    public void TypeAddressesAndTransformAndQuaternionParametersReachTheirObjects()
    {
        Game.Start();
        // Gives the door a rotation other than identity, so the copy to Student_2 can be seen.
        GameObject.Find("Door").transform.rotation = Quaternion.Euler(0, 90, 0);
        Game.Script("addresses", 3, "<StudentScript>:>StudentScript:SET:Name:String:Found", "face:Student_2:Door");
        Assert.Equal("Found", Object.FindObjectOfType<StudentScript>().Name);
        Assert.Equal(Quaternion.Euler(0, 90, 0), Game.Student(2).transform.rotation);
        Assert.Equal("", Game.Errors);
    }
}
