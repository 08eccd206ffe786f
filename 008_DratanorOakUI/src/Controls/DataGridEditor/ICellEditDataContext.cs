/*
 * Editing context for one cell: a settable Text value and a settable hotkey listener, with
 * property change notification.
 */
using System.ComponentModel;
using Dratanor.Data.Infrastructure;
using Dratanor.Input;

namespace Dratanor.Oak.UI.Controls.DataGridEditor
{
    public interface ICellEditDataContext : INotifyPropertyChanged
    {
        Text Value { get; set; }
        IHotkeyListener HotkeyListener { get; set; }
    }
}
