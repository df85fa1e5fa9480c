/*
 * Mirrors a TCP client tool's address and port for WPF binding and writes a non-null IP and every
 * port change back into the tool. IsKeepAlive and the two routed commands stay in the view model.
 */
using System;
using System.Windows.Input;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class TcpClientToolViewModel : ObservableObjectAction
    {
        public TcpClientToolViewModel(TcpClientTool tool)
        {
            // Tool is assigned first because the IP and Port setters below write into it.
            this.Tool = tool;

            this.IP = this.Tool.IP;
            this.Port = this.Tool.Port;

            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
        }

        private TcpClientTool Tool;

        public string IP
        {
            get => GetProperty<string>();
            set
            {
                SetProperty(value);
                if (value != null)
                {
                    this.Tool.IP = value;
                }
            }
        }

        public int Port
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                this.Tool.Port = Convert.ToInt32(value);
            }
        }
        public bool IsKeepAlive
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
            }
        }
    }
}
