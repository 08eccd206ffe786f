/*
 * Contract that produces the property view models shown for an item that supplies properties.
 */
using Dratanor.Library.MVVM;
using Dratanor.Dynamic;
using System.Collections.Generic;

namespace Dratanor.Oak.UI.Behaviors
{
    public interface IPropertyVMLocator<TItem> where TItem : class, IPropertyProvider
    {
        IList<IViewModel> GetProperties(TItem item);
    }
}
