/*
 * Checks the mod's start-up. After Game.Start, exactly one kg_PoseMod2 exists, and its folders
 * under StreamingAssets are created. The level names are read from globalgamemanagers, and a
 * plugin dll that fails to load is logged while the core assembly's command and condition types
 * still load.
 */
using System.IO;
using System.Linq;
using System.Threading;
using sytaza;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheModAttachesItselfMakesItsFoldersAndReadsTheLevels()
    {
        Game.Start();
        Assert.Single(Object.FindObjectsOfType<kg_PoseMod2>());
        foreach (string dir in new[] { "PoseMod/Cutscenes/ModScript", "PoseMod/Bundles", "PoseMod/Sounds", "PoseMod/Poses", "Photographs" })
            Assert.True(Directory.Exists(Application.streamingAssetsPath + "/" + dir), dir);
        // The bundle path in globalgamemanagers is no level.
        Assert.Equal(new[] { "WelcomeScene", "TitleScene", "HomeScene", "StreetScene", "SchoolScene", "LoadingScene", "CreditsScene" }, sytaza.sytaza.SceneNames);
        // The AssemblyCSharp lookup refuses assignment with NotSupportedException.
        Assert.Throws<System.NotSupportedException>(() => sytaza.sytaza.AssemblyCSharp["YandereScript"] = null);
    }

    [Fact]
    public void TheLevelScanMovesPastEachNameEvenAnEmptyOne()
    {
        Game.Start();
        string data = Application.dataPath + "/globalgamemanagers";
        byte[] levels = File.ReadAllBytes(data);
        try
        {
            // Replaces the file with three null-separated .unity paths, the first with an empty
            // name, and expects "", "ALongLevelName" and "A" in that order.
            File.WriteAllText(data, "\0Assets/.unity\0Assets/Scenes/ALongLevelName.unity\0A.unity\0");
            Thread scan = new Thread(sytaza.sytaza.GetScenes) { IsBackground = true };
            scan.Start();
            // The scan runs on a background thread, and the ten-second Join makes a scan that
            // stops advancing fail this test instead of blocking the run.
            Assert.True(scan.Join(10000));
            Assert.Equal(new[] { "", "ALongLevelName", "A" }, sytaza.sytaza.SceneNames);
        }
        finally
        {
            // Puts the real bytes back and scans again, so SceneNames holds the real levels for
            // later tests.
            File.WriteAllBytes(data, levels);
            sytaza.sytaza.GetScenes();
        }
    }

    [Fact]
    public void ABadPluginIsLoggedWhileTheCorePluginLoads()
    {
        Game.Start();
        // The failure log "Failed loading.txt" in Game.Folder names the dll that could not load.
        Assert.Contains("pm_notanassembly.dll", File.ReadAllText(Path.Combine(Game.Folder, "Failed loading.txt")));
        Assert.Equal("kg_PoseMod", kg_PoseMod2.ThisGameType.Assembly.GetName().Name);
        Assert.Contains(kg_PoseMod2.PoseModCommands, t => t.Name == "PoseModCommands");
        Assert.Contains(kg_PoseMod2.PoseModConditions, t => t.Name == "PoseModConditions");
    }
}
