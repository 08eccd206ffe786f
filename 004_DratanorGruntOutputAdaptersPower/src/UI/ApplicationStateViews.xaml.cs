using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using Dratanor.Library.Commands;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.StateMachine;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    /// <summary>
    /// The views of the application state's views, for the window that shows one: "Send" sends its message to the
    /// state machine through the operation's pipe, "ActivateLicense" opens the licence page (the start screen's
    /// choice).
    /// </summary>
    public partial class ApplicationStateViews : ResourceDictionary
    {
        public ApplicationStateViews(Action<IApplicationMessage> messagePipe, IStatefulCommandHandlerContainer commands)
        {
            InitializeComponent();
            this["Send"] = new RelayCommand<IApplicationMessage>(messagePipe);
            this["ActivateLicense"] = new RelayCommand(() => commands.Bake(new StartActivateLicenseCommand(isInvokedFromStartScreen: true)).Execute());
        }

        private void Close_Click(object sender, RoutedEventArgs e) => System.Windows.Window.GetWindow((DependencyObject)sender).Close();

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            var steps = (Selector)((FrameworkElement)sender).Tag;
            if (steps.SelectedIndex + 1 < steps.Items.Count)
                steps.SelectedIndex++;
            else
                Close_Click(sender, e);
        }
    }
}
