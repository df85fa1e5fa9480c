/*
 * Tests for the C# script tool. Scripted builds a tool block holding one script tool with an int
 * input pin A and an int output pin Twice, asks the tool for its generated script template, and
 * splices the test's body in right after a marker line. Each test then runs the block and checks
 * the run status and the output pin. The tests cover scalar and generic-list inputs, compile
 * errors reported as diagnostics, script state kept between runs until a reset or new code, and a
 * save-and-reopen round trip. The "Project" collection stops these tests from running in parallel
 * with other tests that use the static Project state.
 */
using BraviLio.Core;
using BraviLio.Tool;

namespace BraviLio.Tests;

[Collection("Project")]
public class CSharpScriptToolTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own temp directory, and
    /// Dispose runs once per test.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("bravilio").FullName;

    public void Dispose()
    {
        // Closes the project before its directory is deleted. Only the save test opens a project
        // here.
        Project.CloseProject();
        Directory.Delete(_dir, true);
    }

    /// <summary>A block holding a script tool with pins A (in, int unless given) and Twice (out, int); the body goes into Execute.</summary>
    private static (ToolBlock, CSharpScriptTool) Scripted(string body, Type? inputType = null, string inputSource = "System.Int32")
    {
        var block = new ToolBlock();
        var tool = new CSharpScriptTool();
        block.AddTool(tool);
        tool.AddInput("A", inputType ?? typeof(int));
        tool.AddOutput("Twice", typeof(int));
        var code = tool.GenerateScriptCode();
        // The generated Execute signature lists inputs before outputs with fully qualified type
        // names; inputSource lets the list test expect the generic form.
        Assert.Contains($"public void Execute({inputSource} A, out System.Int32 Twice)", code);
        // The indentation and trailing "\n" must match the template exactly, or Contains fails and
        // the body is never inserted.
        var marker = "            // 请在下方添加代码\n";
        Assert.Contains(marker, code);
        tool.Code = code.Replace(marker, marker + body + "\n");
        return (block, tool);
    }

    [Fact]
    public void ScriptReadsTheInputPinAndSetsTheOutputPin()
    {
        var (block, tool) = Scripted("Twice = A * 2;");
        tool.SetValueForFakeProperty("A", 21);

        block.Run();

        Assert.Equal(RunResult.Success, block.RunStatus.Result);
        // 21 * 2 = 42 read back from the output pin.
        Assert.Equal(42, tool.GetValueForFakeProperty("Twice"));
    }

    [Fact]
    public void ScriptReadsAGenericListPin()
    {
        // The script can call LINQ's Sum on the list pin: (1 + 2 + 3) * 2 = 12.
        var (block, tool) = Scripted("Twice = A.Sum() * 2;", typeof(List<int>), "System.Collections.Generic.List<System.Int32>");
        tool.SetValueForFakeProperty("A", new List<int> { 1, 2, 3 });

        block.Run();

        Assert.Equal(RunResult.Success, block.RunStatus.Result);
        Assert.Equal(12, tool.GetValueForFakeProperty("Twice"));
    }

    [Fact]
    public void CompileErrorsFailTheRunWithTheirDiagnostics()
    {
        var (block, tool) = Scripted("Twice = NoSuchThing;");

        block.Run();

        Assert.Equal(RunResult.Failure, block.RunStatus.Result);
        // The tool's status message carries the compiler text naming the unknown identifier.
        Assert.Contains("NoSuchThing", tool.RunStatus.Message);
        Assert.Equal(RunResult.Failure, tool.BulidScript(out var issues));
        // CS0103 is the C# compiler's error for a name that does not exist in the current context.
        Assert.Contains(issues, d => d.severity == ScriptDiagnosticSeverity.Error && d.issueId == "CS0103");

        tool.RemoveCode();
        block.Run();
        Assert.Equal(RunResult.Failure, tool.RunStatus.Result);
    }

    [Fact]
    public void ScriptKeepsItsStateAcrossRunsUntilResetOrNewCode()
    {
        var (block, tool) = Scripted("Twice = ++_runs;");
        // Replaces a template marker comment with _runs = 0 and declares the field _runs before
        // Init, so the script carries a counter from run to run.
        tool.Code = tool.Code.Replace("// 请在下方添加重置状态的代码", "_runs = 0;").Replace("public void Init()", "int _runs;\n        public void Init()");

        block.Run();
        block.Run();
        // Both runs use one script instance, so the counter goes 1 and then 2.
        Assert.Equal(2, tool.GetValueForFakeProperty("Twice"));

        // The reset zeroes the counter, so the next run yields 1.
        tool.ResetScriptInternalData();
        block.Run();
        Assert.Equal(1, tool.GetValueForFakeProperty("Twice"));

        // New code gives a fresh instance with _runs back at 0, so the result is 0 + 10 = 10
        // rather than 1 + 10 = 11.
        tool.Code = tool.Code.Replace("++_runs", "_runs += 10");
        block.Run();
        Assert.Equal(10, tool.GetValueForFakeProperty("Twice"));
    }

    [Fact]
    public void SavedProjectKeepsTheScriptAndBuildsItAgain()
    {
        var path = Path.Combine(_dir, "script.visionproj");
        Project.CreateProject(path);
        var (block, tool) = Scripted("Twice = A * 2;");
        // DebugMode is set before the save; the reopened tool must still build and run.
        tool.DebugMode = true;
        block.Run();
        Project.SaveProject(block);
        Project.CloseProject();

        var opened = Project.OpenProject(path);
        var reopened = Assert.IsType<CSharpScriptTool>(Assert.Single(opened.Tools));
        reopened.SetValueForFakeProperty("A", 5);
        opened.Run();

        Assert.Equal(tool.Code, reopened.Code);
        Assert.Equal(RunResult.Success, opened.RunStatus.Result);
        // 5 * 2 = 10 shows the reopened tool rebuilt the saved script.
        Assert.Equal(10, reopened.GetValueForFakeProperty("Twice"));
    }
}
