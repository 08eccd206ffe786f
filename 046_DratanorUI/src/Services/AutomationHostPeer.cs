using System.Windows;
using System.Windows.Automation.Peers;
using Dratanor.UI.Interfaces;

namespace Dratanor.UI.Services
{
    /// <summary>
    /// Automation peer of an <see cref="IAutomationHost"/>: a button whose name is the host's
    /// AutomationName, falling back to the usual name when that is not set.
    /// </summary>
    public sealed class AutomationHostPeer : FrameworkElementAutomationPeer
    {
        private readonly IAutomationHost _host;

        private AutomationHostPeer(FrameworkElement owner, IAutomationHost host) : base(owner)
        {
            _host = host;
        }

        public static AutomationPeer From<T>(T host) where T : FrameworkElement, IAutomationHost
            => new AutomationHostPeer(host, host);

        protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Button;

        protected override string GetClassNameCore() => Owner.GetType().Name;

        protected override string GetNameCore()
            => string.IsNullOrEmpty(_host.AutomationName) ? base.GetNameCore() : _host.AutomationName;
    }
}
