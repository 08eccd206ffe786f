/*
 * Tracks a checked or unchecked property that can also be mixed or invalid, raising StateChanged
 * with PropertyStateChangedEventArgs.
 */
using Dratanor.Events;
using Dratanor.Oak.UI.EventArguments;
using System.Collections.Immutable;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public interface IStaticTwoStatePropertyService
    {
        IEvent<IStaticTwoStatePropertyService, PropertyStateChangedEventArgs> StateChanged { get; }

        bool IsChecked { get; set; }
        bool IsMixed { get; }
        bool IsValid { get; }

        /// <summary>
        /// Receives the source states as an immutable array of bools, beside the explicit MarkAs
        /// calls.
        /// </summary>
        void UpdateFromSource(ImmutableArray<bool> states);        
        void MarkAsInvalid();
        void MarkAsMixed(bool isChecked);
        void MarkAsValid(bool isChecked);
    }
}
