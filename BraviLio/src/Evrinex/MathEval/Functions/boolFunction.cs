/*
 * Registers a one-argument bool function, in a string and a decimal overload, that maps 1 or 0 to
 * a bool. Execute passes argument "1" straight to ToBool, which compares decimals by value and any
 * other value by its ToString text.
 */
using System;
using System.Collections.Generic;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Functions
{
    //=====================================================================================
    // functionName: BOOL([number])
    //=====================================================================================
    public class boolFunction : IFunction
    {
        public List<FunctionDef> GetInfo()
        {
            var funcDefs = new List<FunctionDef>();
            // Both overloads share the name "bool" and arity 1, so a text argument and a numeric
            // argument reach the same Execute.
            funcDefs.Add(new FunctionDef("bool", new[] { typeof(string) }, typeof(bool), 1));
            funcDefs.Add(new FunctionDef("bool", new[] { typeof(decimal) }, typeof(bool), 1));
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
            return ToBool(args["1"]);
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Convert the specified value to bool value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        //--------------------------------------------------------------------------------
        private bool ToBool(object value)
        {
            // Decimals are checked by value, not by text, so 1.0m also counts as 1.
            if (value is decimal)
            {
                // Any other decimal, including 0, 2 or 0.5, yields false rather than an error.
                return (decimal)value == 1;
            }
            else if (value.ToString().Equals("1") || value.ToString().Equals("0"))
            {
                // Only the exact texts "1" and "0" get here, so "true" or " 1" fall through to the
                // exception.
                return value.ToString().Equals("1");
            }
            else
            {
                // Rejects every non-decimal value whose text is neither "1" nor "0".
                throw new Exception(string.Format("{0} {1}", "Check argument for method", "BOOL(), expect 1 or 0"));
            }
        }
    }
}
