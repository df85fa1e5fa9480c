using System.Globalization;

namespace Evrinex.MathEval
{
    //=====================================================================================
    // Settings an expression hands to its functions and operators.
    //=====================================================================================
    public class ExpressionContext
    {
        public CultureInfo WorkingCulture { get; set; } = CultureInfo.InvariantCulture;
    }
}
