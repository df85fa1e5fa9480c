/*
 * Registers a concat function that accepts any number of arguments of any type. It joins their
 * text forms into one string, converting each value with the working culture.
 */
using System.Collections.Generic;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Functions
{
    //=====================================================================================
    //var bindingExpression = new BindingExpression("CONCAT(\"Los Angeles\", \"\",\", \"\", \"1111\")");
    //bindingExpression.Result = "Los Angeles, 1111"
    //=====================================================================================
    public class concatFunction : IFunction
    {
        public List<FunctionDef> GetInfo()
        {
            var funcDefs = new List<FunctionDef>();
            funcDefs.Add(new FunctionDef("concat", new[] { typeof(object) }, typeof(string), -1));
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
            var result = string.Empty;
            // Arguments are appended in the order args.Values enumerates them, so "a", 1, "b"
            // gives "a1b". With no arguments the loop never runs and the result is an empty
            // string.
            foreach (var arg in args.Values)
            {
                result += Afe_Common.ToString(arg, dc.WorkingCulture);
            }
            return result;
        }
    }
}
