/*
 * Runs user-written C# as a tool step. GenerateScriptCode produces starter source from the current
 * pins, and the user edits it into Code. BulidScript compiles Code through CSharpScriptBuilder
 * with this tool as host, and InternalRun then calls the compiled script's __Execute. The
 * generated __Execute reads each input pin through GetValueForFakeProperty, calls the user's
 * Execute with out arguments for the outputs, and writes them back through
 * SetValueForFakeProperty. The compiled script is cached in _userScript, and setting Code raises
 * _codeUpdated so the next build recompiles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class CSharpScriptTool : FakePropertyTool, IScrpitTool
    {
        /// <summary>
        /// Not serialized, so it is null after deserialization and the first build after loading
        /// recompiles Code.
        /// </summary>
        [NonSerialized]
        private IUserScript _userScript;
        /// <summary>
        /// A string.Format template, so literal braces are doubled. {0} declares the output locals,
        /// {1} is the Execute call, {2} writes the outputs back to the host, and {3} holds the
        /// Execute and Reset methods. The generated constructor stores the host tool and then calls
        /// Init.
        /// </summary>
        private const string codeTemplate = @"using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using BraviLio.Core;
using BraviLio.Tool;

namespace EvrinexUserScript
{{
    public class UserScript : IUserScript
    {{
        public void Init()
        {{
            // 请在下方添加初始化代码
        }}

{3}

// 下边的代码为自动生成，请不要修改，修改后可能导致脚本无法正常运行
#region autogenerate
        private FakePropertyTool _hostTool;

        public UserScript(FakePropertyTool tool)
        {{
            _hostTool = tool;
            Init();
        }}

        bool IUserScript.__Execute()
        {{
{0}
            {1}
{2}
            return true;
        }}
#endregion

    }}
}}";

        /// <summary>
        /// Passed to CSharpScriptBuilder.BuildCSharpScript on each compile.
        /// </summary>
        public bool DebugMode { get; set; }

        /// <summary>
        /// Example: an int input pin "a" and a double output pin "b" give the signature Execute(int
        /// a, out double b) and the call Execute((int)_hostTool.GetValueForFakeProperty("a"), out
        /// b). They also give the declaration "double b;" and the write-back of b. Pins whose type
        /// resolves to null are skipped. Each pin.Path is used as a C# identifier, so the result
        /// compiles only when every path is a valid identifier.
        /// </summary>
        public string GenerateScriptCode()
        {
            var methodParamDeclare = new StringBuilder();
            var methodParamCall = new StringBuilder();
            StringBuilder designManifest = null, returnManifest = null;
            for (int i = 0; i < InputPins.Count; ++i)
            {
                ToolPin pin = InputPins[i];
                var type = GetTypeForFakeProperty(pin.Path);
                if (type is not null)
                {
                    // The separator is needed only when something already precedes this parameter
                    // in the list.
                    if (methodParamDeclare.Length > 0)
                    {
                        methodParamDeclare.Append(", ");
                        methodParamCall.Append(", ");
                    }
                    methodParamDeclare.Append(GetCSharpTypeName(type));
                    methodParamDeclare.Append(' ');
                    methodParamDeclare.Append(pin.Path);

                    methodParamCall.Append($"({GetCSharpTypeName(type)})_hostTool.GetValueForFakeProperty(\"{pin.Path}\")");
                }
            }

            designManifest = new();
            returnManifest = new();
            for (int i = 0; i < OutputPins.Count; ++i)
            {
                ToolPin pin = OutputPins[i];
                var type = GetTypeForFakeProperty(pin.Path);
                if (type is not null)
                {
                    // This checks the same builder the input loop filled, so the first output gets
                    // a comma when inputs came before it.
                    if (methodParamDeclare.Length > 0)
                    {
                        methodParamDeclare.Append(", ");
                        methodParamCall.Append(", ");
                    }
                    methodParamDeclare.Append("out ");
                    methodParamDeclare.Append(GetCSharpTypeName(type));
                    methodParamDeclare.Append(' ');
                    methodParamDeclare.Append(pin.Path);
                    // Out arguments must be existing variables, so each output gets a local in
                    // __Execute before the call.
                    designManifest.Append($"            {GetCSharpTypeName(type)} {pin.Path};");
                    designManifest.Append('\n');

                    methodParamCall.Append($"out {pin.Path}");
                    returnManifest.Append($"            _hostTool.SetValueForFakeProperty(\"{pin.Path}\", {pin.Path});");
                    returnManifest.Append('\n');
                }
            }
            // The user-editable method stubs. This is an interpolated verbatim string, so literal
            // braces are doubled, and the commented debugger lines stay inert until the user
            // uncomments them.
            var methodImpl = $@"
        public void Execute({methodParamDeclare})
        {{
            // 如果使用 Visual Studio 的 Debug attach 功能，
            // 请把下边的代码的注释去掉，代码执行会停在这个位置，然后可以进行正常的调试步骤

            // #if DEBUG
            // if (System.Diagnostics.Debugger.IsAttached)
            // {{
            //     System.Diagnostics.Debugger.Break();
            // }}
            // #endif

            // 请在下方添加代码
        }}
        
        public void Reset()
        {{
            // 请在下方添加重置状态的代码
        }}
";

            var executeMethodCall = $"Execute({methodParamCall});";
            // The argument order must match placeholders {0}..{3} in codeTemplate.
            return string.Format(codeTemplate, designManifest, executeMethodCall, returnManifest, methodImpl);
        }

        /// <summary>
        /// This does nothing until a script has been built.
        /// </summary>
        public void ResetScriptInternalData()
        {
            if (_userScript is not null)
            {
                _userScript.Reset();
            }
        }

        /// <summary>
        /// Any assignment marks the code as changed, even the same text, and the next BulidScript
        /// recompiles.
        /// </summary>
        public string Code { get => _code; set { _code = value; _codeUpdated = true; } }
        private string _code = "";

        public bool SupportRemoveCode => false;

        /// <summary>
        /// An empty Code makes InternalRun fail before any compile is tried.
        /// </summary>
        public void RemoveCode()
        {
            Code = "";
        }

        public HashSet<string> ReferenceAssemblies { get; } = new();

        private bool _codeUpdated = false;

        public CSharpScriptTool(string name = null) : base(name)
        {
        }
        /// <summary>
        /// When a compiled script exists and Code is unchanged, this returns OK without compiling
        /// and issues stays null. When a compile fails, _codeUpdated stays true and _userScript
        /// becomes null, so every later call tries again.
        /// </summary>
        public RunResult BulidScript(out List<ScriptDiagnostic> issues)
        {
            issues = null;
            if (_userScript is null || _codeUpdated)
            {
                // Replaces any previous script even when the result is null, so a failed build
                // drops the last working script.
                _userScript = CSharpScriptBuilder.BuildCSharpScript(Code, this, ReferenceAssemblies, out issues, DebugMode);
                if (_userScript is null)
                {
                    return RunResult.Failed;
                }
                _codeUpdated = false;
            }
            return RunResult.OK;
        }

        /// <summary>
        /// __Execute's return value is ignored, and a successful call always reports OK with an
        /// empty message.
        /// </summary>
        protected override ToolRunStatus InternalRun()
        {
            if (string.IsNullOrEmpty(Code))
            {
                return new ToolRunStatus { Result = RunResult.Failed, Message = "脚本代码不存在" };
            }
            if (BulidScript(out var errors) == RunResult.OK && _userScript is not null)
            {
                _userScript.__Execute();
                return new ToolRunStatus { Result = RunResult.OK, Message = "" };
            }

            string errorDesc;
            // errors can be null when the build returned no script and no diagnostics, or when the
            // build succeeded but no script exists. Both cases get the generic init-failure
            // message.
            if (errors is not null)
            {
                var sb = new StringBuilder();
                foreach (var error in errors)
                {
                    sb.AppendLine(error.ToString());
                }
                errorDesc = sb.ToString();
            }
            else
            {
                errorDesc = "脚本初始化失败";
            }

            var result = RunResult.Failed;
            return new ToolRunStatus { Result = result, Message = errorDesc };

        }
    }
}
