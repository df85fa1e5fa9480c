/*
 * Registers a max function that accepts either any number of decimal arguments or a single list
 * argument. Execute sends a lone list to MaxList and everything else to Max. Both walk their
 * values once, keeping the largest as a decimal in an object slot that starts as null.
 */
using System.Collections;
using System.Collections.Generic;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Functions
{
    //=====================================================================================
    // functionName: MAX(number1[, number2, ...])
    // - Return the greatest of a set of numbers
    // Criteria can also be expressed as a list - MAX(<List>) 
    //=====================================================================================
    public class maxFunction : IFunction
    {
        public List<FunctionDef> GetInfo()
        {
            var funcDefs = new List<FunctionDef>();
            // Variadic form: every argument is treated as a number.
            funcDefs.Add(new FunctionDef("max", new[] { typeof(decimal) }, typeof(decimal), -1));
            // Single-argument form for a list argument.
            funcDefs.Add(new FunctionDef("max", new[] { typeof(object) }, typeof(decimal), 1));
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
            // accepts it. A single plain number goes to Max and comes back as itself.
            if (args.Count == 1 && Afe_Common.IsList(args["1"]))
                return MaxList((IEnumerable)args["1"], dc);

            return Max(args, dc);
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Max
        /// </summary>
        /// <param name="args"></param>
        /// <param name="dc"></param>
        /// <returns></returns>
        //--------------------------------------------------------------------------------
        private object Max(Dictionary<string, object> args, ExpressionContext dc)
        {
            // Null marks that no value has been taken yet. It is returned unchanged when there are
            // no arguments.
            object maxValue = null;

            foreach (var arg in args.Values)
            {
                // The first argument is always taken. After that, strict > keeps the earlier value
                // on ties. Every argument must convert to decimal or the conversion throws.
                if (maxValue == null 
                    || (Afe_Common.ToDecimal(arg, dc.WorkingCulture) > (decimal)maxValue))
                {
                    // Stores the converted decimal, so 3, 7, 5 gives 3, then 7, and 7 stays.
                    maxValue = Afe_Common.ToDecimal(arg, dc.WorkingCulture);
                }
            }

            return maxValue;
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// MaxList
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="dc"></param>
        /// <returns></returns>
        //--------------------------------------------------------------------------------
        private object MaxList(IEnumerable arg, ExpressionContext dc)
        {
            // Stays null, and is returned as null, when the list is empty or has no numeric item.
            object maxValue = null;

            foreach (var item in arg)
            {
                // Items that Afe_Common.IsNumber rejects are skipped instead of converted, so
                // non-numeric entries in a list do not raise errors here.
                if (Afe_Common.IsNumber(item))
                {
                    if (maxValue == null
                        || (Afe_Common.ToDecimal(item, dc.WorkingCulture) > (decimal)maxValue))
                    {
                        maxValue = Afe_Common.ToDecimal(item, dc.WorkingCulture);
                    }
                }
            }

            // Returns a boxed decimal, or null when no numeric item was found.
            return maxValue;
        }
    }
}
