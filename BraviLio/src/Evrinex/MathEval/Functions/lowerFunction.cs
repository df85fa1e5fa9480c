/*
 * Registers a one-argument lower function that returns its text argument in lower case, using the
 * casing rules of the working culture.
 */
using System.Collections.Generic;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Functions
{
    //=====================================================================================
    // LOWER(text) - Returns thed lower string
    // var bindingExpression = new BindingExpression("LOWER(\"ABC\")");
    // bindingExpression.Result = "abc"
    //=====================================================================================
    public class lowerFunction : IFunction
    {
        public List<FunctionDef> GetInfo()
        {
            var funcDefs = new List<FunctionDef>();
            funcDefs.Add(new FunctionDef("lower", new[] { typeof(string) }, typeof(string), 1));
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
            // A null or empty conversion result short-circuits to an empty string, so ToLower
            // never runs on null.
            if (!string.IsNullOrEmpty(Afe_Common.ToString(args["1"], dc.WorkingCulture)))
            {
                // The argument is converted again here. ToLower with a CultureInfo follows that
                // culture, so under Turkish rules "I" lowers to a dotless i rather than "i".
                return Afe_Common.ToString(args["1"], dc.WorkingCulture).ToLower(dc.WorkingCulture);
            }
            
            // Empty and null text both yield string.Empty.
            return string.Empty;
        }
    }
}
