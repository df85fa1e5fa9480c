/*
 * Abstract content control base whose subclasses must implement Clear and ReNew.
 */
using System.Windows;
using System.Windows.Controls;
using BraviLio.Common.WPF;
using BraviLio.Tool.UI.View;

namespace BraviLio.Tool.UI
{
    public abstract class BaseResultInfoControl : ContentControl
    {
        public abstract void Clear();

        public abstract void ReNew();
    }
}
