/*
 * Shows two unsigned values, read from a byte list, with add and sub commands. The values are only
 * stored for binding; nothing here writes them back to a camera.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace BraviLio.Tool.UI.ViewModel
{
    using BraviLio.Camera;
    using BraviLio.Common.WPF.Core;
    using BraviLio.Core;
    using BraviLio.Tool.UI.Properties;

    public class CameraFeatureHdrViewModel : FeatureViewModel
    {
        public RoutedCommand AddCommand
        {
            get => GetProperty<RoutedCommand>();
            set
            {
                SetProperty(value);
            }
        }
        public RoutedCommand SubCommand
        {
            get => GetProperty<RoutedCommand>();
            set
            {
                SetProperty(value);
            }
        }
        public uint Para_0
        {
            get => GetProperty<uint>();
            set
            {
                SetProperty(value);
            }
        }
        public uint Para_1
        {
            get => GetProperty<uint>();
            set
            {
                SetProperty(value);
            }
        }

        public CameraFeatureHdrViewModel(List<byte> bytes)
        {
            var arr = bytes.ToArray();

            // Reads two 32-bit values at byte offsets 0 and 4 in the machine's byte order, so the
            // list needs at least eight bytes or BitConverter throws.
            this.Para_0 = BitConverter.ToUInt32(arr, 0);
            this.Para_1 = BitConverter.ToUInt32(arr, 4);

            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
        }
    }
}
