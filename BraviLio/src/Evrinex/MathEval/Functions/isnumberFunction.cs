using System.Collections.Generic;
using System.Text.RegularExpressions;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Functions
{
    //=====================================================================================
    // ISNUMBER(value) - Return true if the specified value is number, else false
    //=====================================================================================
    public class isnumberFunction : IFunction
    {
        public List<FunctionDef> GetInfo()
        {
            var funcDefs = new List<FunctionDef>();
            funcDefs.Add(new FunctionDef("isnumber", new[] { typeof(object) }, typeof(bool), 1));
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
            Regex regex = new Regex(@"^-?(\d+(\.\d+)?|\.\d+)$");
            return regex.IsMatch(Afe_Common.ToString(args["1"], dc.WorkingCulture));
        }
    }
}
