/*
 * Formats Template with values looked up by parameter name among the fake properties, then
 * publishes the text as the Result output.
 */
using System;
using System.Collections.Generic;
using BraviLio.Core;

namespace BraviLio.Tool
{
	/// <summary>
	/// 字符串模板工具.
	/// </summary>
	[Serializable]
	public class StringTemplateTool : FakePropertyTool
	{
		/// <summary>
		/// 模板.
		/// </summary>
		public string Template { get; set; } = "";

		/// <summary>
		///
		/// </summary>
		public readonly string ResultKey = "Result";

		/// <summary>
		///
		/// </summary>
		public string Result { get; set; } = "";

		/// <summary>
		/// 参数值.
		/// </summary>
		public List<string> Parameters { get; } = new List<string>();

		/// <summary>
		///
		/// </summary>
		public StringTemplateTool() : base()
		{
			// Registers the output under ResultKey with the starting empty string, so the key
			// exists before the first run.
			AddOutput(ResultKey, Result); // 添加输出
		}

		/// <summary>
		/// 重载运行.
		/// </summary>
		/// <returns>运行状态.</returns>
		protected override ToolRunStatus InternalRun()
		{
			if (Parameters.Count == 0)
				return new ToolRunStatus { Result = RunResult.Error, Message = "没有输入参数" };

			object[] args = new object[Parameters.Count];
			for (int i = 0; i < args.Length; i++)
				args[i] = GetValueForFakeProperty(Parameters[i]);

			// For example, Template "{0}-{1}" with parameter values 3 and 7 gives "3-7". A
			// placeholder index at or above Parameters.Count makes string.Format throw a
			// FormatException.
			Result = string.Format(Template, args);
			SetValueForFakeProperty(ResultKey, Result);
			return new ToolRunStatus { Result = RunResult.Succeeded, Message = "" };
		}
	}
}
