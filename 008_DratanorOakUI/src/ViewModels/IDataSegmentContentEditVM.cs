/*
 * Holds a settable command, taking a data segment, for setting a value in the source.
 */
using Dratanor.Library.Commands;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.UI.ViewModels
{
    public interface IDataSegmentContentEditVM
    {
        RelayCommand<IDataSegment> SetValueInSourceCommand { get; set; }
    }
}
