/*
 * Evaluates a user-written math expression whose variables are the tool's fake properties, and
 * stores the value in the Result output. ValidateMathExpression parses the text and returns any
 * parser errors. It then checks that each variable exists as a fake property whose type is bool,
 * int, long, float or double. InternalRun rejects an empty expression, runs validation and joins
 * its errors into message lines. It then parses the text again, binds each variable to its current
 * value and evaluates with the Eval overload that matches Result's registered type.
 */
using System;
using System.Collections.Generic;
using BraviLio.Core;
using Evrinex.MathEval;
using System.Text;

namespace BraviLio.Tool
{
    [Serializable]
    public class MathExpressionTool:FakePropertyTool
    {
        /// <summary>
        /// This is the name of the output fake property created in the constructor. It is looked up
        /// again at run time to pick the evaluation type.
        /// </summary>
        private static readonly string ResultKey = "Result";

        public string MathExpression { get; set; } = "";


        /// <summary>
        /// Parser errors return straight away, without any variable checks. Variable errors are
        /// collected across all variables, and the continue statements keep each variable to at
        /// most one message. For example, for "a + b" where a is absent and b is a string, the
        /// result is (false, ["a not exist", "b type is not bool/int/long/float/double"]).
        /// </summary>
        public (bool, List<string>) ValidateMathExpression()
        {
            var exp = new Expression(MathExpression);
            var mathExpError =  exp.GetError();
            if (mathExpError.Count > 0)
            {
                return (false, mathExpError);
            }

            var variables = exp.getVariables();
            List<string> errorList = new List<string>();
            foreach (var variable in variables)
            {
                // 先判断是否存在
                if (!ContainProperty(variable))
                {
                    errorList.Add(variable + " not exist");
                    continue;
                }
                Type type = GetTypeForFakeProperty(variable);
                if (type is null)
                {
                    errorList.Add(variable + " type is null");
                    continue;
                }
                if (!IsTypeValid(type))
                {
                    errorList.Add(variable + " type is not bool/int/long/float/double");
                    continue;
                }
            }

            if (errorList.Count > 0)
            {
                return (false, errorList);
            }
            return (true, new List<string>());
        }

        /// <summary>
        /// Types are compared exactly, so nullable forms or other numeric types such as short are
        /// rejected.
        /// </summary>
        private static  bool IsTypeValid(Type type)
        {
            return type == typeof(int) || type == typeof(long) || type == typeof(float) || type == typeof(double) || type == typeof(bool);
        }

        public MathExpressionTool() : base(null)
        {
            // Result is registered as int, and InternalRun reads this type back, so with this
            // registration evaluation goes through Eval<int>.
            AddOutput(ResultKey, typeof(int));
        }

        protected override ToolRunStatus InternalRun()
        {
            // A null or empty expression gives Fail rather than Error, and validation is never
            // reached.
            if (MathExpression == null || MathExpression.Length == 0)
            {
                return new ToolRunStatus { Message = "Math Expression empty", Result = RunResult.Fail };

            }

            (bool valid, List<string> message)= ValidateMathExpression();
            if (!valid)
            {
                StringBuilder stringBuilder = new StringBuilder();
                foreach (string it in message)
                {
                    stringBuilder.AppendLine(it);
                }
                return new ToolRunStatus { Message = stringBuilder.ToString(), Result = RunResult.Fail };
            }

            // The validated text is parsed again, because the expression from validation is not
            // kept.
            var exp = new Expression(MathExpression);
            foreach (var variable in exp.getVariables())
            {
                // A variable that passed validation but whose value is null throws VisionException
                // with code -1, instead of returning a status.
                exp.Bind(variable, GetValueForFakeProperty(variable)??throw new VisionException(-1,variable + " is null"));
            }


            Type resultType = GetTypeForFakeProperty(ResultKey)??throw new VisionException(-1,"Result type is null");
            if (resultType == typeof(bool))
            {
                var res = exp.Eval<bool>();
                SetValueForFakeProperty(ResultKey, res);
            }
            else if (resultType == typeof(int))
            {
                var res = exp.Eval<int>();
                SetValueForFakeProperty(ResultKey, res);
            }
            else if (resultType == typeof(long))
            {
                var res = exp.Eval<long>();
                SetValueForFakeProperty(ResultKey, res);
            }

            else if (resultType == typeof(float))
            {
                var res = exp.Eval<float>();
                SetValueForFakeProperty(ResultKey, res);
            }
            else if (resultType == typeof(double))
            {
                var res = exp.Eval<double>();
                SetValueForFakeProperty(ResultKey, res);
            }
            else
            {
                // An unsupported Result type leaves Result untouched and reports Fail.
                return new ToolRunStatus { Message = "Result Type is not int/long/float/double", Result = RunResult.Fail };
            }

            return new ToolRunStatus { Message = "", Result = RunResult.Success };
        }

    }
}
