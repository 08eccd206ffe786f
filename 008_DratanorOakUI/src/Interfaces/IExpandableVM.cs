/*
 * A view model with change notification and a settable IsExpanded flag.
 */
using Dratanor.Library.MVVM;
using System.CodeDom;
using System.ComponentModel;

namespace Dratanor.Oak.UI.Interfaces
{
    public interface IExpandableVM : IViewModel, INotifyPropertyChanged
    {
        bool IsExpanded { get; set; }
    }
}
