/*
 * Checks that x opens and closes the menu and freezes the player while it is open, that w and s
 * move the pointer, and that e picks.
 */
using sytaza;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void XOpensTheMenuWhereWSMoveAndEPicks()
    {
        Game.Start();
        Game.Keys("x");
        Assert.Equal(new[] { "Edit Characters", "Advanced Edit", "Edit Scene", "Stuff", "Fly with Camera", "", "", "", "", "Leave" }, Game.Rows);
        Assert.Contains("PoseMod by tortelor", Engine.Labels);
        Assert.False(YanSim.Yan.CanMove);

        // The pointer skips blank rows and wraps around: w from the first row reaches Leave and
        // then Fly with Camera, and s from Leave wraps to Edit Characters.
        Game.Keys("w", "w");
        Assert.Equal("Fly with Camera", Game.Row);
        Game.Keys("s");
        Assert.Equal("Leave", Game.Row);
        Game.Keys("s", "e");
        Assert.Equal("Select a Character", Game.Rows[0]);
        Game.Keys("w", "e");
        Assert.Equal("Edit Characters", Game.Rows[0]);

        Game.Keys("x");
        Assert.False(kg_PoseMod2.NewMenuRoot.activeSelf);
        Assert.DoesNotContain("PoseMod by tortelor", Engine.Labels);
        Assert.True(YanSim.Yan.CanMove);
    }
}
