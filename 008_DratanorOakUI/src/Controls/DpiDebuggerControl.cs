/*
 * A WPF user control that, when its refresh command runs, reads the DPI state of the
 * ContainerWindow it sits in and shows it as text. The command reads the WPF device transform, the
 * monitor DPI scale, the window's native and WPF bounds, and the native monitor found from those
 * bounds. It formats each into a string property, then raises PropertyChanged for each so bindings
 * redraw.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Dratanor.Events;
using Dratanor.Library.Commands;
using Dratanor.Library.Extensions;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.ManagedWin32;
using Dratanor.Oak.UI.Windows;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// Interaction logic for DpiDebuggerControl.xaml
    /// </summary>
    public partial class DpiDebuggerControl : UserControl, IViewableWithMetaData, INotifyPropertyChanged
    {
        private readonly IManagedWin32 _managedWin32;
        private EventSource<IViewableWithMetaData, EventArgs> _metaDataChanged;

        public DpiDebuggerControl(IManagedWin32 managedWin32)
        {
            // Assigned before InitializeComponent, so the command already exists while the XAML
            // loads.
            RefreshCommand = new RelayCommand(OnRefreshCommand);
            InitializeComponent();
            _managedWin32 = managedWin32;
        }

        public IUIMetaData MetaData => new ManualMetaData("Dpi debugger", AbstractIcons.BarChart);

        public ICommand RefreshCommand { get; }
        public IEvent<IViewableWithMetaData, EventArgs> MetaDataChanged => _metaDataChanged.Get();

        /// <summary>
        /// Starting with an empty handler lets OnRefreshCommand raise the event without a null
        /// check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
            = (_, __) => { };

        /// <summary>
        /// All five start as "NotFetched". Only OnRefreshCommand replaces them, and it raises the
        /// notifications itself.
        /// </summary>
        public string DeviceMatrix { get; private set; } = "NotFetched";
        public string DpiScale { get; private set; } = "NotFetched";
        public string MonitorInfo { get; private set; } = "NotFetched";
        public string NativeBounds { get; private set; } = "NotFetched";
        public string WpfBounds { get; private set; } = "NotFetched";


        private void OnRefreshCommand()
        {
            var w = this.GetParentOfType<ContainerWindow>();
            // Outside a floating editor's window nothing updates and every value stays "NotFetched".
            if (w == null) return;

            var source = PresentationSource.FromVisual(w);              // detailed Dpi info per monitor 
            var ratios = source.CompositionTarget;
            // M11 is the horizontal device-to-WPF scale. At 150% DPI it is 1/1.5, about 0.667,
            // while DpiScaleX below reads 1.5.
            Matrix deviceMatrix = ratios.TransformFromDevice;           // device matrix
            _ = ratios.TransformToDevice;                               // inverse device matrix
            var dpi = VisualTreeHelper.GetDpi(w);                       // dpi of the monitor containing our window

            var nativeBounds = Win32.GetWindowBounds(new WindowInteropHelper(w).Handle);
            // The monitor is found from the native pixel rectangle rather than the WPF bounds.
            var monitor = _managedWin32.MonitorFromRect(nativeBounds);          // native monitor

            // With no monitor found, the bounds fall back to default, so MonitorInfo reads "[] ::
            // 0 0 0 0".
            var monitorBounds = monitor?.GetBounds() ?? default;           // native bounds of monitor

            DeviceMatrix = $"M11: {deviceMatrix.M11}";
            DpiScale = dpi.DpiScaleX.ToString();
            // Native bounds are in device pixels and the WPF bounds are in device-independent
            // units. At scale 1.5, a native width of 1500 sits beside a WPF Width near 1000.
            NativeBounds = $"{nativeBounds.Left} {nativeBounds.Top} {nativeBounds.Width} {nativeBounds.Height}";
            WpfBounds = $"{w.Left} {w.Top} {w.Width} {w.Height}";
            MonitorInfo = $@"[{monitor?.Handle}] :: {monitorBounds.Left} {monitorBounds.Top} {monitorBounds.Width} {monitorBounds.Height}";
            PropertyChanged(this, new PropertyChangedEventArgs(nameof(DeviceMatrix)));
            PropertyChanged(this, new PropertyChangedEventArgs(nameof(DpiScale)));
            PropertyChanged(this, new PropertyChangedEventArgs(nameof(NativeBounds)));
            PropertyChanged(this, new PropertyChangedEventArgs(nameof(WpfBounds)));
            PropertyChanged(this, new PropertyChangedEventArgs(nameof(MonitorInfo)));
        }
    }
}
