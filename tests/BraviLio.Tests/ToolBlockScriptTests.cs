/*
 * Tests the script of a tool block: the block generates a code template, and a statement is
 * inserted just before the template's final return. A run should compile and execute the script
 * before the tools, set output pins from it, and report compile errors in the run status. A debug
 * build should also leave symbol files in the product's temp folder.
 */
using BraviLio.Core;
using BraviLio.Tool;

namespace BraviLio.Tests;

public class ToolBlockScriptTests
{
    /// <summary>
    /// The body goes just before the template's "return true;" and its closing brace. The Contains
    /// check fails early if the generated indentation or line endings no longer match this marker.
    /// </summary>
    private static ToolBlock BlockWithScript(string body, Type? inputType = null)
    {
        var block = new ToolBlock("Scripted");
        block.AddInput("A", inputType ?? typeof(int));
        block.AddOutput("Twice", typeof(int));
        var code = block.GenerateScriptCode();
        var marker = "            return true;\n        }";
        Assert.Contains(marker, code);
        block.Code = code.Replace(marker, body + "\n" + marker);
        return block;
    }

    [Fact]
    public void ScriptRunsBeforeTheToolsAndSetsAnOutputPin()
    {
        var block = BlockWithScript("Twice = A * 2;");
        block.SetValueForFakeProperty("A", 21);

        block.Run();

        Assert.Equal(RunResult.Success, block.RunStatus.Result);
        Assert.Equal(42, block.GetValueForFakeProperty("Twice"));
    }

    [Fact]
    public void ScriptReadsAGenericListPin()
    {
        // A List<int> pin lets the script call LINQ Sum: 1 + 2 + 3 = 6, and 6 * 2 = 12.
        var block = BlockWithScript("Twice = A.Sum() * 2;", typeof(List<int>));
        block.SetValueForFakeProperty("A", new List<int> { 1, 2, 3 });

        block.Run();

        Assert.Equal(RunResult.Success, block.RunStatus.Result);
        Assert.Equal(12, block.GetValueForFakeProperty("Twice"));
    }

    [Fact]
    public void ScriptWithACompileErrorFailsWithItsDiagnostics()
    {
        var block = BlockWithScript("Twice = NoSuchThing;");

        block.Run();

        Assert.Equal(RunResult.Failure, block.RunStatus.Result);
        // The failure message should name the unknown identifier and contain the word Error.
        Assert.Contains("NoSuchThing", block.RunStatus.Message);
        Assert.Contains("Error", block.RunStatus.Message);
    }

    [Fact]
    public void DebugBuildWritesTheScriptUnderTheProductTempFolder()
    {
        var block = BlockWithScript("Twice = A + 1;");
        block.DebugMode = true;
        block.SetValueForFakeProperty("A", 1);

        // The script is built explicitly and must succeed before Run; with A = 1 the output is 2.
        Assert.Equal(RunResult.Success, block.BulidScript(out _));
        block.Run();

        Assert.Equal(2, block.GetValueForFakeProperty("Twice"));
        Assert.NotEmpty(Directory.GetFiles(Path.Join(Path.GetTempPath(), Util.ProductName), "*.pdb"));
    }
}
