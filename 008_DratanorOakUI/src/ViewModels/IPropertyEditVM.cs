/*
 * Generic property editor view model fed TInput values through UpdateValue, with a settable
 * SetValueCommand.
 */
using Dratanor.Library.MVVM;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels
{
    public interface IPropertyEditVM<TInput, TOutput> : IViewModel
    {
        ICommand SetValueCommand { get; set; }
        void UpdateValue(TInput value);
    }
}
