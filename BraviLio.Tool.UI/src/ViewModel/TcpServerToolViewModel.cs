/*
 * Presents a TCP server tool's name, address, port and listening state to the UI, and builds a
 * client list from the tool's client keys at construction. Changes to the name, the listening
 * state and the port are written back to the tool, while the IP is kept here only. The client list
 * is a snapshot that this class never refreshes.
 */
using System;
using System.Collections.ObjectModel;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class TcpServerToolViewModel : ObservableObject
    {
        public TcpServerToolViewModel(TcpServerTool tool)
        {
            this.Tool = tool;
            ServerName = this.Tool.ServerName;
            IP = this.Tool.IP;
            Port = this.Tool.Port;
            IsListening = this.Tool.IsListening;

            // The lock keeps the keys stable only against other code that locks the same
            // collection.
            lock (this.Tool.Clients)
            {
                foreach (var item in this.Tool.Clients.Keys)
                {
                    string[] ipAndPort = item.Split('-');
                    this.ClientList.Add(new ClientInfoModel(ipAndPort[0], Convert.ToInt32(ipAndPort[1])));
                }
            }
        }
        private TcpServerTool Tool;

        public ObservableCollection<ClientInfoModel> ClientList = new ObservableCollection<ClientInfoModel>();
        
        public bool IsListening
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                this.Tool.IsListening = value;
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
                    this.Tool.ServerName = value;
                }
            }
        }

        public string IP
        {
            get => GetProperty<string>();
            set
            {
                SetProperty(value);
            }
        }

        public int? Port
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                // A null port is displayed but leaves the tool's port unchanged.
                if (value.HasValue)
                {
                    this.Tool.Port = Convert.ToInt32(value);
                }
            }
        }
    }
    public class ClientInfoModel
    {
        public ClientInfoModel(string ip,int port, bool status = true)
        {
            IP = ip;
            Port = port;
            Status = status;
        }
        public string IP
        {
            get;
            set;
        }
        public int Port
        {
            get;
            set;
        }
        /// <summary>
        /// true Connected ;false DisConnect
        /// </summary>
        public bool Status
        {
            get;
            set;
        }
    }
}
