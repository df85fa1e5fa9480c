/*
 * Binds the editor of a math-expression tool to the tool and to its tree node. It keeps the
 * expression text in step with the tool. ResultTypeIndex picks the result's value type from a
 * fixed list of five types. That choice is applied both to the node's first output pin and to the
 * tool's fake "Result" property. Changing the type on a pin that offers link removal first asks
 * the user, and only the Yes answer goes through. Udpate pulls both the expression and the current
 * result type back from the tool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

using System.Data;
using BraviLio.Core;
using BraviLio.Common.WPF.Core.Theme;
using System.Windows.Controls;
using BraviLio.Common.WPF.Core.Handler;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// 可輸入數學式
    /// </summary>
    public class MathExpressionToolViewModel : ObservableObject
    {
        private MathExpressionTool _tool;
        /// <summary>
        /// The tree node whose first output pin carries the result type.
        /// </summary>
        private TreeItem _itemModel;

        /// <summary>
        /// 數學式
        /// </summary>
        public string MathExpression
        {
            get => GetProperty<string>();
            set
            {
                SetProperty(value);
                // Null is stored on the tool as an empty string, while the bound property keeps
                // the value that was actually assigned.
                if (string.IsNullOrEmpty(value))
                {
                    _tool.MathExpression = "";
                    return;
                }
                _tool.MathExpression = value;
            }
        }
        /// <summary>
        /// 結果的類別
        /// </summary>
        public int ResultTypeIndex
        {
            get => GetProperty<int>();
            set
            {
                // Only the first output pin is considered. If the node has none, the setter does
                // nothing and the stored index does not change.
                TreeItem? outPutPin = _itemModel.OutputPins.FirstOrDefault();
                if (outPutPin != null)
                {
                    // A dialog appears only when ShowRemoveLinkMenu is true, the index is valid
                    // and the type differs. If the user answers No or Cancel, nothing is stored
                    // and the type stays as it was.
                    if (outPutPin.ShowRemoveLinkMenu && value > -1 && outPutPin.PinType != ResultTypes[value])
                    {
                        MessageBoxResult result = MessageBox.Show(LanguageManage.GetString("MathExpressionTool_Delete_Message"), LanguageManage.GetString("StringTemplate_Delete_Title"), MessageBoxButton.YesNoCancel);
                        if (result.Equals(MessageBoxResult.Yes))
                        {
                            outPutPin.PinType = ResultTypes[value];
                            // On Yes, the pin's DeleteCommand runs with the pin before the tool's
                            // Result type changes.
                            outPutPin.DeleteCommand?.Execute(outPutPin);
                            ((FakePropertyTool)_tool).ChangePropertyType("Result", ResultTypes[value]);
                            SetProperty(value);
                        }
                    }
                    else if (value < 0)
                    {
                        // A negative index, such as -1 from a cleared selection, falls back to
                        // index 0, which is int.
                        outPutPin.PinType = ResultTypes[0];
                        ((FakePropertyTool)_tool).ChangePropertyType("Result", ResultTypes[0]);
                        SetProperty(0);
                    }
                    else
                    {
                        // An index must be below ResultTypes.Count, which is 5, or the list lookup
                        // throws. For example, 4 selects double.
                        SetProperty(value);
                        outPutPin.PinType = ResultTypes[value];
                        ((FakePropertyTool)_tool).ChangePropertyType("Result", ResultTypes[value]);
                    }

                    // The dirty-options message is sent whenever an output pin exists, even after
                    // the user declined the change.
                    MessageHandlerFactory? Message = Global.var.MessageHandler;
                    if (Message == null) return;
                    Message.SendMessage(eMessageID.FLUSH_TOOL_ADDTIONALOPTION_IS_DIRTY, _itemModel);
                }
            }
        }

        public List<Type> ResultTypes { get; init; }

        public MathExpressionToolViewModel(MathExpressionTool tool, TreeItem itemModel)
        {
            _tool = tool;
            _itemModel = itemModel;
            MathExpression = _tool.MathExpression;
            // Must be filled in before Udpate, because ResultTypeIndex indexes into this list. The
            // index order is int, bool, long, float, double.
            ResultTypes = new List<Type>() { typeof(int), typeof(bool), typeof(long), typeof(float), typeof(double) };
            Udpate();
        }

        public void Udpate()
        {
            MathExpression = _tool.MathExpression;
            var resultType = ((FakePropertyTool)_tool).GetTypeForFakeProperty("Result");
            // A type that is missing from the list, or no type at all, resets the selection to 0,
            // which is int, and also writes int to the tool and the pin.
            if (resultType is not null && ResultTypes.Contains(resultType))
            {
                ResultTypeIndex = ResultTypes.IndexOf(resultType);
            }
            else
            {
                ResultTypeIndex = 0;
            }
        }
    }
}
