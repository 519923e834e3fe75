/*
 * Tests that drive the character menus through the Game helpers, which type keys one frame at a
 * time and read the menu rows back, then check what each pick changed on a student: its list
 * position, place, clothes, cosmetics, hair colour and pose state. Every test calls Game.Start
 * first, so each one begins in a freshly loaded school level with the menu closed and no saved
 * poses or cutscenes. The Shown helper reduces an object set to its visible members, so the
 * cosmetic tests can assert that exactly one item, or none, is visible.
 */
using System.IO;
using System.Linq;
using sytaza;
using UnityEngine;
using Xunit;

public class CharacterTests
{
    /// <summary>
    /// Drops null slots and inactive objects, so comparing the result with a one-element array
    /// proves the picked item is the only one visible, and an empty result proves every item is
    /// hidden.
    /// </summary>
    static GameObject[] Shown(GameObject[] set) { return set.Where(g => g != null && g.activeSelf).ToArray(); }

    [Fact]
    public void EditCharactersPicksFromPagesPlacesAndHandsOnTheCharacter()
    {
        Game.Start();
        Game.Open("Edit Characters", "Select a Character");
        // Rows[0] is not a character, so the first entry of the list sits at Rows[1].
        Assert.Equal("0 - Aoi Hoshino", Game.Rows[1]);
        Game.Pick("DOWN");
        Assert.Equal("7 - Naomi Kobe", Game.Rows[7]);
        // The pointer is still on DOWN, so a second press goes past the last page and brings the
        // first page back.
        Game.Keys("e");
        Assert.Equal("0 - Aoi Hoshino", Game.Rows[1]);
        // UP from the first page reaches the page holding Naomi Kobe again, so paging wraps in
        // both directions.
        Game.MoveTo("UP");
        Game.Keys("e");
        Game.Pick("7 - Naomi Kobe");
        // The object name shown is Student_8 for the entry numbered 7, so a list number maps to
        // the object Student_(number + 1).
        Assert.Equal("Student_8", Game.Rows[1]);
        Game.Pick("Place Character");
        Assert.Equal(YanSim.Yan.transform.position, Game.Student(8).transform.position);
        Game.Pick("Select in Advanced menu");
        Assert.Equal("Select Something", Game.Rows[0]);
        // Besides opening the advanced menu, the pick also stores the student in
        // kg_PoseMod2.EditObjectRef.
        Assert.Same(Game.Student(8), kg_PoseMod2.EditObjectRef);
    }

    [Fact]
    public void ClothesStepThroughTheSchoolwearAndTheGamePutsThemOn()
    {
        Game.Start();
        StudentScript student = Game.Student(1).GetComponent<StudentScript>();
        Game.EditFirstStudent("Customize Character");
        Game.MoveTo("Clothes");
        var steps = new int[5];
        for (int i = 0; i < 5; i++)
        {
            Game.Keys("e");
            steps[i] = student.Schoolwear;
        }
        // The student starts on Schoolwear 1. Each e adds one, and after 4 it wraps back to 1, so
        // five presses give 2, 3, 4, 1, 2.
        Assert.Equal(new[] { 2, 3, 4, 1, 2 }, steps);
        // An empty frame lets the game apply the last value; the test then expects the renderer's
        // texture to be CasualTexture.
        Game.Keys("");
        Assert.Same(student.CasualTexture, student.MyRenderer.material.mainTexture);
    }

    [Fact]
    public void AccessoriesAndHairStyleShowOnlyThePickedOne()
    {
        Game.Start();
        CosmeticScript cosmetic = Game.Student(1).GetComponent<CosmeticScript>();
        // The number before the dash is the index stored in Accessory and used in
        // FemaleAccessories, so "2 - Headband" means index 2.
        Game.EditFirstStudent("Customize Character", "Accessories", "2 - Headband");
        Assert.Equal(new[] { cosmetic.FemaleAccessories[2] }, Shown(cosmetic.FemaleAccessories));
        Assert.Equal(2, cosmetic.Accessory);
        Game.Pick("Close");
        Game.Pick("Hair Style");
        Game.Pick("3 - ShortBob");
        Assert.Equal(new[] { cosmetic.FemaleHair[3] }, Shown(cosmetic.FemaleHair));
        Assert.Equal(3, cosmetic.Hairstyle);
        // Choosing a hair style also repoints HairRenderer, which the hair colour rows act on.
        Assert.Same(cosmetic.FemaleHair[3].GetComponent<Renderer>(), cosmetic.HairRenderer);
    }

