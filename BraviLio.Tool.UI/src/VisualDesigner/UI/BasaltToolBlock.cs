/*
 * Opens a project file into a tool block and flattens its tool tree into named expressions: one
 * for each tool, each input and output pin and each DataUpdatedFlag, plus one for the root's
 * RunCompleted. It also builds a tag tree for binding. Each async run refreshes the inputs and
 * flags, runs the block, then refreshes the flags with RunCompleted true, then the inputs again,
 * then the outputs. Continuous running is held by one cancellation token source; Run and RunAsync
 * stop it first, and the public ContinueRunAsync toggles it.
 */
using System.Collections.Generic;
using BraviLio.Core;
using BraviLio.Tool;
using BraviLio.Tool.UI.VisualDesigner.UI.ObjectModel;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Windows;
using System.Threading.Tasks;

namespace BraviLio.Tool.UI.VisualDesigner.UI
{
    public class BasaltToolBlock
    {
        private readonly ToolBlock _toolBlock;
        /// <summary>
        /// Keys are dot-joined paths such as "Main.Blob.Input.Image". The constructor creates every
        /// entry once, and the update methods only change their Value.
        /// </summary>
        private readonly Dictionary<string, BasaltExpression> _propertyDict = new Dictionary<string, BasaltExpression>();
        private readonly Dictionary<string, PropertyHolder> _inputPropertyHolders = new Dictionary<string, PropertyHolder>();
        private readonly Dictionary<string, PropertyHolder> _outputPropertyHolders = new Dictionary<string, PropertyHolder>();
        /// <summary>
        /// Holds only the DataUpdatedFlag keys and the RunCompleted key, so UpdateToolBlockData can
        /// tell them apart by their last dot segment.
        /// </summary>
        private readonly Dictionary<string, ITool> _toolBlockPropertyDict = new Dictionary<string, ITool>();
        public List<BindingTagViewModel> Tags = new List<BindingTagViewModel>();
        private CancellationTokenSource continueRunTokenSource;
        public IReadOnlyDictionary<string, BasaltExpression> PropertyDict => _propertyDict;
        public string Name => _toolBlock?.Name;
        public ToolBlock ToolBlock => _toolBlock;
        public CancellationTokenSource CancellationTokenSource => continueRunTokenSource;

        public BasaltToolBlock(string projectFilePath) {
            _toolBlock = Project.OpenProject(projectFilePath);
            // If opening fails, the constructor stops here and leaves every dictionary and the tag
            // list empty.
            if (_toolBlock == null) {
                MessageBox.Show("ToolBlock is Null !");
                return;
            }

            BuildBridge(_toolBlock, "");
            // The root's RunCompleted entry starts true, and each async run sets it to false
            // before running.
            _propertyDict.Add(_toolBlock.Name + ".RunCompleted", new BasaltExpression(true));
            _toolBlockPropertyDict.Add(_toolBlock.Name + ".RunCompleted", _toolBlock);
        }

        /// <summary>
        /// Example: a root "Main" holding a tool "Blob" with input pin "Image" yields "Main" and
        /// "Main.DataUpdatedFlag". The recursion then uses the prefix "Main." to add "Main.Blob"
        /// and "Main.Blob.Input.Image". Dictionary.Add throws on a repeated key, so two sibling
        /// tools or pins with the same name stop construction.
        /// </summary>
        private void BuildBridge(ITool tool, string namePreix) {
            _propertyDict.Add(namePreix + tool.Name, new BasaltExpression(tool));
            _propertyDict.Add(namePreix + tool.Name + ".DataUpdatedFlag", new BasaltExpression(false));
            _toolBlockPropertyDict.Add(namePreix + tool.Name + ".DataUpdatedFlag", tool);

            var toolBinding = new BindingTagViewModel(namePreix + tool.Name, tool);
            Tags.Add(toolBinding);

            foreach (var item in tool.InputPins) {
                var holder = new PropertyHolder(tool, item.Path);
                object value = holder.Value;
                var finalName = namePreix + tool.Name + ".Input." + item.Name;
                var exp = new BasaltExpression(value);

                _inputPropertyHolders.Add(finalName, holder);
                _propertyDict.Add(finalName, exp);

                toolBinding.Childrens.Add(new BindingTagViewModel(item.Name, finalName, holder.PropertyType));
            }

            foreach (var item in tool.OutputPins) {
                var holder = new PropertyHolder(tool, item.Path);
                object value = holder.Value;
                var finalName = namePreix + tool.Name + ".Output." + item.Name;
                _outputPropertyHolders.Add(finalName, holder);
                var exp = new BasaltExpression(value);

                _propertyDict.Add(finalName, exp);

                toolBinding.Childrens.Add(new BindingTagViewModel(item.Name, finalName, true, holder.PropertyType));
            }

            // 递归
            if (tool is ToolBlock childTb) {
                foreach (var item in childTb.Tools) {
                    BuildBridge(item, namePreix + childTb.Name + ".");
                }
            }
        }

