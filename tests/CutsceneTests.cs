/*
 * Tests of the cutscene script language: variables, labels and jumps, conditions joined by AND and
 * OR, arithmetic on stored and read values, error logging, and macros. Each test writes a script
 * through Game.Script, runs it a fixed number of frames, and then reads the player's face shape
 * weights and the CutsceneError.txt log.
 */
using UnityEngine;
using Xunit;

public class CutsceneTests
{
    [Fact]
    public void ALoopCountedWithAddEndsWhenEqualsMeetsTheCount()
    {
        Game.Start();
        // Trace: n starts at 1, add makes it 2, Smile is set to 2, equals fails, and the script
        // jumps to top. add then makes n 3, Smile is set to 3, and equals ends the script.
        Game.Script("count", 20, "[n]:1", "label:top", "add:n:1", "shape:yan:Smile:[n]", "if:(equals:[n]:3)", "then:end", "jmp:top");
        Assert.Equal(3, Game.YanShape("Smile"));
        Assert.Equal("", Game.Errors);
    }

    [Fact]
    public void OnlyTheMatchingBranchRunsEachTimeTheIfIsReached()
    {
        Game.Start();
        // Trace: with n=x and v=10, Smile becomes 10 and the script jumps to label 10, which sets
        // n=y and v=20. Back at top, Sad becomes 20 and the script jumps to 20, which sets n=x and
        // v=30. Smile then becomes 30, equals matches, and the script ends.
        Game.Script("branches", 40,
            "[n]:x",
            "[v]:10",
            "label:top",
            "if:(equals:[n]:x)",
            "then:shape:yan:Smile:[v]",
            "else:shape:yan:Sad:[v]",
            "if:(equals:[v]:30)",
            "then:end",
            "jmp:[v]",
            "label:10",
            "[n]:y",
            "[v]:20",
            "jmp:top",
            "label:20",
            "[n]:x",
            "[v]:30",
            "jmp:top");
        Assert.Equal(30, Game.YanShape("Smile"));
        Assert.Equal(20, Game.YanShape("Sad"));
    }

    [Fact]
    public void ConditionsJoinedByAndOrAreCombined()
    {
        Game.Start();
        // The expected results are: AND of true and false is false, OR is true, the literal 1 is
        // true, 0 is false, and an extra outer pair of parentheses still holds.
        Game.Script("gates", 20,
            "if:(equals:a:a)AND(equals:a:b)",
            "then:shape:yan:Smile:100",
            "if:(equals:a:a)OR(equals:a:b)",
            "then:shape:yan:Sad:100",
            "if:1",
            "then:shape:yan:Angry:100",
            "if:0",
            "then:shape:yan:Blink:100",
            "if:((equals:a:a)AND(equals:b:b))",
            "then:shape:yan:Pout:100");
        Assert.Equal(0, Game.YanShape("Smile"));
        Assert.Equal(100, Game.YanShape("Sad"));
        Assert.Equal(100, Game.YanShape("Angry"));
        Assert.Equal(0, Game.YanShape("Blink"));
        Assert.Equal(100, Game.YanShape("Pout"));
        Assert.Equal("", Game.Errors);
    }

    [Fact]
    public void EachOperatorJoinsTheOperandAfterIt()
    {
        Game.Start();
        // Evaluated left to right, (true AND false) is false, and false OR false stays false, so
        // Smile remains 0.
        Game.Script("operators", 10,
            "if:((equals:a:a)AND(equals:a:b)OR(equals:a:b))",
            "then:shape:yan:Smile:100");
        Assert.Equal(0, Game.YanShape("Smile"));
    }

    [Fact]
    public void ArithmeticTakesNumbersStoredAsTextOrRead()
    {
        Game.Start();
        YandereScript yan = Object.FindObjectOfType<YandereScript>();
        float sanity = yan.Sanity;
        // Trace: 5 + 2 = 7, times 3 is 21, minus 1 is 20, divided by 4 is 5. That 5 is stored in
        // Reputation; [s] reads Sanity, adds 1 and writes it back.
        Game.Script("arithmetic", 15,
            "[n]:5",
            "add:n:2",
            "mul:n:3",
            "sub:n:1",
            "div:n:4",
            "<YandereScript>:YandereChan:SET:Reputation:[n]",
            "[s]:<YandereScript>:YandereChan:Sanity",
            "add:s:1",
            "<YandereScript>:YandereChan:SET:Sanity:[s]");
        Assert.Equal(5, yan.Reputation);
        Assert.Equal(sanity + 1, yan.Sanity);
        Assert.Equal("", Game.Errors);
    }

    [Fact]
    public void AnErrorIsLoggedAndTheScriptGoesOn()
    {
        Game.Start();
        Game.Script("errors", 5,
            "nosuchcommand:1",
            "shape:yan:Smile:100");
        // An unknown command is written to the error log, and the next line still runs.
        Assert.Contains("nosuchcommand", Game.Errors);
        Assert.Equal(100, Game.YanShape("Smile"));
        Game.Script("nolabel", 5,
            "jmp:nowhere",
            "shape:yan:Sad:100");
        // A jump to a missing label is logged too, and the script carries on with the following
        // line.
        Assert.Contains("jmp:nowhere", Game.Errors);
        Assert.Equal(100, Game.YanShape("Sad"));
    }

    [Fact]
    public void ABlankLineInAMacroBodyIsPassedOver()
    {
        Game.Start();
        // The macro {smile} takes the parameter WHO, and its body runs until "#". The blank line
        // inside the body is skipped, and smile:yan replaces WHO with yan.
        Game.Script("macro", 10,
            "{smile}:WHO",
            "",
            "shape:WHO:Smile:100",
            "#",
            "smile:yan");
        Assert.Equal(100, Game.YanShape("Smile"));
        Assert.Equal("", Game.Errors);
    }
}
