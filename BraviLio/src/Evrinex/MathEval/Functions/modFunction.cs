/*
 * Registers a two-argument mod function that returns a floor-based remainder. Execute converts
 * both arguments to decimal in the working culture and passes them to Mod. Mod then checks that
 * both boxed values are decimals before computing.
 */
using System;
using System.Collections.Generic;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Functions
{
    //=====================================================================================
    // REMAINDER operator (MOD)
    //=====================================================================================
    public class modFunction : IFunction
    {
        public List<FunctionDef> GetInfo()
        {
            var funcDefs = new List<FunctionDef>();
            funcDefs.Add(new FunctionDef("mod", new[] { typeof(decimal), typeof(decimal) }, typeof(decimal), 2));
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
            // Both operands arrive as boxed decimals, so Mod's type checks always pass on this
            // path.
            return Mod(Afe_Common.ToDecimal(args["1"], dc.WorkingCulture),
                Afe_Common.ToDecimal(args["2"], dc.WorkingCulture), dc);
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Calculate the modulo differrence between left and right.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="dc"></param>
        /// <returns></returns>
        //--------------------------------------------------------------------------------
        public decimal Mod(object left, object right, ExpressionContext dc)
        {
            // Only a boxed decimal on the left, and below on the right, reaches the arithmetic.
            // Any other type, int included, falls through to the exception.
            if (left is decimal)
            {
                decimal leftInteger = (decimal)left;
                if (right is decimal)
                {
                    decimal rightInteger = (decimal)right;
                    // Uses Math.Floor, not truncation, so the quotient rounds toward negative
                    // infinity. A right operand of 0 throws DivideByZeroException here.
                    decimal baseNumber = Math.Floor(leftInteger / rightInteger);
                    // The remainder takes the divisor's sign: 7 mod 3 gives 1, -7 mod 3 gives -7 -
                    // 3 * (-3) = 2, and 7 mod -3 gives 7 - 9 = -2. Fractions also work, so 5.5 mod
                    // 2 gives 1.5.
                    return leftInteger - (rightInteger * baseNumber);
                }
            }
            // Reached when either operand is not a boxed decimal.
            throw new Exception("Remainder operator can be only apply for integer/long");
        }
    }
}
