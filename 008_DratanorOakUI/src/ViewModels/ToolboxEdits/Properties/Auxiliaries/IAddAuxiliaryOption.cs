/*
 * A named auxiliary option with its add command and an availability flag.
 */
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties.Auxiliaries
{
    public interface IAddAuxiliaryOption
    {
        ICommand AddAuxiliaryCommand { get; }
        bool IsAvailable { get; }
        string Name { get; }
    }
}
