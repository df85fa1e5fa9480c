/*
 * Registers a min function that accepts either any number of decimal arguments or a single list
 * argument. Execute sends a lone list to MinList and everything else to Min. Both walk their
 * values once, keeping the smallest as a decimal in an object slot that starts as null.
 */
using System.Collections;
using System.Collections.Generic;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Functions
{
    //=====================================================================================
    // functionName: MIN(number1[, number2, ...])
    // Min (number1, number2, ...), Returns the minimum of passed number.
    //=====================================================================================
    public class minFunction : IFunction
    {
        public List<FunctionDef> GetInfo()
        {
            var funcDefs = new List<FunctionDef>();
            // Variadic form: every argument is treated as a number.
            funcDefs.Add(new FunctionDef("min", new[] { typeof(decimal) }, typeof(decimal), -1));
            // Single-argument form for a list argument.
            funcDefs.Add(new FunctionDef("min", new[] { typeof(object) }, typeof(decimal), 1));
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
            // The list path is taken only when exactly one argument arrives and Afe_Common.IsList
            // accepts it. A single plain number goes to Min and comes back as itself.
            if (args.Count == 1 && Afe_Common.IsList(args["1"]))
                return MinList((IEnumerable)args["1"], dc);

            return Min(args, dc);
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Min
        /// </summary>
        /// <param name="args"></param>
        /// <param name="dc"></param>
        /// <returns></returns>
        //--------------------------------------------------------------------------------
        private object Min(Dictionary<string, object> args, ExpressionContext dc)
        {
            // Null marks that no value has been taken yet. It is returned unchanged when there are
            // no arguments.
            object minValue = null;

            foreach (var arg in args.Values)
            {
                // The first argument is always taken. After that, strict < keeps the earlier value
                // on ties. Every argument must convert to decimal or the conversion throws.
                if (minValue == null 
                    || (Afe_Common.ToDecimal(arg, dc.WorkingCulture) < (decimal)minValue))
                {
                    // Stores the converted decimal, so 4, 2, 9 gives 4, then 2, and 2 stays.
                    minValue = Afe_Common.ToDecimal(arg, dc.WorkingCulture);
                }
            }

            return minValue;
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// MinList
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="dc"></param>
        /// <returns></returns>
        //--------------------------------------------------------------------------------
        private object MinList(IEnumerable arg, ExpressionContext dc)
        {
            // Stays null, and is returned as null, when the list is empty or has no numeric item.
            object minValue = null;

            foreach (var item in arg)
            {
                // Items that Afe_Common.IsNumber rejects are skipped instead of converted, so
                // non-numeric entries in a list do not raise errors here.
                if (Afe_Common.IsNumber(item))
                {
                    if (minValue == null
                        || (Afe_Common.ToDecimal(item, dc.WorkingCulture) < (decimal)minValue))
                    {
                        minValue = Afe_Common.ToDecimal(item, dc.WorkingCulture);
                    }
                }
            }

            // Returns a boxed decimal, or null when no numeric item was found.
            return minValue;
        }
    }
}
