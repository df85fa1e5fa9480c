/*
 * Function contract: Execute evaluates named arguments within an ExpressionContext.
 */
using System.Collections.Generic;

namespace Evrinex.MathEval.Functions
{
    public interface IFunction
    {
        List<FunctionDef> GetInfo();

        object Execute(Dictionary<string, object> args, ExpressionContext dc);
    }
}
