/*
 * Registers a one-argument cot function that returns the cotangent of a decimal angle in radians,
 * computed as 1 divided by Math.Tan in double precision.
 */
using System;
using System.Collections.Generic;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Functions
{
    //=====================================================================================
    ///<summary>
    ///core Csharp Name = Tan(System.Double)
    ///</summary>
    //=====================================================================================
    public class cotFunction : IFunction
    {
        public List<FunctionDef> GetInfo()
        {
            var funcDefs = new List<FunctionDef>();
            funcDefs.Add(new FunctionDef("cot", new[] { typeof(decimal) }, typeof(decimal), 1));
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
            // The division is done in double, so an input of 0 gives tan 0 = 0 and 1 / 0 =
            // Infinity instead of a divide error. Convert.ToDecimal then throws OverflowException
            // for that infinity.
            return Convert.ToDecimal(1 / Math.Tan(decimal.ToDouble(Afe_Common.ToDecimal(args["1"], dc.WorkingCulture))), dc.WorkingCulture);
        }
    }
}
