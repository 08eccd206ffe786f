/*
 * Gives a labelled content area three dependency properties, ContentHeight, ContentWidth and
 * Label, so XAML can set, style or bind them. The CLR properties only wrap GetValue and SetValue
 * on those registrations.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// Interaction logic for PropertyDecorator.xaml
    /// </summary>
    public partial class PropertyDecorator : UserControl
    {
        /// <summary>
        /// The metadata default of 22 applies until a value is set; ContentWidth defaults to 124 in
        /// the same way.
        /// </summary>
        public static readonly DependencyProperty ContentHeightProperty =
        DependencyProperty.Register("ContentHeight", typeof(double), typeof(PropertyDecorator), new PropertyMetadata(22D));

        public static readonly DependencyProperty ContentWidthProperty =
        DependencyProperty.Register("ContentWidth", typeof(double), typeof(PropertyDecorator), new PropertyMetadata(124D));

        /// <summary>
        /// Until a caller sets Label, the literal text "Label" is shown as the default.
        /// </summary>
        public static readonly DependencyProperty LabelProperty =
        DependencyProperty.Register("Label", typeof(string), typeof(PropertyDecorator), new PropertyMetadata("Label"));
        public PropertyDecorator()
        {
            InitializeComponent();
        }

        /// <summary>
        /// LengthConverter lets XAML write this as a length string, a number optionally suffixed
        /// with px, in, cm or pt, converted to device-independent pixels.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(System.Windows.LengthConverter))]
        public double ContentHeight
        {
            get { return (double)GetValue(ContentHeightProperty); }
            set { SetValue(ContentHeightProperty, value); }
        }

        [System.ComponentModel.TypeConverter(typeof(System.Windows.LengthConverter))]
        public double ContentWidth
        {
            get { return (double)GetValue(ContentWidthProperty); }
            set { SetValue(ContentWidthProperty, value); }
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }
    }
}