        private void UpdateInputData() {
            foreach ((var name, PropertyHolder holder) in _inputPropertyHolders) {
                // reset to force update, because the value is the same as the old one but its outside value is changed. 
                _propertyDict[name].Value = null;
                // updata data
                _propertyDict[name].Value = holder.Value;
            }
        }

        private void UpdateOutputData() {
            foreach ((var name, var holder) in _outputPropertyHolders) {
                _propertyDict[name].Value = holder.Value;
            }
        }

        private void UpdateToolBlockData(bool runCompleted = false) {
            foreach ((var name, ITool tool) in _toolBlockPropertyDict) {
                // Example: "Main.RunCompleted" ends in "RunCompleted" and takes the runCompleted
                // argument, while "Main.Blob.DataUpdatedFlag" takes Blob's current
                // DataUpdatedFlag.
                string[] nameArray = name.Split('.');
                var endPath = nameArray.LastOrDefault();
                if (string.Equals(endPath, "RunCompleted")) {
                    _propertyDict[name].Value = runCompleted;
                    continue;
                }
                _propertyDict[name].Value = tool.DataUpdatedFlag;
            }
        }

        public void Run() {
            // A single run first cancels any continuous run and drops its token source.
            if (continueRunTokenSource != null) {
                StopContinueRun();
            }

            UpdateInputData();
            // Unlike RunAsync, this synchronous run leaves the flag entries and the RunCompleted
            // entry untouched.
            _toolBlock.Run();
            UpdateInputData();
            UpdateOutputData();
        }

        public async Task RunAsync(CancellationToken cancellationToken = default) {
            if (_toolBlock == null) {
                Log.LogShow("Run failed:ToolBlock is null", LogLevel.Error);
                return;
            }
            if (continueRunTokenSource != null) {
                StopContinueRun();
            }

            UpdateInputData();
            UpdateToolBlockData();
            await _toolBlock.RunAsync(cancellationToken);
            // After the await, the flags are read again and RunCompleted turns true; it was set
            // false just before the run.
            UpdateToolBlockData(true);
            UpdateInputData();
            UpdateOutputData();
        }

        /// <summary>
        /// Each pass repeats the RunAsync sequence. Cancellation is checked only between passes and
        /// through the token handed to the tool block's RunAsync.
        /// </summary>
        private async Task ContinueRunAsync(CancellationToken cancellationToken) {
            while (!cancellationToken.IsCancellationRequested) {
                Trace.WriteLine("---------------ContinueRunStart----------------");
                if (_toolBlock == null) {
                    break;
                }
                UpdateInputData();
                UpdateToolBlockData();
                await _toolBlock.RunAsync(cancellationToken);
                UpdateToolBlockData(true);
                UpdateInputData();
                UpdateOutputData();
            }
        }

        /// <summary>
        /// Works as a toggle. The first call creates the token source and awaits the loop until it
        /// is cancelled. A call made while the source is held cancels the loop and returns at once,
        /// because the field stays set for the whole loop.
        /// </summary>
        public async Task ContinueRunAsync() {
            if (continueRunTokenSource == null) {
                continueRunTokenSource = new CancellationTokenSource();
                await ContinueRunAsync(continueRunTokenSource.Token);
            }
            else {
                StopContinueRun();
            }
        }

        /// <summary>
        /// With no token source the calls are skipped. The field ends null either way, so the next
        /// ContinueRunAsync call starts a new loop.
        /// </summary>
        public void StopContinueRun() {
            Trace.WriteLine("---------------StopContinueRun----------------");
            continueRunTokenSource?.Cancel();
            continueRunTokenSource?.Dispose();
            continueRunTokenSource = null;
        }

        /// <summary>
        /// Logs and returns false when no tool block is loaded or the project has no file path;
        /// otherwise it saves the project, shows a localized success message and returns true.
        /// </summary>
        public bool SaveProject() {
            if (_toolBlock == null) {
                Log.LogShow("Save Project failed:ToolBlock is null", LogLevel.Error);
                return false;
            }
            if (string.IsNullOrEmpty(Project.ProjectFilePath)) {
                Log.LogShow("Save Project failed:ProjectFilePath is null", LogLevel.Error);
                return false;
            }

            Project.SaveProject(_toolBlock);
            MessageBox.Show(BraviLio.Common.WPF.Core.Theme.LanguageManage.GetString("Designer_Save_Success"));
            return true;
        }
    }
}
