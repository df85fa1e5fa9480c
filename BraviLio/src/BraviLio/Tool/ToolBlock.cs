/*
 * A tool that holds an ordered list of child tools, the connections between them and optional user
 * C# script code. On a run the script is compiled if needed and executed through the generated
 * __Execute. That method reads the input properties, calls the user's Execute and writes the
 * outputs back. If Execute returns true, each child receives data through the connections that
 * point at it and then runs in list order. Connections that point at the block itself then carry
 * results to its outputs. The status returned is the first child that is not Successful, otherwise
 * the script's own status.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using BraviLio.Core;
using BraviLio.Utils;

namespace BraviLio.Tool
{
    [Serializable]
    public class ToolBlock : FakePropertyTool, IScrpitTool
    {
        /// <summary>
        /// The compiled script is not serialized. After deserialization it is null, which forces a
        /// rebuild on the next run.
        /// </summary>
        [field: NonSerialized]
        private IUserScript? _userScript;
        /// <summary>
        /// This is set by the Code setter and cleared only after a successful build, so a failed
        /// build is retried on the next run.
        /// </summary>
        private bool _codeUpdated;

        [Browsable(false)] public IReadOnlyList<ITool> Tools => _tools;

        [Browsable(false)] public IReadOnlyList<ToolConnection> ToolConnections => _connections;

        /// <summary>
        /// These are handed to the script builder on every build.
        /// </summary>
        public HashSet<string> ReferenceAssemblies { get; } = new HashSet<string>();

        public bool DebugMode { set; get; }

        private readonly ToolConnectionCollection _connections = new ToolConnectionCollection();
        private readonly List<ITool> _tools = new List<ITool>();
        /// <summary>
        /// string.Format slots: {0} declares the output locals, {1} calls Execute, {2} copies the
        /// outputs back into the properties, and {3} is the user-editable body. Literal braces are
        /// doubled for Format.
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
        private ToolBlock _hostToolBlock;

        public UserScript(ToolBlock tool)
        {{
            _hostToolBlock = tool;
            Init();
        }}

        bool IUserScript.__Execute()
        {{
{0}
            {1}
{2}
            return __result;
        }}
#endregion

    }}
}}";
        /// <summary>
        /// Empty code means RunScript skips the script entirely.
        /// </summary>
        private string _code = "";

        public string Code
        {
            set
            {
                _code = value;
                _codeUpdated = true;
            }
            get
            {
                return _code;
            }
        }

        public bool SupportRemoveCode => true;

        public void RemoveCode()
        {
            Code = "";
        }

        /// <summary>
        /// Builds the Execute parameter list (sb) and the matching call arguments (sbIn), inputs
        /// first and then outputs, in pin order. For input a:int and output b:double this gives
        /// Execute(System.Int32 a, out System.Double b), called as
        /// Execute((System.Int32)...GetValueForFakeProperty("a"), out b), followed by
        /// SetValueForFakeProperty("b", b).
        /// </summary>
        public string GenerateScriptCode()
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder sbIn = new StringBuilder();
            for (int i = 0; i < InputPins.Count; ++i)
            {
                var pin = InputPins[i];
                var type = GetTypeForFakeProperty(pin.Path);
                // Pins that have no matching property are left out of both lists.
                if (type != null)
                {
                    // sb and sbIn grow together, so checking sb alone decides the separator for
                    // both.
                    if (sb.Length > 0)
                    {
                        sb.Append(", ");
                        sbIn.Append(", ");
                    }
                    sb.Append(GetCSharpTypeName(type));
                    sb.Append(' ');
                    sb.Append(pin.Path);
                    sbIn.Append($"({GetCSharpTypeName(type)})_hostToolBlock.GetValueForFakeProperty(\"{pin.Path}\")");
                }
            }
            StringBuilder sbOut = new StringBuilder();
            StringBuilder sbSetOut = new StringBuilder();
            for (int i = 0; i < OutputPins.Count; ++i)
            {
                var pin = OutputPins[i];
                var type = GetTypeForFakeProperty(pin.Path);
                if (type != null)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(", ");
                        sbIn.Append(", ");
                    }

                    sb.Append("out ");

                    sb.Append(GetCSharpTypeName(type));
                    sb.Append(' ');
                    sb.Append(pin.Path);
                    // Output locals are declared before the call so they can be passed as out
                    // arguments.
                    sbOut.Append($"            {GetCSharpTypeName(type)} {pin.Path};");
                    sbOut.Append('\n');
                    sbIn.Append($"out {pin.Path}");
                    sbSetOut.Append($"            _hostToolBlock.SetValueForFakeProperty(\"{pin.Path}\", {pin.Path});");
                    sbSetOut.Append('\n');
                }
            }
            string strBodyFirst = $@"
        /// <summary>
        /// ToolBlock 运行之前调用
        /// 支持自定义 ToolBlock 的运行逻辑
        /// </summary>
        /// <returns>True 如果希望 ToolBlock 中的 Tool 正常运行,
        ///          False 如果希望自定义 ToolBlock 中的 Tool 的运行逻辑</returns>
        public bool Execute({sb})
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

            // foreach (ITool tool in _hostToolBlock.Tools)
            // {{
            //     _hostToolBlock.RunTool(tool);
            // }}
            // return false;

            return true;
        }}

        public void Reset()
        {{
            // 请在下方添加重置状态的代码
        }}
";
            string strDo = "bool __result = Execute(" + sbIn + ");";
            string strSetFakeOut = sbSetOut.ToString();
            // The argument order here must match the {0} to {3} slots in codeTemplate.
            return string.Format(codeTemplate, sbOut, strDo, strSetFakeOut, strBodyFirst);
        }

        public void ResetScriptInternalData()
        {
            // This does nothing until a script has been built.
            _userScript?.Reset();
        }

        /// <summary>
        /// A rebuild happens only when no script exists or the code has changed. issues stays null
        /// when no build takes place.
        /// </summary>
        public RunResult BulidScript(out List<ScriptDiagnostic>? issues)
        {
            issues = null;

            if (_userScript == null || _codeUpdated)
            {
                _userScript = CSharpScriptBuilder.BuildCSharpScript(Code, this, ReferenceAssemblies, out issues, DebugMode);

                if (_userScript == null) return RunResult.Failure;

                _codeUpdated = false;
            }

            return RunResult.Successful;
        }

        public ToolBlock(string? name = null) : base(name)
        {
        }

        /// <summary>
        /// This is meant for user script code that runs children itself. Data is pulled through the
        /// connections into the tool first, and the tool runs even if it is disabled.
        /// </summary>
        public ToolRunStatus RunTool(ITool tool)
        {
            _connections.TransferDataToDestination(tool);

            tool.Run();

            return tool.RunStatus;
        }
        /// <summary>
        /// Returns the script status together with whether the children should run. Empty code
        /// gives Successful, the message "Ok" and true. A build failure gives Failure with one
        /// diagnostic per line, but still returns true.
        /// </summary>
        private (ToolRunStatus, bool) RunScript()
        {
            RunResult result = RunResult.Successful;
            string strInfo = "Ok";
            if (!string.IsNullOrEmpty(_code))
            {
                result = BulidScript(out var issues);

                if (result == RunResult.Warning)
                {
                    strInfo = "编译功能不存在";
                }
                else if (result == RunResult.Failure)
                {
                    if (issues != null)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (var d in issues)
                        {
                            sb.AppendLine(d.ToString());
                        }
                        strInfo = sb.ToString();
                    }
                    else
                    {
                        strInfo = "脚本初始化失败";
                    }
                }
                else if (_userScript != null)
                {
                    // When Execute returns false, the script has handled the children itself. Only
                    // the block outputs are transferred, and the caller skips the child loop.
                    var changeToolBlockRun = _userScript.__Execute();
                    if (!changeToolBlockRun)
                    {
                        TransferDataToGroupOutput();
                        return (new ToolRunStatus()
                        {
                            Message = strInfo,
                            Result = result,
                        }, changeToolBlockRun);
                    }
                }
            }
            return (new ToolRunStatus()
            {
                Message = strInfo,
                Result = result,
            }, true);
        }

        /// <summary>
        /// This is the milliseconds spent in the last RunScript, build time included.
        /// </summary>
        long _scriptRunTime = 0;
        protected override ToolRunStatus InternalRun()
        {
            var s = Stopwatch.StartNew();
            (ToolRunStatus runStatus, bool changeToolBlockRun) = RunScript();
            s.Stop();
            _scriptRunTime = s.ElapsedMilliseconds;
            if (changeToolBlockRun)
            {
                foreach (var tool in _tools)
                {
                    // Data is transferred before the Enabled check, so disabled children still
                    // receive their inputs.
                    _connections.TransferDataToDestination(tool);
                    if (!tool.Enabled) continue;
                    tool.Run();
                }

                TransferDataToGroupOutput();
            }

            // Child statuses are read as they stand, including those of children not run this
            // time. Any child that is not Successful overrides the script status.
            return GetRunStatus() ?? runStatus;
        }

        /// <summary>
        /// The block's RunTime becomes the script time plus every child's RunTime. For example, a
        /// script taking 3 ms and children taking 5 and 7 ms give 15.
        /// </summary>
        internal void CalibrateRunTime()
        {
            long sumTime = _scriptRunTime;
            foreach (var tool in _tools)
                sumTime += tool.RunStatus.RunTime;
            RunStatus.RunTime = sumTime;
        }

        /// <summary>
        /// This matches InternalRun, except that children are awaited one by one. The script still
        /// runs synchronously, and only the children receive the token.
        /// </summary>
        protected override async Task<ToolRunStatus> InternalRunAsync(CancellationToken cancellationToken = default)
        {
            var s = Stopwatch.StartNew();
            (ToolRunStatus runStatus, bool changeToolBlockRun) = RunScript();
            s.Stop();
            _scriptRunTime = s.ElapsedMilliseconds;
            if (changeToolBlockRun)
            {
                foreach (var tool in _tools)
                {
                    _connections.TransferDataToDestination(tool);
                    if (!tool.Enabled) continue;
                    await tool.RunAsync(cancellationToken);
                }

                TransferDataToGroupOutput();
            }

            return GetRunStatus() ?? runStatus;
        }

        private ToolRunStatus? GetRunStatus()
        {
            // The first child in list order whose result is not Successful is picked.
            var firstErrorTool = _tools.FirstOrDefault(tool => tool.RunStatus.Result != RunResult.Successful);

            if (firstErrorTool == null) return null;

            return firstErrorTool.RunStatus;
        }

        private void TransferDataToGroupOutput()
        {
            // Connections whose destination is the block itself carry the results to its outputs.
            _connections.TransferDataToDestination(this);
        }
        public void AddTool(ITool tool)
        {
            // The predicate reports a clash with any sibling's name or with the block's own name.
            tool.Name = TextUtil.NextUniqueName(tool.Name, name => Tools.Any(a => a.Name == name) || string.Equals(Name, name));
            _tools.Add(tool);
        }

        public void RemoveTool(ITool tool)
        {
            // The tool is also disposed. Connections that refer to it are left in place.
            _tools.Remove(tool);
            if (tool is ToolBase toolBase) toolBase.Dispose();
        }

        public void MoveTool(int oldIndex, int newIndex)
        {
            // Children run in list order, and newIndex applies after the removal. Moving index 0
            // to 2 in [A,B,C] gives [B,C,A].
            ITool toolToMove = _tools[oldIndex];
            _tools.RemoveAt(oldIndex);
            _tools.Insert(newIndex, toolToMove);
        }

        public void AddConnection(ToolConnection connection)
        {
            _connections.Add(connection);
        }

        public void RemoveConnection(ToolConnection connection)
        {
            _connections.Remove(connection);
        }

        private bool disposed;
        protected override void Dispose(bool disposing)
        {
            // Repeated calls return early, so children are disposed at most once.
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // Children are disposed only on an explicit dispose, not from a finalizer path.
                foreach (ITool tool in _tools)
                {
                    if (tool is ToolBase toolBase) toolBase.Dispose();
                }
            }

            disposed = true;

            base.Dispose(disposing);
        }
    }
}
