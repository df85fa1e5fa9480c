/*
 * Evaluates and type-checks the binary arithmetic operators, one instance per operator string.
 * Validate accepts only two decimals and gives decimal as the result type. Calculate converts both
 * operands to decimal using the context's culture, then applies the operator, sending % to
 * modFunction.Mod and ^ through double Math.Pow.
 */
using System;
using Evrinex.MathEval.Common;
using Evrinex.MathEval.Functions;

namespace Evrinex.MathEval.Operators
{
    //=====================================================================================
    // Binary arithmetic on numbers: + - * / % (remainder, as MOD) and ^ (power).
    //=====================================================================================
    public class ArithmeticOperator : IOperator
    {
        private readonly string _op;

        public ArithmeticOperator(string op)
        {
            _op = op;
        }

        /// <summary>
        /// + and - rank 5, ^ ranks 8, and every other string (meaning * / and %) falls to 6.
        /// </summary>
        public int GetPrec()
        {
            switch (_op)
            {
                case "+":
                case "-":
                    return 5;
                case "^":
                    return 8;
                default:
                    return 6;
            }
        }

        public string GetOp()
        {
            return _op;
        }

        public Afe_Common.Assoc GetAss()
        {
            // Right for ^ fits the usual reading of 2^3^2 as 2^(3^2) = 512.
            return _op == "^" ? Afe_Common.Assoc.Right : Afe_Common.Assoc.Left;
        }

        public object Calculate(object left, object right, ExpressionContext dc)
        {
            decimal l = Afe_Common.ToDecimal(left, dc.WorkingCulture);
            decimal r = Afe_Common.ToDecimal(right, dc.WorkingCulture);
            switch (_op)
            {
                case "+": return l + r;
                case "-": return l - r;
                case "*": return l * r;
                case "/": return l / r;
                case "%": return new modFunction().Mod(l, r, dc);
                // Any string not matched above is treated as power. The double round trip keeps
                // only about 15 significant digits, and a NaN or out-of-range result makes
                // Convert.ToDecimal throw.
                default: return Convert.ToDecimal(Math.Pow(decimal.ToDouble(l), decimal.ToDouble(r)), dc.WorkingCulture);
            }
        }

        public Type Validate(Type typeLeft, Type typeRight)
        {
            return typeLeft == typeof(decimal) && typeRight == typeof(decimal) ? typeof(decimal) : null;
        }
    }
}
