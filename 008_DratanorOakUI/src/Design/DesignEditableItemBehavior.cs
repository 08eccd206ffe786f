/*
 * Implements the editable item locator and property observable interfaces. EditableItem builds a
 * new DebugVM on each read, so two reads never return the same instance.
 */
using Dratanor.Elements;
using Dratanor.Events;
using Dratanor.Library.MVVM;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.ViewModels;


namespace Dratanor.Oak.UI.Design
{
    class DesignEditableItemBehavior : IEditableItemLocator<IViewModel>, IPropertyObservable
    {
        public IViewModel EditableItem => new DebugVM();

        public IEvent<object, PropertyObservableEventArgs> PropertyChanged => _propertyChanged.Get();
        EventSource<object, PropertyObservableEventArgs> _propertyChanged;
    }
}
