/*
 * Tests of menu behaviour: the clock row, advanced animations for Animation and Animator
 * components, the player's hair and eye colour rows, paging on a short list, colour and image from
 * the settings file, and events sent to plugin types. Each test starts from Game.Start and uses
 * the Game helpers to press keys and read rows.
 */
using System;
using System.IO;
using System.Linq;
using sytaza;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuFixTests
{
    [Fact]
    public void TheSecondTimeRowMovesTheClockBackAndForward()
    {
        Game.Start();
        ClockScript clock = UnityEngine.Object.FindObjectOfType<ClockScript>();
        Game.Open("Edit Scene");
        Game.MoveTo("Time: True");
        // e on the "Time: True" row, then s to the row below it, where d and a move the clock.
        Game.Keys("e", "s");
        float start = clock.PresentTime;
        Game.Keys("d", "d", "d");
        // Each d adds 1 to PresentTime, so three presses give start + 3, and the row then shows
        // the clock's TimeText.
        Assert.Equal(start + 3, clock.PresentTime);
        Assert.Equal("Time: " + clock.TimeText, Game.Row);
        Game.Keys("a");
        Assert.Equal(start + 2, clock.PresentTime);
    }

    [Fact]
    public void AdvancedEditAnimationsPlaysThePickedClipOnItsComponent()
    {
        Game.Start();
        Game.EditFirstStudent("Select in Advanced menu", "Animations");
        Assert.Equal("f02_idle_00", Game.Rows[1]);
        Game.Pick("f02_sit_00");
        Assert.True(Game.Student(1).GetComponent<Animation>().IsPlaying("f02_sit_00"));

        // The door is selected directly, and x twice closes and reopens the menu so that it starts
        // from its root.
        kg_PoseMod2.SelectEditObject(GameObject.Find("Door"));
        Game.Keys("x", "x");
        Game.Pick("Advanced Edit");
        Game.Pick("Animations");
        Game.Pick("door_open");
        // For an object with an Animator, the picked clip should become the current clip on layer
        // 0.
        Assert.Equal("door_open", GameObject.Find("Door").GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.name);
    }

    [Fact]
    public void YanHairAndEyeColorShowAndChangeThePlayersColours()
    {
        Game.Start();
        Renderer hair = YanSim.Yan.Hairstyles[YanSim.Yan.Hairstyle].GetComponent<Renderer>();
        Renderer iris = YanSim.Yan.LeftEye.GetComponentInChildren<Renderer>();
        Game.Open("Stuff", "Yan Hair Color");
        Game.MoveTo("Red");
        Game.Keys("d");
        Assert.Equal("Red " + hair.material.color.r.ToString("0.###"), Game.Rows[0]);
        // The expected values assume the hair's red starts at 0.1 here, so one d press gives 0.1 +
        // Amount.
        Assert.Equal(0.1f + PoseModMenus.menu_Color.Amount, hair.material.color.r, 3);

        Game.Keys("x", "x");
        Game.Pick("Stuff");
        Game.Pick("Yan Eye Color");
        Game.MoveTo("Blue");
        Game.Keys("a");
        Assert.Equal("Blue " + iris.material.color.b.ToString("0.###"), Game.Rows[2]);
        // In the same way, the iris's blue is expected to start at 0.2, and one a press lowers it
        // by Amount.
        Assert.Equal(0.2f - PoseModMenus.menu_Color.Amount, iris.material.color.b, 3);
    }

    [Fact]
    public void UpOnAListShorterThanAPageStaysOnItsFirstPage()
    {
        Game.Start();
        Game.EditFirstStudent("Edit Pose", "Save Pose");
        // The pointer is still on Save Pose, so this press saves a second pose, giving Pose_0 and
        // Pose_1.
        Game.Keys("e");
        Game.Pick("Load Pose");
        Game.MoveTo("UP");
        Game.Keys("e");
        Assert.Equal(0, kg_PoseMod2.PoseModMenu.ListIndex);
        // On a list shorter than a page, UP leaves ListIndex at 0. Rows 1 to 7 hold the two poses
        // and five blanks, and sorting them keeps the check independent of their order.
        Assert.Equal(new[] { "", "", "", "", "", "Pose_0", "Pose_1" }, Game.Rows.Skip(1).Take(7).OrderBy(r => r).ToArray());
    }

    [Fact]
    public void SettingsGiveTheMenuPanelItsColourAndBackgroundImage()
    {
        Game.Start();
        string settings = Game.PoseMod + "Settings.txt";
        // MenuColor 0,0,1,1 is blue. The background is an 8 by 4 PNG, so a sprite width of 8
        // proves the file was loaded.
        File.WriteAllLines(settings, new[] { "BackgroundImage:PoseMod/Background.png", "MenuColor:0,0,1,1" });
        File.WriteAllBytes(Game.PoseMod + "Background.png", new Texture2D(8, 4).EncodeToPNG());
        try
        {
            Game.Keys("x");
            Image panel = kg_PoseMod2.NewMenu.GetComponent<Image>();
            Assert.Equal(Color.blue, panel.color);
            Assert.Equal(8, panel.sprite.texture.width);
        }
        finally
        {
            // Deleting the settings file lets later tests fall back to the default settings.
            File.Delete(settings);
        }
    }

    [Fact]
    public void EveryPluginsChanHearsTheModsEvents()
    {
        Game.Start();
        // The chan type is found by the name of the assembly that holds it, and its counters are
        // read as static fields.
        Type chan = kg_PoseMod2.PoseModChan.Find(t => t.Assembly.GetName().Name == "pm_testplugin");
        // GameStarts stays at 1 because Game.Start starts the host only once per run, even though
        // each test reloads the level.
        Assert.Equal(1, (int)chan.GetField("GameStarts").GetValue(null));
        int opens = (int)chan.GetField("MenuOpens").GetValue(null);
        Game.Keys("x");
        Assert.Equal(opens + 1, (int)chan.GetField("MenuOpens").GetValue(null));
    }
}
