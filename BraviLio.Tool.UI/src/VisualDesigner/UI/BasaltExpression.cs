/*
 * One named value of the tool block as the built HMI sees it. The HMI binds element properties to
 * Value; a new Value raises PropertyChanged, an equal one does not, which is why BasaltToolBlock
 * sets an input to null before writing it again.
 */
using System.ComponentModel;
using BraviLio.Common.WPF.Runtime.WPF.Attributes.Events;

namespace BraviLio.Tool.UI.VisualDesigner.UI
{
    public class BasaltExpression : IPropertyExpression, INotifyPropertyChanged
    {
        private object value;

        public BasaltExpression(object value) {
            this.value = value;
        }

        public object Value {
            get => value;
            set {
                if (Equals(this.value, value)) return;
                this.value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
