using System.Collections.Generic;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Functions
{
    //=====================================================================================
    // Function MID(text, start, num_chars)
    // What is the eight through fifteenth characters of "Welectrons where electrons go"?
    // MID('Welectrons where electrons go', 8, 8)
    // var bindingExpression = new BindingExpression("MID('Welectrons where electrons go', 8, 8)");
    // bindingExpression.Result = "ons wher"
    //=====================================================================================
    public class midFunction : IFunction
    {
        public List<FunctionDef> GetInfo()
        {
            var funcDefs = new List<FunctionDef>();
            funcDefs.Add(new FunctionDef("mid", new[] { typeof(string), typeof(decimal), typeof(decimal) }, typeof(string), 3));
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
            return Mid(
                Afe_Common.ToString(args["1"], dc.WorkingCulture), 
                decimal.ToInt32(Afe_Common.ToDecimal(args["2"], dc.WorkingCulture)),
                decimal.ToInt32(Afe_Common.ToDecimal(args["3"], dc.WorkingCulture)));
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Mid
        /// </summary>
        /// <param name="stringValue"></param>
        /// <param name="index"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        //--------------------------------------------------------------------------------
        private string Mid(string stringValue, int index, int length)
        {
            if (!string.IsNullOrEmpty(stringValue) && (index > 0) && (index <= stringValue.Length))
            {
                int realLength = (index+length) > stringValue.Length ? stringValue.Length - index + 1 : length;
                return stringValue.Substring(index-1, realLength);
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
