/*
 * Registers a ceiling function with one or two decimal arguments that rounds the first one up.
 * Execute delegates to Ceiling, which picks its form from how many arguments arrived: one argument
 * rounds up to the next whole number, and two round up to a multiple of the second.
 */
using System;
using System.Collections.Generic;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Functions
{
    //=====================================================================================
    ///<summary>
    ///core Csharp Name = Ceiling(System.decimal)
    ///</summary>
    //=====================================================================================
    public class ceilingFunction : IFunction
    {
        public List<FunctionDef> GetInfo()
        {
            var funcDefs = new List<FunctionDef>();
            // The one-argument overload rounds up to a whole number.
            funcDefs.Add(new FunctionDef("ceiling", new[] { typeof(decimal) }, typeof(decimal), 1));
            // The two-argument overload takes the step as its second argument.
            funcDefs.Add(new FunctionDef("ceiling", new[] { typeof(decimal), typeof(decimal) }, typeof(decimal), 2));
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
            return Ceiling(args, dc);
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Ceiling
        /// </summary>
        /// <param name="args"></param>
        /// <param name="dc"></param>
        /// <returns></returns>
        //--------------------------------------------------------------------------------
        public decimal Ceiling(Dictionary<string, object> args, ExpressionContext dc)
        {
            // A single argument goes straight to Math.Ceiling, so 2.1 gives 3 and -2.1 gives -2.
            if (args.Count == 1)
            {
                return Math.Ceiling(Afe_Common.ToDecimal(args["1"], dc.WorkingCulture));
            }

            // Divides by the step, rounds the quotient up and multiplies back. For example 7 with
            // step 5 gives ceiling(1.4) = 2, and 2 * 5 = 10. A step of 0 makes the decimal
            // division throw DivideByZeroException.
            return Math.Ceiling(Afe_Common.ToDecimal(args["1"], dc.WorkingCulture)
                /Afe_Common.ToDecimal(args["2"], dc.WorkingCulture))
                * Afe_Common.ToDecimal(args["2"], dc.WorkingCulture);
        }
    }
}
