/*
 * Exposes the current editable view model; TOutput must be a reference-type view model.
 */
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.Behaviors
{
    public interface IEditableItemLocator<TOutput> : IPropertyObservable
        where TOutput : class, IViewModel
    {
        TOutput EditableItem { get; }
    }
}
