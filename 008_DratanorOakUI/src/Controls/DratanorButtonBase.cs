/*
 * Abstract base button that adds icon, text and automation-name properties to ButtonBase and
 * supplies its own automation peer. Setting Icon runs OnIconPropertyChanged, which recomputes the
 * read-only ShowIcon property. Before any change, the default Icon of None and the default
 * ShowIcon of false agree with each other.
 */
using Dratanor.Library;
using Dratanor.Library.Meta;
using Dratanor.UI.Interfaces;
using Dratanor.UI.Services;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Dratanor.Oak.UI.Controls
{
    public abstract class DratanorButtonBase : ButtonBase, IAutomationHost
    {
        public static readonly DependencyProperty AutomationNameProperty = DependencyProperty.Register("AutomationName", typeof(string), typeof(DratanorButtonBase), new PropertyMetadata(null));
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(AbstractIcons), typeof(DratanorButtonBase), new PropertyMetadata(AbstractIcons.None, OnIconPropertyChanged));
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(DratanorButtonBase), new PropertyMetadata(null));
        
        /// <summary>
        /// Registered read-only, so only code holding this key can set the value: this class and
        /// derived types through the protected setter. Everyone else reads it through
        /// ShowIconProperty.
        /// </summary>
        private static readonly DependencyPropertyKey s_showIconPropertyKey = DependencyProperty.RegisterReadOnly("ShowIcon", typeof(bool), typeof(DratanorButtonBase), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None));
        public static readonly DependencyProperty ShowIconProperty = s_showIconPropertyKey.DependencyProperty;

        public string AutomationName
        {
            get => (string)this.GetValue(AutomationNameProperty);
            set => this.SetValue(AutomationNameProperty, value);
        }

        public AbstractIcons Icon
        {
            get => (AbstractIcons)this.GetValue(IconProperty);
            set => this.SetValue(IconProperty, value);
        }

        /// <summary>
        /// Gets a value indicating whether icon should be visible. Effectively evaluates to true when Icon is not AbstractIcons.None.
        /// </summary>
        public bool ShowIcon
        {
            get => (bool)this.GetValue(ShowIconProperty);
            // A derived class may set this, but the next change to Icon recomputes it from Icon.
            protected set => this.SetValue(s_showIconPropertyKey, value);
        }

        public string Text
        {
            get => (string)this.GetValue(TextProperty);
            set => this.SetValue(TextProperty, value);
        }

        private void OnIconChanged(AbstractIcons newValue)
        {
            // Both sides are cast to uint, so the enum values are compared by their numeric value.
            this.ShowIcon = (uint)newValue != (uint)AbstractIcons.None;
        }

        /// <summary>
        /// Static callback required by PropertyMetadata; it forwards the new enum value to the
        /// instance that changed.
        /// </summary>
        private static void OnIconPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is DratanorButtonBase btn)
            {
                btn.OnIconChanged((AbstractIcons)e.NewValue);
            }
        }

        /// <summary>
        /// Replaces ButtonBase's default peer with one built by AutomationHostPeer.From from this
        /// IAutomationHost.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return AutomationHostPeer.From(this);
        }
    }
}
