/*
 * Registers a two-argument bitxor function and computes the bitwise exclusive OR of two whole
 * numbers. GetInfo gives the signature the evaluator matches, and Execute reads arguments "1" and
 * "2" using the context's WorkingCulture.
 */
using System.Collections.Generic;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Functions
{
    //=====================================================================================
    // functionName: bitxor(number1, number2)
    //=====================================================================================
    public class bitxorFunction : IFunction
    {
        public List<FunctionDef> GetInfo()
        {
            var funcDefs = new List<FunctionDef>();
            funcDefs.Add(new FunctionDef("bitxor", new[] { typeof(decimal), typeof(decimal) }, typeof(int), 2));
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
            // Each argument becomes text and is parsed back as an int in the working culture, so
            // text with a fractional part or out of int range makes int.Parse throw; for example 6
            // ^ 3 is 110 xor 011 = 101, giving 5.
            return int.Parse(Afe_Common.ToString(args["1"], dc.WorkingCulture), dc.WorkingCulture)
                ^ int.Parse(Afe_Common.ToString(args["2"], dc.WorkingCulture), dc.WorkingCulture);
        }
    }
}
