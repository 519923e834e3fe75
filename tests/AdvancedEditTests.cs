/*
 * Drives the pose mod's menus through the Game helper in xUnit facts. Each test calls Game.Start,
 * moves through menu rows by their names, sends keys, and then checks the engine objects and the
 * rows the menu shows. Together they cover the Advanced Edit menu (selection, transform editing,
 * duplication, bones and blend shapes) and the time row of Edit Scene.
 */
using System.IO;
using sytaza;
using UnityEngine;
using Xunit;

public class AdvancedEditTests
{
    [Fact]
    public void SelectSomethingPicksASkinnedMesh()
    {
        Game.Start();
        Game.Open("Advanced Edit", "Select Something");
        string entry = Game.Rows[1];
        Game.Pick(entry);
        Assert.Equal("Select Something", Game.Rows[0]);
        Assert.Equal(entry, kg_PoseMod2.EditObjectRef.name + " &" + kg_PoseMod2.EditObjectRef.GetComponent<SkinnedMeshRenderer>().GetInstanceID());
        Assert.Equal(kg_PoseMod2.EditObjectRef.name, Game.Rows[1]);
    }

    [Fact]
    public void EditTransformChangesRotationScaleAndPositionByAmount()
    {
        Game.Start();
        Transform student = Game.Student(1).transform;
        // Movement is switched off so the student's position stays put between reading start and
        // the Z check below.
        Game.Student(1).GetComponent<AIPath>().canMove = false;
        Vector3 start = student.localPosition;
        Game.EditFirstStudent("Select in Advanced menu", "Edit Transform", "Rotation");
        Assert.Equal(new[] { "X 0", "Y 0", "Z 0" }, new[] { Game.Rows[0], Game.Rows[1], Game.Rows[2] });
        Game.MoveTo("Amount");
        Game.Keys("d");
        float amount = PoseModMenus.menu_XYZ.Amount;
        Game.MoveTo("X");
        Game.Keys("a");
        // Pressing "a" on X lowers the angle by amount, and the result wraps into 0..360, so an
        // amount of 1 from 0 gives 359.
        Assert.Equal(360 - amount, student.localEulerAngles.x, 3);
        // The row formats the angle with "0.###", which shows up to three decimals.
        Assert.Equal("X " + (360 - amount).ToString("0.###"), Game.Rows[0]);
        Game.Pick("Reset");
        Assert.Equal(Vector3.zero, student.localEulerAngles);

        Game.Pick("Close");
        Game.Open("Advanced Edit", "Edit Transform", "Scale");
        Game.MoveTo("Y");
        Game.Keys("d");
        // Pressing "d" on Y adds amount to that scale component only.
        Assert.Equal(new Vector3(1, 1 + amount, 1), student.localScale);
        Game.Pick("Clear");
        Assert.Equal(Vector3.one, student.localScale);

        Game.Pick("Close");
        Game.Open("Advanced Edit", "Edit Transform", "Position");
        Game.MoveTo("Z");
        Game.Keys("d", "d");
        // Two presses of "d" add twice the amount to z, compared to three decimals.
        Assert.Equal(start.z + 2 * amount, student.localPosition.z, 3);
        Game.Pick("Clear");
        // Clear sets the local position to zero, not back to start.
        Assert.Equal(Vector3.zero, student.localPosition);
    }

    [Fact]
    public void DuplicateCopiesTheSelectionAndPlacePutsItAtThePlayer()
    {
        Game.Start();
        Game.EditFirstStudent("Select in Advanced menu", "Edit Transform", "Duplicate");
        GameObject copy = GameObject.Find("Student_1(Clone)");
        // The clone carries the whole bone hierarchy, which is checked here by a path of child
        // names.
        Assert.NotNull(copy.transform.Find("Hips/Spine/Chest/Neck/Head"));
        Assert.Equal("Aoi Hoshino", copy.GetComponent<StudentScript>().Name);
        Game.Pick("Place");
        Assert.Equal(YanSim.Yan.transform.position, Game.Student(1).transform.position);
    }

    [Fact]
    public void ChildAndParentBoneMoveTheSelection()
    {
        Game.Start();
        Game.EditFirstStudent("Select in Advanced menu", "Select child bone", "Hips");
        Assert.Equal("Hips", Game.Rows[1]);
        Game.Pick("Select child bone");
        Game.Pick("Spine");
        Assert.Same(Game.Student(1).transform.Find("Hips/Spine").gameObject, kg_PoseMod2.EditObjectRef);
        Game.Pick("Select parent bone");
        Assert.Equal("Hips", Game.Rows[1]);
        Game.Pick("Select parent bone");
        // The student is a root object: it stays selected.
        TextWriter error = System.Console.Error;
        StringWriter log = new StringWriter();
        System.Console.SetError(log);
        Game.Keys("e");
        System.Console.SetError(error);
        Assert.Same(Game.Student(1), kg_PoseMod2.EditObjectRef);
        Assert.Equal("", log.ToString());
    }

    [Fact]
    public void ShapesSetAndMoveTheBlendShapePicked()
    {
        Game.Start();
        SkinnedMeshRenderer body = Game.Student(1).GetComponentInChildren<SkinnedMeshRenderer>();
        Game.EditFirstStudent("Select in Advanced menu", "Shapes", "Blink");
        Assert.Equal(new[] { "Blink", "0" }, new[] { Game.Rows[0], Game.Rows[1] });
        Game.Pick("Set to 100");
        Assert.Equal(100, body.GetBlendShapeWeight(1));
        Game.Pick("Set to 0");
        Game.MoveTo("Move by 10");
        Game.Keys("d", "d", "s", "a", "s", "d", "s", "d");
        Assert.Equal(19.11f, body.GetBlendShapeWeight(1), 3);
        // The row shows the weight with float's default ToString, so it is compared against the
        // renderer's value rather than against a fixed string.
        Assert.Equal(body.GetBlendShapeWeight(1).ToString(), Game.Rows[1]);
    }

    [Fact]
    public void TheFirstTimeRowStopsAndStartsTheClock()
    {
        Game.Start();
        ClockScript clock = Object.FindObjectOfType<ClockScript>();
        Game.Open("Edit Scene");
        Game.Pick("Time: True");
        Assert.Equal("Time: False", Game.Rows[0]);
        float stopped = clock.PresentTime;
        // While the clock is stopped, these steps leave PresentTime unchanged; after "e" and a
        // further step, the time has moved forward again.
        Game.Keys("", "");
        Assert.Equal(stopped, clock.PresentTime);
        Game.Keys("e", "");
        Assert.True(clock.PresentTime > stopped);
    }
}
