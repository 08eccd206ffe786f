/*
 * Toggle button with icon and text properties that takes its look from a theme style keyed to its
 * own type. ShowIcon is derived from Icon each time it is read.
 */
using Dratanor.Library.Meta;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Dratanor.Oak.UI.Controls
{
    public class DratanorToggleButtonFlat : ToggleButton
    {
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(AbstractIcons), typeof(DratanorToggleButtonFlat), new PropertyMetadata(AbstractIcons.None));
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(DratanorToggleButtonFlat), new PropertyMetadata(null));

        /// <summary>
        /// Overriding DefaultStyleKey makes WPF look up the default style keyed to
        /// DratanorToggleButtonFlat instead of the one for ToggleButton.
        /// </summary>
        static DratanorToggleButtonFlat()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DratanorToggleButtonFlat), new FrameworkPropertyMetadata(typeof(DratanorToggleButtonFlat)));
        }

        public AbstractIcons Icon
        {
            get => (AbstractIcons)this.GetValue(IconProperty);
            set => this.SetValue(IconProperty, value);
        }

        /// <summary>
        /// A plain computed property rather than a dependency property, so it raises no change
        /// notification when Icon changes.
        /// </summary>
        public bool ShowIcon => (uint)this.Icon != (uint)AbstractIcons.None;

        public string Text
        {
            get => (string)this.GetValue(TextProperty);
            set => this.SetValue(TextProperty, value);
        }
    }
}
