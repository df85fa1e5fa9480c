using System.Collections.Generic;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Functions
{
    //=====================================================================================
    // LEFT(text, num_chars) What is the leftmost two characters of "censored"?
    // var bindingExpression = new BindingExpression("LEFT(\"censored\", 2)");
    // bindingExpression.Result = "ce"
    //=====================================================================================
    public class leftFunction : IFunction
    {
        public List<FunctionDef> GetInfo()
        {
            var funcDefs = new List<FunctionDef>();
            funcDefs.Add(new FunctionDef("left", new[] { typeof(string), typeof(decimal) }, typeof(string), 2));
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
            return Left(Afe_Common.ToString(args["1"], dc.WorkingCulture),
                decimal.ToInt32(Afe_Common.ToDecimal(args["2"], dc.WorkingCulture)));
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Left
        /// </summary>
        /// <param name="stringValue"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        //--------------------------------------------------------------------------------
        private string Left(string stringValue, int count)
        {
            if (!string.IsNullOrEmpty(stringValue))
            {
                return stringValue.Substring(0, (count > stringValue.Length ? stringValue.Length : count));
            }

            return string.Empty;
        }
    }
}
