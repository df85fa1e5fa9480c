/*
 * Registers a one-argument fact function that computes a factorial. Execute truncates the decimal
 * argument to an int and hands it to the recursive Fact, which returns a long.
 */
using System.Collections.Generic;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Functions
{
    //=====================================================================================
    // functionName: FACT(number)
    // Calculates factorial
    //=====================================================================================
    public class factFunction : IFunction
    {
        public List<FunctionDef> GetInfo()
        {
            var funcDefs = new List<FunctionDef>();
            funcDefs.Add(new FunctionDef("fact", new[] { typeof(decimal) }, typeof(decimal), 1));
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
            // decimal.ToInt32 truncates toward zero, so 5.9 becomes 5 and gives 120. Values
            // outside int range throw OverflowException before Fact runs.
            return Fact(decimal.ToInt32(Afe_Common.ToDecimal(args["1"], dc.WorkingCulture)));
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Calculates factorial
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        //--------------------------------------------------------------------------------
        public long Fact(int n)
        {
            // Negative inputs yield 0 instead of raising an error.
            if (n < 0) return 0;
            // Ends the recursion: 0 and 1 both give 1.
            if (n < 2) return 1;
            // The int times long product is computed as a long under checked. 20! =
            // 2432902008176640000 still fits, but 21! exceeds long.MaxValue and throws
            // OverflowException.
            return checked(n * Fact(n-1));
        }
    }
}