    [Fact]
    public void NoneHidesEveryAccessoryOrHairStyleAndStoresItsIndex()
    {
        Game.Start();
        CosmeticScript cosmetic = Game.Student(1).GetComponent<CosmeticScript>();
        // The headband is picked first so that "0 - None" has something visible to hide. Index 0
        // stores 0 and leaves HairRenderer null.
        Game.EditFirstStudent("Customize Character", "Accessories", "2 - Headband", "Close", "Accessories", "0 - None", "Close", "Hair Style", "0 - None");
        Assert.Empty(Shown(cosmetic.FemaleAccessories));
        Assert.Equal(0, cosmetic.Accessory);
        Assert.Empty(Shown(cosmetic.FemaleHair));
        Assert.Equal(0, cosmetic.Hairstyle);
        Assert.Null(cosmetic.HairRenderer);
    }

    [Fact]
    public void HairColorChangesTheHairByAmountResetsAndClears()
    {
        Game.Start();
        Renderer hair = Game.Student(1).GetComponent<CosmeticScript>().HairRenderer;
        Color start = hair.material.color;
        Game.EditFirstStudent("Customize Character", "Hair Color");
        // Each channel row shows its value formatted with "0.###", so a red of 0.5 reads "Red
        // 0.5".
        Assert.Equal("Red " + start.r.ToString("0.###"), Game.Rows[0]);
        Game.MoveTo("Amount");
        // On the Amount row, d changes the step size that the channel rows use. The test reads the
        // resulting step back rather than assuming it.
        Game.Keys("d");
        float amount = PoseModMenus.menu_Color.Amount;
        Assert.Equal("Amount " + amount.ToString("0.###"), Game.Rows[3]);
        Game.MoveTo("Red");
        Game.Keys("d");
        Game.MoveTo("Green");
        Game.Keys("a");
        Game.MoveTo("Blue");
        Game.Keys("d");
        // d adds the step and a subtracts it, and alpha is left alone. For example, a start of
        // (0.2, 0.3, 0.4, 1) with a step of 0.1 becomes (0.3, 0.2, 0.5, 1).
        Assert.Equal(start + new Color(amount, -amount, amount, 0), hair.material.color);
        Assert.Equal("Green " + hair.material.color.g.ToString("0.###"), Game.Rows[1]);
        Game.Pick("Reset");
        // Reset goes back to the colour from before editing, while Clear sets white.
        Assert.Equal(start, hair.material.color);
        Game.Pick("Clear");
        Assert.Equal(Color.white, hair.material.color);
    }

    [Fact]
    public void EditPoseOpenedAgainShowsTheStudentStillFrozen()
    {
        Game.Start();
        StudentScript student = Game.Student(1).GetComponent<StudentScript>();
        // Edit Mode is switched on, then the menu is left and opened again; the row must still
        // read True.
        Game.EditFirstStudent("Edit Pose", "Edit Mode", "Back", "Edit Pose");
        Assert.Equal("Edit Mode : True", Game.Rows[0]);
        // Picking the row again toggles it off, which releases Stop.
        Game.Pick("Edit Mode");
        Assert.False(student.Stop);
    }

    [Fact]
    public void EditPoseFreezesStopsAndSavesAndLoadsPoses()
    {
        Game.Start();
        StudentScript student = Game.Student(1).GetComponent<StudentScript>();
        Game.EditFirstStudent("Edit Pose", "Edit Mode");
        Assert.Equal("Edit Mode : True", Game.Rows[0]);
        // Edit mode freezes the student in four ways at once: Stop and ClubActivity are set, and
        // pathfinding can neither move nor search. A second e undoes all four.
        Assert.True(student.Stop && student.ClubActivity && !student.Pathfinding.canMove && !student.Pathfinding.canSearch);
        Game.Keys("e");
        Assert.True(!student.Stop && !student.ClubActivity && student.Pathfinding.canMove && student.Pathfinding.canSearch);

        Game.Pick("Stop Animation");
        Assert.False(student.CharacterAnimation.isPlaying);

        Transform spine = Game.Student(1).transform.Find("Hips/Spine");
        spine.localEulerAngles = new Vector3(20, 0, 0);
        Game.Pick("Save Pose");
        // The pointer is still on Save Pose, so this second press writes a second file. Files are
        // numbered from 0 in saving order.
        Game.Keys("e");
        Assert.True(File.Exists(Game.PoseMod + "Poses/Pose_0.txt"));
        Assert.True(File.Exists(Game.PoseMod + "Poses/Pose_1.txt"));
        spine.localEulerAngles = new Vector3(0, 45, 0);
        Game.Pick("Load Pose");
        Game.Pick("Pose_0");
        // Pose_0 holds the first rotation, so loading it overwrites the later (0, 45, 0).
        Assert.Equal(new Vector3(20, 0, 0), spine.localEulerAngles);
    }
}
