/*
 * Debug view that shows the title of the focused window and a path of control type names down to
 * the focused element. It subscribes to the focus detector in its constructor and updates two
 * string dependency properties on each event. Dispose ends that subscription.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Reactive.Disposables;
using System.Windows.Media;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    public partial class FocusInspectorControl : UserControl, IDisposable
    {
        /// <summary>
        /// The defaults are shown until the first focus event arrives.
        /// </summary>
        public static readonly DependencyProperty FocusedElementProperty = DependencyProperty.Register(
            nameof(FocusedElement), typeof(string), typeof(FocusInspectorControl), new PropertyMetadata("NoElement"));

        public static readonly DependencyProperty FocusedWindowProperty = DependencyProperty.Register(
            nameof(FocusedWindow), typeof(string), typeof(FocusInspectorControl), new PropertyMetadata("Unknown"));

        /// <summary>
        /// Holds the focus subscription so that Dispose can end it.
        /// </summary>
        private readonly SerialDisposable _subscription = new SerialDisposable();

        public FocusInspectorControl(IFocusDetectorService focusDetectorService)
        {
            InitializeComponent();

            _subscription.Disposable =
                focusDetectorService
                    .FocusChangedEvents
                    .Subscribe(OnFocusChangedEvent);
        }

        public string FocusedElement
        {
            get => (string)GetValue(FocusedElementProperty);
            set => SetValue(FocusedElementProperty, value);
        }
        public string FocusedWindow
        {
            get => (string)GetValue(FocusedWindowProperty);
            set => SetValue(FocusedWindowProperty, value);
        }

        /// <summary>
        /// Builds the path by recursing up to the root through VisualTreeHelper.GetParent, where
        /// null gives "//". Layout container types contribute an empty segment, and the trailing
        /// trim folds that away. Example: a TextBox inside a Grid inside a Window gives "// &gt;
        /// Window", then "// &gt; Window &gt; " for the Grid, and finally "// &gt; Window &gt;
        /// TextBox". Matching uses the exact type name, so subclasses of these containers still
        /// show up.
        /// </summary>
        private static string NameForControl(DependencyObject element)
        {
            if (element == null)
                return "//";

            string parentName = element.GetType().Name;

            switch (parentName)
            {
                case "Grid":
                case "Border":
                case "ItemsPresenter":
                case "ItemsControl":
                case "AdornerDecorator":
                case "ContentPresenter":
                case "ContentControl":
                case "Canvas":
                case "ScrollContentPresenter":
                case "StackPanel":
                    parentName = "";
                    break;
            }

            // Trim off any trailing '>' and space characters
            return NameForControl(VisualTreeHelper.GetParent(element)).TrimEnd('>', ' ') + " > " + parentName;
        }

        private void OnFocusChangedEvent(FocusChangeEvent args)
        {
            // Reading WindowTitle here triggers the lazy title lookup.
            FocusedWindow = args.FocusedWindow.WindowTitle;
            FocusedElement = NameForControl(args.FocusedElement);
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }
    }
}
