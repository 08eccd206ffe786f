using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;
using Dratanor.UI.Interfaces;
using Dratanor.UI.Services;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// Exposes a settable accessibility name through its own automation peer, so screen readers get
    /// a name independent of the button's content.
    /// </summary>
    public class AutomationButton : ButtonBase, IAutomationHost
    {
        /// <summary>
        /// A <see cref="DependencyProperty"/> for the <see cref="AutomationName"/> property.
        /// </summary>
        /// <remarks>More information is available at <see cref="https://msdn.microsoft.com/en-us/library/system.windows.dependencyproperty.aspx"/>.</remarks>
        public static readonly DependencyProperty AutomationNameProperty = DependencyProperty.Register(nameof(AutomationName), typeof(string), typeof(AutomationButton), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the Automation Name value.
        /// </summary>
        public string AutomationName
        {
            get => (string)GetValue(AutomationNameProperty);
            set => SetValue(AutomationNameProperty, value);
        }

        /// <summary>
        /// Creates an automation peer for the button.
        /// </summary>
        /// <returns>The automation peer.</returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // The peer comes from AutomationHostPeer rather than the ButtonBase default, which is
            // what lets AutomationName reach UI Automation clients.
            return AutomationHostPeer.From(this);
        }
    }
}
