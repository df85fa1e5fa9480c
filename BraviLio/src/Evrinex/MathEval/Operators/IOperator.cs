/*
 * Binary operator contract: precedence, symbol and associativity; Calculate evaluates two
 * operands; Validate maps their types to a Type.
 */
using System;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Operators
{
    public interface IOperator
    {
        int GetPrec();

        string GetOp();
        
        Afe_Common.Assoc GetAss();

        object Calculate(object left, object right, ExpressionContext dc);
        
        Type Validate(Type typeLeft, Type typeRight);
    }
}
