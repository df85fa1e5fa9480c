/*
 * Registers a one-argument degrees function that scales a decimal angle by a fixed factor, staying
 * in decimal arithmetic throughout.
 */
using System.Collections.Generic;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Functions
{
    //=====================================================================================
    // functionName: DEGREES(number)
    //=====================================================================================
    public class degreesFunction : IFunction
    {
        public List<FunctionDef> GetInfo()
        {
            var funcDefs = new List<FunctionDef>();
            funcDefs.Add(new FunctionDef("degrees", new[] { typeof(decimal) }, typeof(decimal), 1));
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
            // The multiplication keeps decimal precision, so 1 gives 57.2957795130823 and 2 gives
            // 114.5915590261646. Very large inputs can overflow the decimal range and throw
            // OverflowException.
            return Afe_Common.ToDecimal(args["1"], dc.WorkingCulture) * 57.2957795130823m;
        }
    }
}
