/*
 * Runs the example's Program frame by frame and checks its reports: the floor's checkerboard and
 * numbered sides, the camera's path under keys and mouse, and blocks built from an input.csv. Each
 * test begins with Program.Load, which empties the scene and the engine's clock. The scene, the
 * input sets and the current directory are still process-wide statics, so parallel runs are
 * switched off. Index n of a list of reports is the state after frame n+1.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScriptTests
{
    [Fact]
    public void FloorIsACheckerboardWithNumberedSides()
    {
        Program.Load();
        // No Start or Update runs before Engine.Frame, so one empty frame is needed before the
        // floor can be checked.
        Program.Frame("");
        var lines = Engine.scene.Select(Program.Describe).ToList();
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                // A square is light where i + j is even, so (0, 0) is light and (0, 1) is dark.
                Assert.Contains($"{((i + j) % 2 == 0 ? "Light" : "Dark")} square(Clone) at ({i}, -0.5, {j})", lines);
            }
            Assert.Contains($"Side square(Clone) at ({i}, -0.5, 0) labelled {i}", lines);
            Assert.Contains($"Side square(Clone) at (0, -0.5, {i}) labelled {i}", lines);
        }
    }

    [Fact]
    public void CameraFliesByKeysAndMouse()
    {
        Program.Load();
        var seen = new[]
        {
            "speed 2", "W", "mouse 90 0", "W", "speed abc", "W", "Space", "W", "mouse 0 30", "Space", "Q",
            "sensibility 0.5", "mouse 0 -20", "S A", "LeftControl", "D", "LeftControl",
        }.Select(Program.Frame).ToList();
        // seen[14] follows the first LeftControl and seen[16] the second, with a D frame between
        // them.
        Assert.Equal("camera at (2.03, 2.35, 4) turned (10, 90, 0), settings hidden, 0 blocks", seen[14]);
        Assert.Equal("camera at (2.03, 2.35, 2) turned (10, 90, 0), settings shown, 0 blocks", seen[16]);
    }

    [Fact]
    public void BlocksAreBuiltOneByOneThenFall()
    {
        LoadInFolderOfItsOwn();
        // [^8..] keeps the last eight characters, which hold "N blocks" for a one-digit N.
        var blocks = new[] { "build" }.Concat(Enumerable.Repeat("", 19)).Select(line => Program.Frame(line)[^8..]).ToList();
        Assert.Equal("1 blocks", blocks[2]);
        Assert.Equal("2 blocks", blocks[6]);
        Assert.Equal("3 blocks", blocks[11]);
        Assert.Equal(new[]
        {
            "Cube at (1, 1, 1) turned (0, 0, 0) sized (1, 1, 1) coloured RGBA(1, 0, 0, 1) gravity on",
            "Cube at (4.5, 1, 3.5) turned (0, 90, 0) sized (2, 1, 4) coloured RGBA(0, 1, 0, 1) gravity on",
            "Cube at (1.5, 2, 1.5) turned (0, 180, 0) sized (2, 1, 2) coloured RGBA(0, 0, 0, 0) gravity on",
        }, Engine.scene.Where(o => o.name == "Cube").Select(Program.Describe));
    }

    [Fact]
    public void FinishPlacesTheRestAndARebuildKeepsTheFloor()
    {
        LoadInFolderOfItsOwn();
        new[] { "build", "finish", "", "", "", "", "", "" }.ToList().ForEach(line => Program.Frame(line));
        Assert.Equal(3, Engine.scene.Count(o => o.GetComponent<Rigidbody>()?.useGravity == true));
        Assert.EndsWith("1 blocks", Program.Frame("build"));
        // The 25 checkerboard squares plus the side squares give 35; the count is taken right
        // after the second build.
        Assert.Equal(35, Engine.scene.Count(o => o.name.Contains("square(Clone)")));
        Enumerable.Range(0, 25).ToList().ForEach(i => Program.Frame(i == 5 ? "build" : ""));
        Assert.Equal(3, Engine.scene.Count(o => o.GetComponent<Rigidbody>()?.useGravity == true));
    }

    static void LoadInFolderOfItsOwn()
    {
        // Each call gets a fresh temporary directory as its current directory, so the relative
        // input.csv written next lands there.
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        File.WriteAllText("input.csv", "0,0,1,0,#FF0000,0\n8,3,1,1,#00ff00,1\n6,x,2,0,#12345,2\n");
        Program.Load();
    }
}
