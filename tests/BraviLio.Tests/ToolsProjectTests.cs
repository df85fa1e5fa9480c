/*
 * Uses reflection to find every concrete ToolBase type in the tool assembly and creates one of
 * each. It puts them all in one block, saves the block as a project and reopens it. The reopened
 * tools must keep the same types, in name-sorted order, and the same names.
 */
using BraviLio.Core;
using BraviLio.Tool;

namespace BraviLio.Tests;

/// <summary>Every tool of BraviLio.Tool goes into a project and comes back out of it.</summary>
[Collection("Project")]
public class ToolsProjectTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("bravilio").FullName;

    public void Dispose()
    {
        Project.CloseProject();
        Directory.Delete(_dir, true);
    }

    [Fact]
    public void EveryToolIsSavedInAProjectAndOpenedAgain()
    {
        var toolTypes = typeof(CreateCircleTool).Assembly.GetTypes()
            .Where(t => typeof(ToolBase).IsAssignableFrom(t) && !t.IsAbstract).OrderBy(t => t.Name).ToList();
        var path = Path.Combine(_dir, "all.visionproj");
        Project.CreateProject(path);
        var block = new ToolBlock("All");
        foreach (var type in toolTypes)
            block.AddTool((ITool)Activator.CreateInstance(type, type.GetConstructors().MinBy(c => c.GetParameters().Length)!.GetParameters().Select(p => p.DefaultValue).ToArray())!);
        Project.SaveProject(block);
        Project.CloseProject();

        var opened = Project.OpenProject(path);

        // The count is fixed at 99, so adding or removing a tool type means updating it.
        Assert.Equal(99, toolTypes.Count);
        Assert.Equal(toolTypes, opened.Tools.Select(t => t.GetType()));
        Assert.Equal(block.Tools.Select(t => t.Name), opened.Tools.Select(t => t.Name));
        // Each tool of both blocks is cast to IDisposable; the cast throws for any tool that does
        // not implement it.
        foreach (var tool in opened.Tools.Concat(block.Tools))
            ((IDisposable)tool).Dispose();
    }
}
