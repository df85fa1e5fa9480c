/*
 * Evaluates and type-checks the comparison operators. Equality ranks 3, below ordering at 4, and
 * compares two values of one type with object.Equals. Ordering needs two decimals, converts both
 * using the context's culture, and maps the sign of CompareTo to a bool.
 */
using System;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Operators
{
    //=====================================================================================
    // Comparisons: == and != on values of one type, < <= > >= on numbers.
    //=====================================================================================
    public class ComparisonOperator : IOperator
    {
        private readonly string _op;

        public ComparisonOperator(string op)
        {
            _op = op;
        }

        public int GetPrec()
        {
            return IsEquality() ? 3 : 4;
        }

        public string GetOp()
        {
            return _op;
        }

        public Afe_Common.Assoc GetAss()
        {
            return Afe_Common.Assoc.Left;
        }

        public object Calculate(object left, object right, ExpressionContext dc)
        {
            if (IsEquality())
            {
                // Equals gives the result for ==, and comparing it with false inverts it for !=.
                // For example, 3 != 3 gives true == false, which is false.
                return Equals(left, right) == (_op == "==");
            }

            int compare = Afe_Common.ToDecimal(left, dc.WorkingCulture).CompareTo(Afe_Common.ToDecimal(right, dc.WorkingCulture));
            switch (_op)
            {
                case "<": return compare < 0;
                case "<=": return compare <= 0;
                case ">": return compare > 0;
                // Any op string not matched above, including >=, lands here.
                default: return compare >= 0;
            }
        }

        public Type Validate(Type typeLeft, Type typeRight)
        {
            if (IsEquality())
            {
                // Both types must be the same and non-null, so decimal against bool is rejected.
                return typeLeft != null && typeLeft == typeRight ? typeof(bool) : null;
            }
            return typeLeft == typeof(decimal) && typeRight == typeof(decimal) ? typeof(bool) : null;
        }

        private bool IsEquality()
        {
            return _op == "==" || _op == "!=";
        }
    }
}
