/*
 * Checks the expression evaluator through its Expression type: the text is parsed on construction,
 * Eval<T> converts the result to the requested type, and GetError reports problems found at parse
 * time or during a later Eval.
 */
using Evrinex.MathEval;

namespace BraviLio.Tests;

public class MathEvalTests
{
    [Fact]
    public void PrecedenceAssociativityAndParentheses()
    {
        // 4^2 = 16, times 3 gives 48, plus 2 gives 50, so ^ binds tighter than *, and * tighter
        // than +.
        Assert.Equal(50, new Expression("2+3*4^2").Eval<double>());
        // Power groups from the right: 2^(3^2) = 2^9 = 512, where left-to-right grouping would
        // give 8^2 = 64.
        Assert.Equal(512, new Expression("2^3^2").Eval<double>());
        Assert.Equal(3, new Expression("10-4-3").Eval<double>());
        // (2+3) * -(2^2) = 5 * -4 = -20, so the unary minus applies after the power.
        Assert.Equal(-20, new Expression("(2+3)*-2^2").Eval<double>());
    }

    [Fact]
    public void StringArgumentsAndFunctionsReturningOtherTypesConvert()
    {
        Assert.Equal(5, new Expression("len('hello')").Eval<int>());
        Assert.Equal("ab12", new Expression("concat(left(\"abc\", 2), 1, 2)").Eval<string>());
        Assert.Equal(12, new Expression("fact(3)*2").Eval<long>());
        Assert.True(new Expression("len('abc') == 3 && !(find('c', 'abc') < 3)").Eval<bool>());
    }

    [Fact]
    public void TextAndNumberFunctionsTakeWholeWordsFractionsAndEmptyText()
    {
        Assert.Equal(2, new Expression("int(2.7)").Eval<int>());
        Assert.Equal(97, new Expression("code('abc')").Eval<int>());
        Assert.Equal("ababa1", new Expression("lpad('1', 6, 'ab')").Eval<string>());
        Assert.False(new Expression("isnumber('')").Eval<bool>());
        Assert.False(new Expression("isnumber('-')").Eval<bool>());
        Assert.True(new Expression("isnumber('-1.5')").Eval<bool>());
        Assert.ThrowsAny<Exception>(() => new Expression("fact(21)").Eval<long>());
    }

    [Fact]
    public void UnknownNamesBadCallsAndBadSyntaxAreReported()
    {
        foreach (var text in new[] { "nosuch(1)", "len(1, 2)", "(1+2", "1 $ 2" })
        {
            Assert.NotEmpty(new Expression(text).GetError());
        }

        // These parse cleanly, so GetError starts empty; the unknown name and the bool operand
        // fail only in Eval, which then leaves an error behind.
        foreach (var text in new[] { "a+1", "1+true" })
        {
            var exp = new Expression(text);
            Assert.Empty(exp.GetError());
            Assert.ThrowsAny<Exception>(() => exp.Eval<double>());
            Assert.NotEmpty(exp.GetError());
        }
    }
}
