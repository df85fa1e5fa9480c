using System.Collections.Generic;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Functions
{
    //=====================================================================================
    // LPAD(text, length, pad_string) - Returns text right-justified as indicated by length,
    // with pad_string added on the left. What is LPAD("101", 10, "|")?
    // var bindingExpression = new BindingExpression("LPAD(\"101\", 10, \"|\")");
    // bindingExpression.Result = "|||||||101"
    //=====================================================================================
    public class lpadFunction : IFunction
    {
        public List<FunctionDef> GetInfo()
        {
            var funcDefs = new List<FunctionDef>();
            funcDefs.Add(new FunctionDef("lpad", new[] { typeof(string), typeof(decimal), typeof(string) }, typeof(string), 3));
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
            return LeftPad(
                Afe_Common.ToString(args["1"], dc.WorkingCulture), 
                decimal.ToInt32(Afe_Common.ToDecimal(args["2"], dc.WorkingCulture)),
                Afe_Common.ToString(args["3"], dc.WorkingCulture));
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// LeftPad
        /// </summary>
        /// <param name="stringValue"></param>
        /// <param name="length"></param>
        /// <param name="padString"></param>
        /// <returns></returns>
        //--------------------------------------------------------------------------------
        private string LeftPad(string stringValue, int length, string padString)
        {
            if (!string.IsNullOrEmpty(stringValue) && (string.IsNullOrEmpty(padString)))
                return stringValue;

            if (!string.IsNullOrEmpty(padString))
            {
                var padding = string.Empty;
                while (padding.Length < length - stringValue.Length)
                    padding += padString;
                return padding.Substring(0, System.Math.Max(0, length - stringValue.Length)) + stringValue;
            }
            else
                return string.Empty;
        }
    }
}
