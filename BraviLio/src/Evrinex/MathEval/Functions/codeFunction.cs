/*
 * Registers a one-argument code function, the inverse of char, that returns the numeric code of
 * the first character of its text argument as a decimal.
 */
using System;
using System.Collections.Generic;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Functions
{
    //=====================================================================================
    ///<summary>
    ///core Csharp Name = Code(System.String)
    ///</summary>
    //=====================================================================================
    public class codeFunction : IFunction
    {
        public List<FunctionDef> GetInfo()
        {
            var funcDefs = new List<FunctionDef>();
            funcDefs.Add(new FunctionDef("code", new[] { typeof(string) }, typeof(decimal), 1));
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
            // Only index 0 is read, so "ABC" gives 65 and the rest is ignored. An empty string
            // makes the indexer throw IndexOutOfRangeException. The char widens to its UTF-16 code
            // unit before the decimal cast.
            return (decimal)Afe_Common.ToString(args["1"], dc.WorkingCulture)[0];
        }
    }
}
