/*
 * Compiles user-supplied C# source at runtime with Roslyn and returns an instance of the script
 * class it defines. BuildCSharpScript picks one of two build paths. The debug path writes the .cs,
 * .dll and .pdb files to a temp folder and loads the .dll from disk. The release path compiles and
 * loads entirely in memory. Both paths take their references from GetLoadedReferences, convert
 * every diagnostic through BuildeScriptDiagnostic, and return null when compilation fails. On
 * success they construct "EvrinexUserScript.UserScript", passing host as its single constructor
 * argument.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Emit;
using System.Reflection;
using System.Text;
using BraviLio.Tool;

namespace BraviLio.Core
{
    public class CSharpScriptBuilder
    {
        /// <summary>
        /// Takes the first 8 bytes of a new GUID and maps each byte to a keyList character by byte
        /// modulo 35, the keyList length. For example, byte 200 gives 200 % 35 = 25, which selects
        /// '1'. The id is used as the assembly name and, in debug builds, as the temp file base
        /// name.
        /// </summary>
        internal static string GenerateUniqueId()
        {
            var keyList = "abcdefghijkmnopqrstuvwxyz1234567890";
            var sb = new StringBuilder(8);
            var i = 0;
            foreach (var b in Guid.NewGuid().ToByteArray())
            {
                sb.Append(keyList[b % keyList.Length]);
                i++;
                // A GUID has 16 bytes, so the loop always stops here and the id is exactly 8
                // characters.
                if (i >= 8)
                {
                    break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds the reference list from three sources: every assembly loaded in the AppDomain
        /// that has a file, three framework DLLs given by name, and extra file names resolved under
        /// ScriptContext.AssembiesPath.
        /// </summary>
        private static List<PortableExecutableReference> GetLoadedReferences(HashSet<string> referenceAssembies)
        {
            var list = new List<PortableExecutableReference>();
            var assembies = AppDomain.CurrentDomain.GetAssemblies();
            var refPath = new HashSet<string>();
            foreach (var assembly in assembies)
            {
                // An assembly with no backing file reports an empty Location or may throw; either
                // way it is skipped.
                try
                {
                    if (!string.IsNullOrEmpty(assembly.Location))
                    {
                        refPath.Add(assembly.Location);
                    }
                }
                catch
                {
                    continue;
                }
            }

            // These are bare file names rather than full paths, so the loop below has to resolve
            // them; the HashSet drops any duplicates.
            refPath.Add("System.Linq.Expressions.dll");
            refPath.Add("System.Text.RegularExpressions.dll");
            refPath.Add("Microsoft.CSharp.dll");

            foreach (var path in refPath)
            {
                // A bare name first resolves against the current working directory. If no file
                // exists there, the name is retried in the folder that holds the core library of
                // typeof(object).
                var assemblyPath = Path.GetFullPath(path);
                if (!File.Exists(assemblyPath))
                {
                    var fileFullName = Path.GetDirectoryName(typeof(object).Assembly.Location);
                    if (fileFullName is null)
                    {
                        continue;
                    }
                    assemblyPath = Path.Combine(fileFullName, path);
                    if (!File.Exists(assemblyPath))
                    {
                        Log.LogShow($"File not exist: {assemblyPath}");
                        continue;
                    }
                }

                // A file that exists but cannot be read as metadata is dropped silently instead of
                // aborting the build.
                try
                {
                    var refer = MetadataReference.CreateFromFile(assemblyPath);
                    list.Add(refer);
                }
                catch
                {
                    continue;
                }
            }

            //add extra assembies
            foreach (var assembly in referenceAssembies)
            {
                // A missing extra assembly is only logged, so a script that depends on it later
                // fails with unresolved-type diagnostics rather than an exception here.
                var path = Path.Combine(ScriptContext.AssembiesPath, assembly);
                if (!File.Exists(path))
                {
                    Log.LogShow($"File not exist: {path}");
                    continue;
                }
                try
                {
                    var refer = MetadataReference.CreateFromFile(path);
                    list.Add(refer);
                }
                catch
                {
                    continue;
                }
            }
            return list;

        }

        /// <summary>
        /// Whichever path runs, issues holds all diagnostics, including warnings when the build
        /// succeeds.
        /// </summary>
        public static IUserScript? BuildCSharpScript(string source, FakePropertyTool host, HashSet<string> referenceAssembies, out List<ScriptDiagnostic> issues, bool isDebugBuild)
        {
            if (isDebugBuild)
            {
                return BuildScriptWithDebugOption(source, host ,referenceAssembies, out issues);
            }
            else
            {
                return BuildScriptWithReleaseOption(source, host, referenceAssembies, out issues);
            }
        }


        /// <summary>
        /// The location is stored as line-span text. A severity outside the four mapped values
        /// throws.
        /// </summary>
        static ScriptDiagnostic BuildeScriptDiagnostic(Diagnostic codeIssue)
        {
            var issue = new ScriptDiagnostic();
            issue.issueId = codeIssue.Id;
            issue.message = codeIssue.GetMessage();
            issue.location = codeIssue.Location.GetLineSpan().ToString();

            var severity = codeIssue.Severity;
            var issueSeverity = severity switch
            {
                DiagnosticSeverity.Hidden => ScriptDiagnosticSeverity.Hidden,
                DiagnosticSeverity.Info => ScriptDiagnosticSeverity.Info,
                DiagnosticSeverity.Warning => ScriptDiagnosticSeverity.Warning,
                DiagnosticSeverity.Error => ScriptDiagnosticSeverity.Error,
                _ => throw new ArgumentOutOfRangeException(nameof(codeIssue))
            };

            issue.severity = issueSeverity;
            return issue;
        }

        private static IUserScript? BuildScriptWithDebugOption(string source, FakePropertyTool host, HashSet<string> referenceAssembies, out List<ScriptDiagnostic> issues)
        {
            //temp file path
            var outPutPath = Path.Join(Path.GetTempPath(), Util.ProductName);
            // Every debug build writes into the same per-product temp folder; the unique id keeps
            // each build's files apart.
            if (!Directory.Exists(outPutPath))
            {
                Directory.CreateDirectory(outPutPath);
            }

            //the filename should be the same in assemblyName
            var assemblyName = CSharpScriptBuilder.GenerateUniqueId();
            var sourceFilepath = Path.Join(outPutPath, assemblyName + ".cs");
            File.WriteAllText(sourceFilepath, source, Encoding.UTF8);


            // Giving the syntax tree the path of the .cs file just written lets the PDB point a
            // debugger at that source file.
            var sourceText = SyntaxFactory.ParseSyntaxTree(source, null, sourceFilepath, Encoding.UTF8);
            var compilationOptions = new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary);
            compilationOptions = compilationOptions.WithOptimizationLevel(OptimizationLevel.Debug).WithPlatform(Platform.AnyCpu);
            var compilation = CSharpCompilation
                .Create(assemblyName)
                .WithOptions(compilationOptions)
                .WithReferences(CSharpScriptBuilder.GetLoadedReferences(referenceAssembies))
                .AddSyntaxTrees(sourceText);

            var dllpath = Path.Join(outPutPath, assemblyName + ".dll");
            var pdbpath = Path.Join(outPutPath, assemblyName + ".pdb");
            EmitResult compilationResult;
            // Both streams close before Assembly.LoadFrom below reopens the .dll.
            using (var dllStream = File.Create(dllpath))
            using (var pdbStream = File.Create(pdbpath))
                compilationResult = compilation.Emit(dllStream, pdbStream, options: new EmitOptions(debugInformationFormat: DebugInformationFormat.PortablePdb));

            issues = new List<ScriptDiagnostic>();
            foreach (var diagnostic in compilationResult.Diagnostics)
            {
                var issue = BuildeScriptDiagnostic(diagnostic);
                issues.Add(issue);
            }

            if (!compilationResult.Success)
            {
                return null;
            }

            var asm = Assembly.LoadFrom(dllpath);
            // CreateInstance returns null if the type is not found, and the cast throws if the
            // type does not implement IUserScript.
            var obj = asm.CreateInstance("EvrinexUserScript.UserScript", false, BindingFlags.Default, null, new object[] { host }, null, null);
            return (IUserScript?)obj;
        }

        /// <summary>
        /// Release builds emit no PDB and write no files.
        /// </summary>
        internal static IUserScript? BuildScriptWithReleaseOption(string source, FakePropertyTool host, HashSet<string> referenceAssembies, out List<ScriptDiagnostic> issues)
        {
            var sourceText = SyntaxFactory.ParseSyntaxTree(source);
            var compilationOptions = new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary);
            compilationOptions = compilationOptions.WithOptimizationLevel(OptimizationLevel.Release).WithPlatform(Platform.AnyCpu);
            var compilation = CSharpCompilation
                .Create(CSharpScriptBuilder.GenerateUniqueId())
                .WithOptions(compilationOptions)
                .WithReferences(CSharpScriptBuilder.GetLoadedReferences(referenceAssembies))
                .AddSyntaxTrees(sourceText);

            using Stream output = new MemoryStream();
            var compilationResult = compilation.Emit(output);

            issues = new List<ScriptDiagnostic>();
            foreach (var diagnostic in compilationResult.Diagnostics)
            {
                var issue = BuildeScriptDiagnostic(diagnostic);
                issues.Add(issue);
            }

            if (!compilationResult.Success)
            {
                return null;
            }
            // ToArray copies the whole buffer regardless of the stream position, so no rewind is
            // needed after Emit.
            var assembly = Assembly.Load(((MemoryStream)output).ToArray());
            var obj = assembly.CreateInstance("EvrinexUserScript.UserScript", false, BindingFlags.Default, null, new object[] { host }, null, null);
            return !(obj is null) ? (IUserScript)obj : null;
        }
    }
}
