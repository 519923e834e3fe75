/*
 * Drives the mod menu and its keys through Game.Open, Game.Pick and Game.Keys. It then checks the
 * player's visibility, noclip movement, hairstyle, level loading, the free camera with its
 * photographs, and menu teardown. Menu rows are read by index from Game.Rows, so each assert
 * depends on the row order.
 */
using System.IO;
using System.Linq;
using sytaza;
using UnityEngine;
using Xunit;

public class StuffTests
{
    [Fact]
    public void ShowYandereChanHidesAndShowsEveryPartOfThePlayer()
    {
        Game.Start();
        YandereScript yan = Object.FindObjectOfType<YandereScript>();
        Game.Open("Stuff", "Screen");
        Assert.Equal("Show Yandere Chan: True", Game.Rows[0]);
        Game.Pick("Show Yandere Chan");
        Assert.Equal("Show Yandere Chan: False", Game.Rows[0]);
        // Gathers seven visibility flags from the player, covering the body renderer, the current
        // hairstyle, both eyes, the heart camera, the barcode renderer and the panty attacher's
        // renderer.
        bool[] parts() => new[] { yan.MyRenderer.enabled, yan.Hairstyles[yan.Hairstyle].activeSelf, yan.LeftEye.gameObject.activeSelf, yan.RightEye.gameObject.activeSelf,
            yan.HeartCamera.enabled, yan.Barcode.GetComponent<Renderer>().enabled, yan.PantyAttacher.newRenderer.enabled };
        Assert.All(parts(), Assert.False);
        // The "e" key turns every part back on.
        Game.Keys("e");
        Assert.All(parts(), Assert.True);
        // Visible takes the value given, also when it is the one the player already has.
        YanSim.Yan.Visible = true;
        Assert.All(parts(), Assert.True);
    }

    [Fact]
    public void NoclipMovesThePlayerAndShowGuiShowsTheCoordinates()
    {
        Game.Start();
        Game.Open("Stuff", "Screen", "Noclip");
        // Noclip sits at row 2 and Show GUI at row 3.
        Assert.Equal("Noclip: True", Game.Rows[2]);
        Game.Pick("Show GUI");
        Assert.Equal("Show GUI: True", Game.Rows[3]);
        Game.Keys("x");
        // After "x" the player's own movement is off, so the position change below comes from
        // noclip alone.
        Assert.False(YanSim.Yan.CanMove);
        Vector3 start = YanSim.Yan.transform.position;
        // One "w" press moves a third of the camera's forward direction; with the camera facing
        // +z, that is 0.333 along z.
        Vector3 step = YanSim.Yan.RPGCamera.transform.TransformDirection(Vector3.forward) / 3;
        Game.Keys("w");
        Vector3 now = YanSim.Yan.transform.position;
        Assert.Equal(start + step, now);
        // With Show GUI on, the labels show the new z value and the y rotation.
        Assert.Contains("z " + now.z, Engine.Labels);
        Assert.Contains("ry " + YanSim.Yan.transform.eulerAngles.y, Engine.Labels);
    }

    [Fact]
    public void YanHairShowsTheHairstylePicked()
    {
        Game.Start();
        Game.Open("Stuff", "Yan Hair", "3 - ShortBob");
        GameObject[] hair = YanSim.Yan.Hairstyles;
        // Only hair[3] is active after the pick, and Hairstyle records 3.
        Assert.Equal(new[] { hair[3] }, hair.Where(h => h.activeSelf).ToArray());
        Assert.Equal(3, YanSim.Yan.Hairstyle);
    }

    [Fact]
    public void ScenesLoadsTheLevelPicked()
    {
        Game.Start();
        Game.Open("Stuff", "Scenes", "WelcomeScene");
        Assert.Equal("WelcomeScene", Application.loadedLevelName);
        // The mod object still exists after the new level loads.
        Assert.NotNull(Object.FindObjectOfType<kg_PoseMod2>());
    }

    [Fact]
    public void TheFreeCameraFliesNamesWhatItSeesPicksItAndPhotographs()
    {
        Game.Start();
        // Clears old photographs so the files written below start at PoseMod_0.
        foreach (string photo in Directory.GetFiles(Application.streamingAssetsPath + "/Photographs")) File.Delete(photo);
        kg_PoseMod2.ShowGUI = true;
        Game.Open("Fly with Camera");
        Transform cam = kg_PoseMod2.FreeCamGM;
        Assert.Equal(YanSim.Yan.RPGCamera.transform.position, cam.position);
        Game.Keys("");
        // The labels from index 6 on name what the camera sees: LockerDoor, then Locker twice.
        Assert.Equal(new[] { "LockerDoor", "Locker", "Locker" }, Engine.Labels.Skip(6).ToArray());
        Game.Keys("r");
        Assert.Equal("Locker", kg_PoseMod2.EditObjectRef.name);
        object hit;
        // The ray uses infinite length and layer mask int.MaxValue; its first collider is
        // LockerDoor, while "r" set EditObjectRef to Locker.
        Assert.True(_UnityEngine.Assembly_PhysicsModule.Raycast(cam.position, cam.forward, out hit, float.PositiveInfinity, int.MaxValue));
        Assert.Equal("LockerDoor", ((RaycastHit)hit).collider.name);

        Vector3 start = cam.position;
        // "mouse 90 0" turns the camera to a yaw of 90°, so the following "w" moves a third of a
        // unit along +x.
        Game.Keys("mouse 90 0", "w");
        Assert.Equal(90, cam.eulerAngles.y, 3);
        Assert.Equal(start + new Vector3(1, 0, 0) / 3, cam.position);

        // Each "f" writes the next numbered photograph.
        Game.Keys("f", "f");
        Assert.True(File.Exists(Application.streamingAssetsPath + "/Photographs/PoseMod_0.png"));
        Assert.True(File.Exists(Application.streamingAssetsPath + "/Photographs/PoseMod_1.png"));
        // The "q" key leaves the free camera, hides its object and gives the player movement back.
        Game.Keys("q");
        Assert.False(kg_PoseMod2.FreeCam);
        Assert.False(cam.gameObject.activeSelf);
        Assert.True(YanSim.Yan.CanMove);
    }

    [Fact]
    public void F10RemovesCameraAndMenuAndXBuildsANewMenu()
    {
        Game.Start();
        Game.Open("Fly with Camera");
        GameObject cam = kg_PoseMod2.FreeCamGM.gameObject, menu = kg_PoseMod2.NewMenuRoot;
        Game.Keys("f10");
        // Unity's == null reports true for destroyed objects, so both the camera and the menu were
        // removed by F10.
        Assert.True(cam == null && menu == null);
        Assert.True(YanSim.Yan.CanMove);
        Game.Keys("x");
        // The "x" key builds a fresh, active menu whose first row is "Edit Characters".
        Assert.True(kg_PoseMod2.NewMenuRoot != null && kg_PoseMod2.NewMenuRoot.activeSelf);
        Assert.Equal("Edit Characters", Game.Rows[0]);
    }

    [Fact]
    public void LLoadsTheLoadingSceneOutsideTheSchool()
    {
        Game.Start();
        // In the school, "l" leaves SchoolScene loaded; after WelcomeScene is loaded, the same
        // keys lead to LoadingScene.
        Game.Keys("l", "");
        Assert.Equal("SchoolScene", Application.loadedLevelName);
        Engine.LoadLevel("WelcomeScene");
        Game.Keys("l", "");
        Assert.Equal("LoadingScene", Application.loadedLevelName);
    }
}
