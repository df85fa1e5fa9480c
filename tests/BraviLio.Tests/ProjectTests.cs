/*
 * Tests that a nested tool block carries a value from its input pin through an inner block to its
 * output pin, run both synchronously and asynchronously, and that a project saved to disk opens
 * again with the same names, connections and values. Each instance gets its own temp directory.
 * Dispose closes any open project before deleting that directory recursively.
 */
using BraviLio.Core;
using BraviLio.Tool;

namespace BraviLio.Tests;

/// <summary>A tool block with a pass-through block inside, as the studio builds one.</summary>
[Collection("Project")]
public class ProjectTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("bravilio").FullName;

    public void Dispose()
    {
        Project.CloseProject();
        Directory.Delete(_dir, true);
    }

    /// <summary>
    /// Wires Outer.In to Inner.X, Inner.X to Inner.Y inside the inner block, and Inner.Y to
    /// Outer.Out, so a value set on In, such as 42, should come out on Out after a run.
    /// </summary>
    internal static ToolBlock BuildNestedBlock()
    {
        var outer = new ToolBlock("Outer");
        outer.AddInput("In", typeof(int));
        outer.AddOutput("Out", typeof(int));
        var inner = new ToolBlock("Inner");
        inner.AddInput("X", typeof(int));
        inner.AddOutput("Y", typeof(int));
        inner.AddConnection(new ToolConnection(inner, "X", inner, "Y"));
        outer.AddTool(inner);
        outer.AddConnection(new ToolConnection(outer, "In", inner, "X"));
        outer.AddConnection(new ToolConnection(inner, "Y", outer, "Out"));
        return outer;
    }

    [Fact]
    public void ConnectionsCarryAValueThroughANestedBlock()
    {
        var block = BuildNestedBlock();
        block.SetValueForFakeProperty("In", 42);

        block.Run();

        Assert.Equal(RunResult.Success, block.RunStatus.Result);
        Assert.Equal(42, block.GetValueForFakeProperty("Out"));
    }

    [Fact]
    public async Task RunAsyncCarriesTheValueToo()
    {
        var block = BuildNestedBlock();
        block.SetValueForFakeProperty("In", 7);

        await block.RunAsync();

        Assert.Equal(7, block.GetValueForFakeProperty("Out"));
    }

    [Fact]
    public void SavedProjectOpensWithTheSameStructureAndValues()
    {
        var path = Path.Combine(_dir, "demo.visionproj");
        Project.CreateProject(path);
        var block = BuildNestedBlock();
        block.SetValueForFakeProperty("In", 5);
        block.Run();
        Project.SaveProject(block);
        Project.CloseProject();

        var opened = Project.OpenProject(path);

        // The test expects saving or opening to create a bin folder beside the project file.
        Assert.True(Directory.Exists(Path.Combine(_dir, "bin")));
        Assert.Equal("Outer", opened.Name);
        Assert.Equal(5, opened.GetValueForFakeProperty("Out"));
        var inner = Assert.IsType<ToolBlock>(Assert.Single(opened.Tools));
        // Two connections live on the outer block and one on the inner, so a total of 3 shows that
        // all of them survived the round trip.
        Assert.Equal(3, opened.ToolConnections.Count + inner.ToolConnections.Count);
        // The reopened connection must point at the reopened inner tool object itself, not at an
        // equal copy.
        Assert.Same(inner, opened.ToolConnections[0].Destination);
        opened.SetValueForFakeProperty("In", 9);
        opened.Run();
        Assert.Equal(9, opened.GetValueForFakeProperty("Out"));
    }

    [Fact]
    public void AddToolGivesEachToolAUniqueName()
    {
        var block = new ToolBlock("B");
        block.AddTool(new ToolBlock("T"));
        var second = new ToolBlock("T");
        block.AddTool(second);

        // Only the renaming is checked here; the exact new name is left open.
        Assert.NotEqual("T", second.Name);
    }
}
