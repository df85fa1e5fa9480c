/*
 * Tests MathExpressionTool and StringTemplateTool, which read pins added with AddInput and publish
 * "Result" through GetValueForFakeProperty. They cover successful evaluation, a change of result
 * type, rejected expressions and non-numeric pins, and a template filled from pins named in
 * Parameters.
 */
using BraviLio.Core;
using BraviLio.Tool;

namespace BraviLio.Tests;

public class ExpressionToolsTests
{
    /// <summary>
    /// The tool joins the block before its pins and expression are set; pin a is an int (4) and pin
    /// b a double (1.0).
    /// </summary>
    private static MathExpressionTool MathTool(ToolBlock block, string expression)
    {
        var tool = new MathExpressionTool();
        block.AddTool(tool);
        tool.AddInput("a", 4);
        tool.AddInput("b", 1.0);
        tool.MathExpression = expression;
        return tool;
    }

    [Fact]
    public void MathExpressionEvaluatesOverItsPins()
    {
        var block = new ToolBlock();
        // 4 * 2 + max(1, 3) = 11.
        var tool = MathTool(block, "a*2+max(b,3)");

        block.Run();

        Assert.Equal(RunResult.Success, block.RunStatus.Result);
        // Assert.Equal compares boxed objects here, so the first result must be an int 11. After
        // ChangePropertyType it must be a double 11.0.
        Assert.Equal(11, tool.GetValueForFakeProperty("Result"));
        tool.ChangePropertyType("Result", typeof(double));
        block.Run();
        Assert.Equal(11.0, tool.GetValueForFakeProperty("Result"));
    }

    [Theory]
    [InlineData("a*2+c", "c not exist")]
    [InlineData("a*(2+", "")]
    [InlineData("", "empty")]
    public void MathExpressionRejectsUnknownVariablesAndBadSyntax(string expression, string message)
    {
        var block = new ToolBlock();
        var tool = MathTool(block, expression);

        block.Run();

        Assert.NotEqual(RunResult.Success, block.RunStatus.Result);
        Assert.NotEqual(RunResult.Success, tool.RunStatus.Result);
        Assert.Contains(message, tool.RunStatus.Message);
        Assert.NotEmpty(tool.RunStatus.Message);
    }

    [Fact]
    public void MathExpressionRefusesAPinThatIsNotANumber()
    {
        var block = new ToolBlock();
        var tool = MathTool(block, "a+s");
        // A string pin used in arithmetic fails the tool with a message naming the pin.
        tool.AddInput("s", "text");

        block.Run();

        Assert.Equal(RunResult.Failure, tool.RunStatus.Result);
        Assert.Contains("s type is not", tool.RunStatus.Message);
    }

    [Fact]
    public void StringTemplateJoinsTheNamedPins()
    {
        var block = new ToolBlock();
        var tool = new StringTemplateTool();
        block.AddTool(tool);
        tool.AddInput("x", 7);
        tool.AddInput("y", "ok");
        // Parameters fill the placeholders in order: x for {0} and y for {1}, giving "7-ok".
        tool.Parameters.AddRange(["x", "y"]);
        tool.Template = "{0}-{1}";

        block.Run();

        Assert.Equal(RunResult.Success, block.RunStatus.Result);
        Assert.Equal("7-ok", tool.GetValueForFakeProperty("Result"));
    }

    [Fact]
    public void StringTemplateWithoutParametersFails()
    {
        var block = new ToolBlock();
        // With no Parameters, the {0} placeholder has no pin to fill, and the block fails.
        var tool = new StringTemplateTool { Template = "{0}" };
        block.AddTool(tool);

        block.Run();

        Assert.Equal(RunResult.Failure, block.RunStatus.Result);
    }
}
