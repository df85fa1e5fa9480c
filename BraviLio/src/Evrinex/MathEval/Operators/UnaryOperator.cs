/*
 * Evaluates and type-checks the prefix operators, reading the operand from the right argument and
 * ignoring the left one in both Calculate and Validate.
 */
using System;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Operators
{
    //=====================================================================================
    // Prefix operators: - (negation of a number) and ! (negation of a bool).
    // The operand comes as the right argument; the left one is null.
    //=====================================================================================
    public class UnaryOperator : IOperator
    {
        private readonly string _op;

        public UnaryOperator(string op)
        {
            _op = op;
        }

        public int GetPrec()
        {
            // Rank 7 sits above * / % at 6 and below ^ at 8.
            return 7;
        }

        public string GetOp()
        {
            return _op;
        }

        public Afe_Common.Assoc GetAss()
        {
            // Right grouping lets prefixes stack, as in - -x or !!b.
            return Afe_Common.Assoc.Right;
        }

        public object Calculate(object left, object right, ExpressionContext dc)
        {
            if (_op == "!")
            {
                return !(bool)right;
            }
            // Every op string other than ! is treated as numeric negation.
            return -Afe_Common.ToDecimal(right, dc.WorkingCulture);
        }

        public Type Validate(Type typeLeft, Type typeRight)
        {
            Type operand = _op == "!" ? typeof(bool) : typeof(decimal);
            return typeRight == operand ? operand : null;
        }
    }
}
