using System.Windows;
using System.Windows.Data;
using Dratanor.Library.Commands;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// A context menu entry that shows a check mark from its view model and toggles it on click.
    /// </summary>
    public sealed class CheckableExtendedContextMenuItem : ExtendedContextMenuItem
    {
        public CheckableExtendedContextMenuItem(CheckableItemVM viewModel)
        {
            SetBinding(IsCheckedProperty, new Binding(nameof(CheckableItemVM.IsChecked)) { Source = viewModel, Mode = BindingMode.OneWay });
            Command = new RelayCommand(viewModel.Toggle);
            Unloaded += (_, _) => viewModel.Dispose();
        }
    }
}
