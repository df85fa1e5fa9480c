using System.Collections.Generic;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Functions
{
    //=====================================================================================
    // LEN(text) = return the length of the specified text.
    // var bindingExpression = new BindingExpression("LEN(\"The quick brown fox\")");
    // bindingExpression.Result = 19
    //=====================================================================================
    public class lenFunction : IFunction
    {
        public List<FunctionDef> GetInfo()
        {
            var funcDefs = new List<FunctionDef>();
            funcDefs.Add(new FunctionDef("len", new[] { typeof(string) }, typeof(decimal), 1));
            return funcDefs;
        }
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Execute the specified function with a list of argument.
        /// </summary>
        /// <param name="args"></param>
        /// <param name="dc"></param>
        /// <returns></returns>
        //--------------------------------------------------------------------------------
        public object Execute(Dictionary<string, object> args, ExpressionContext dc)
        {
            string stringValue = Afe_Common.ToString(args["1"], dc.WorkingCulture);

            return stringValue.Length;
        }
    }
}
