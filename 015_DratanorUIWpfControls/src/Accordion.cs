using System.Collections.Generic;
using System.Windows;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// A expandable container containing <see cref="AccordionItem"/>
    /// </summary>
    public class Accordion : System.Windows.Controls.Control
    {
        /// <summary>
        /// Dependency property for <see cref="Items"/>
        /// </summary>
        public static readonly System.Windows.DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(IEnumerable<AccordionItem>), typeof(Accordion), new PropertyMetadata(null));

        /// <summary>
        /// The static constructor points the default style key at this type, so the control's look
        /// comes from a theme style keyed on Accordion.
        /// </summary>
        static Accordion()
        {
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Accordion), new FrameworkPropertyMetadata(typeof(Accordion)));
        }

        /// <summary>
        /// Items of this expandable
        /// </summary>
        public IEnumerable<AccordionItem> Items
        {
            // Null until a caller sets it, since the property metadata defaults to null.
            get => (IEnumerable<AccordionItem>)GetValue(ItemsProperty);
            set => this.SetValue(ItemsProperty, value);
        }
    }
}
