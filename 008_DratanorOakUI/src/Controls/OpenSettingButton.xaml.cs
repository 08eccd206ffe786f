/*
 * A user control whose only custom state is a bindable Label text, for the control's markup to
 * show.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// Interaction logic for OpenSettingButton.xaml
    /// </summary>
    public partial class OpenSettingButton : UserControl
    {
        /// <summary>
        /// Until a caller sets or binds Label, it reads as the literal text "Label".
        /// </summary>
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register(nameof(Label), typeof(string), typeof(OpenSettingButton), new PropertyMetadata("Label"));

        public OpenSettingButton()
        {
            InitializeComponent();
        }


        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }
    }
}
