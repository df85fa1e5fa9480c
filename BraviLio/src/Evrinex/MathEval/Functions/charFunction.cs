/*
 * Registers a one-argument char function that turns a numeric code into its character. The decimal
 * argument is converted in the working culture and then truncated to an int.
 */
using System;
using System.Collections.Generic;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Functions
{
    //=====================================================================================
    ///<summary>
    ///core Csharp Name = Char(System.Int32)
    ///</summary>
    //=====================================================================================
    public class charFunction : IFunction
    {
        public List<FunctionDef> GetInfo()
        {
            var funcDefs = new List<FunctionDef>();
            funcDefs.Add(new FunctionDef("char", new[] { typeof(decimal) }, typeof(string), 1));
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
            // decimal.ToInt32 drops the fraction, so 65.9 becomes 65 and yields 'A'. Negative
            // codes or codes above 65535 make Convert.ToChar throw OverflowException. The value
            // handed back is a boxed char.
            return Convert.ToChar(decimal.ToInt32(Afe_Common.ToDecimal(args["1"], dc.WorkingCulture)));
        }
    }
}
