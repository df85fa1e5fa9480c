/*
 * Wraps a TCP tool whose ClientFlag selects the client or server role, and exposes the role,
 * server name, address, port and listening state for binding. Every setter stores the value for
 * the UI and writes it through to the tool, except null strings and a null port.
 */
using BraviLio.Tool.Common;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class TcpToolViewModel:ObservableObject
    {
        private TcpTool _TcpTool;

        public TcpToolViewModel(TcpTool tcpTool)
        {
            // The tool reference is set before the properties because each setter writes into it,
            // so this copy echoes the tool's own values back.
            _TcpTool = tcpTool;
            IsClient = tcpTool.IsClient;
            ServerName = tcpTool.ServerName;
            IP = tcpTool.IP;
            Port = tcpTool.Port;
            IsListening = tcpTool.IsListening;
        }

        public bool IsListening
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                _TcpTool.IsListening = value;
            }
        }

        public ClientFlag IsClient
        {
            get => GetProperty<ClientFlag>();
            set
            {
                SetProperty(value);
                _TcpTool.IsClient = value;
            }
        }

        public string ServerName
        {
            get => GetProperty<string>();
            set
            {
                SetProperty(value);
                if (value != null)
                {
                    _TcpTool.ServerName = value;
                }
            }
        }

        public string IP
        {
            get => GetProperty<string>();
            set
            {
                SetProperty(value);
                if (value != null)
                {
                    _TcpTool.IP = value;
                }
            }
        }

        /// <summary>
        /// A null port is kept for display only; a number is written to the tool.
        /// </summary>
        public int? Port
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                if (value.HasValue)
                {
                    _TcpTool.Port = System.Convert.ToInt32(value);
                }
            }
        }
    }
}
