/*
 * Code-behind for a user control that, once the control is loaded, moves keyboard focus to the
 * PART_Name element so typing goes straight into it.
 */
#region using

using System.Windows.Controls;

#endregion

namespace Dratanor.Oak.UI.Views.Modifiers
{
    /// <summary>
    /// Interaction logic for SaveModifierPresetNameView.xaml
    /// </summary>
    public partial class SaveModifierPresetNameView : UserControl
    {
        #region Constructors

        public SaveModifierPresetNameView()
        {
            InitializeComponent();

            // Focus is set on Loaded instead of here, because an element cannot take keyboard
            // focus before it joins a loaded visual tree.
            Loaded += SaveModifierPresetNameView_Loaded;
        }
        #endregion

        #region Events

        private void SaveModifierPresetNameView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            PART_Name.Focus();
        }

        #endregion
    }
}
