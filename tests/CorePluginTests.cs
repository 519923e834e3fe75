/*
 * Tests of the pose menu's existing-animation list, portrait capture and atmosphere row, plus one
 * cutscene that uses variables, conditions, animation, poses, waits and screenshots. Each test
 * drives the menu with the Game helpers, then checks the student, a file on disk or
 * YanSim.Atmosphere.
 */
using System.IO;
using sytaza;
using UnityEngine;
using Xunit;

public class CorePluginTests
{
    [Fact]
    public void ExistingAnimationsListsTheClipsAndPlaysThePickedOne()
    {
        Game.Start();
        Game.EditFirstStudent("Edit Pose", "Existing Animations");
        // The list is framed by UP and DOWN, ends with Close, and shows the student's clips in
        // between.
        Assert.Equal(new[] { "UP", "f02_idle_00", "f02_walk_00", "f02_run_00", "f02_pose_00", "f02_pose_01", "f02_sit_00", "f02_wave_00", "DOWN", "Close" }, Game.Rows);
        Game.Pick("f02_wave_00");
        Assert.True(Game.Student(1).GetComponent<Animation>().IsPlaying("f02_wave_00"));
    }

    [Fact]
    public void CreatePortraitWritesTheCharactersPortrait()
    {
        Game.Start();
        string portrait = Application.streamingAssetsPath + "/Portraits/Aoi Hoshino.png";
        // The old portrait is deleted first so that its existence afterwards proves this run wrote
        // it. The file name is the character's name.
        File.Delete(portrait);
        Game.EditFirstStudent("Edit Pose", "Create Portrait");
        Assert.True(File.Exists(portrait));
        Game.Keys("");
        // After one more frame, the temporary portrait camera object is gone.
        Assert.Null(GameObject.Find("PoseMod_PortraitCamera"));
    }

    [Fact]
    public void TheAtmosphereRowMovesTheSchoolsAtmosphereWithin0And1()
    {
        Game.Start();
        YanSim.Atmosphere = 0.98f;
        Game.Open("Edit Scene");
        Game.MoveTo("Atmosphere:");
        // Each d adds 0.01 and the value is clamped at 1: 0.98 goes to 0.99, then 1, then stays at
        // 1.
        Game.Keys("d", "d", "d");
        Assert.Equal(1f, YanSim.Atmosphere);
        Assert.Equal("Atmosphere: 1", Game.Row);
        Game.Keys("a");
        Assert.Equal(0.99f, YanSim.Atmosphere, 3);
        // The change also reaches the StudentManagerScript's Atmosphere, not only YanSim's copy.
        Assert.Equal(0.99f, Object.FindObjectOfType<StudentManagerScript>().Atmosphere, 3);
        YanSim.Atmosphere = 0.01f;
        Game.Keys("a", "a");
        // From 0.01, two a presses give 0 and then stay clamped at 0.
        Assert.Equal(0f, YanSim.Atmosphere);
    }

    [Fact]
    public void ACutsceneFromTheMenuRunsTheCorePluginsCommandsAndConditions()
    {
        Game.Start();
        // The test expects loading this pose to set Hips/Spine's local rotation to the middle
        // triple, (10, 0, 0).
        File.WriteAllLines(Game.PoseMod + "Poses/cutscenepose.txt", new[] { "", "Hips/Spine:0,0.1,0:10,0,0:1,1,1" });
        File.WriteAllLines(Game.PoseMod + "Cutscenes/scene.txt", new[]
        {
            "[who]:Aoi Hoshino",
            "if:(scene:SchoolScene)",
            "then:shape:[who]:Smile:100",
            "if:(equals:[who]:Nobody)",
            "then:shape:[who]:Sad:100",
            "anim:[who]:f02_wave_00",
            "pose:cutscenepose:Student_1",
            "wait:1",
            "shape:[who]:Blink:100",
            "screenshot",
        });
        // The photograph count is taken before the run, so exactly one screenshot can be checked
        // later.
        int photos = Directory.GetFiles(Application.streamingAssetsPath + "/Photographs").Length;
        Game.Open("Edit Scene", "Cutscenes", "scene");
        SkinnedMeshRenderer body = Game.Student(1).transform.Find("Body").GetComponent<SkinnedMeshRenderer>();
        // Nine frames run the script up to its wait. By then Smile (shape 0) is set, while Sad
        // (shape 4) is not, because [who] does not equal Nobody.
        Game.Keys("", "", "", "", "", "", "", "", "");
        Assert.Equal(100, body.GetBlendShapeWeight(0));
        Assert.Equal(0, body.GetBlendShapeWeight(4));
        Assert.True(Game.Student(1).GetComponent<Animation>().IsPlaying("f02_wave_00"));
        Assert.Equal(new Vector3(10, 0, 0), Game.Student(1).transform.Find("Hips/Spine").localEulerAngles);
        // Blink (shape 1) is still 0 because wait:1 is holding the script back.
        Assert.Equal(0, body.GetBlendShapeWeight(1));
        // The extra 35 frames carry the script past the one-second wait to the Blink shape and the
        // screenshot.
        for (int i = 0; i < 35; i++) Game.Keys("");
        Assert.Equal(100, body.GetBlendShapeWeight(1));
        Assert.Equal(photos + 1, Directory.GetFiles(Application.streamingAssetsPath + "/Photographs").Length);
        Assert.Equal("", Game.Errors);
    }
}
