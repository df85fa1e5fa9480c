/*
 * A list of connections that can push data into one destination tool. Every connection whose
 * Destination is that tool transfers its data, in list order.
 */
using System;
using System.Collections.Generic;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class ToolConnectionCollection : List<ToolConnection>
    {
        internal void TransferDataToDestination(ITool tool)
        {
            foreach (ToolConnection toolConnetion in GetConnectionsToDestination(tool))
            {
                toolConnetion.TransferData();
            }
        }

        private List<ToolConnection> GetConnectionsToDestination(ITool tool)
        {
            // The comparison is by reference on the interface. FindAll copies the matches into a
            // new list before any transfer happens.
            return this.FindAll(connection => connection.Destination == tool);
        }
    }
}
