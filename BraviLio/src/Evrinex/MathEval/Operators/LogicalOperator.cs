/*
 * Evaluates and type-checks && and ||, with && ranked 2 above || at 1, so by these ranks a || b &&
 * c groups as a || (b && c). Both operands arrive already evaluated, so the right one is never
 * skipped here.
 */
using System;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Operators
{
    //=====================================================================================
    // Logical && and || on bool values.
    //=====================================================================================
    public class LogicalOperator : IOperator
    {
        private readonly string _op;

        public LogicalOperator(string op)
        {
            _op = op;
        }

        public int GetPrec()
        {
            return _op == "&&" ? 2 : 1;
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
            // Any op other than && is treated as ||. The unboxing casts throw on a non-bool, which
            // is what Validate rules out.
            return _op == "&&" ? (bool)left && (bool)right : (bool)left || (bool)right;
        }

        public Type Validate(Type typeLeft, Type typeRight)
        {
            return typeLeft == typeof(bool) && typeRight == typeof(bool) ? typeof(bool) : null;
        }
    }
}
