/*
 * Contract for a tool driven by a C# script: its source and references, a debug switch, code
 * generation, a build that reports diagnostics, and a reset.
 */
using BraviLio.Core;

namespace BraviLio.Tool
{
    /// <summary>
    /// 支持 C# 脚本的工具
    /// </summary>
    public interface IScrpitTool
    {
        string Code { get; set; }

        bool DebugMode { get; set; }

        HashSet<string> ReferenceAssemblies { get; }

        bool SupportRemoveCode { get; }

        void RemoveCode();

        string GenerateScriptCode();

        RunResult BulidScript(out List<ScriptDiagnostic>? issues);

        void ResetScriptInternalData();
    }
}
