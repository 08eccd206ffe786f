using System;
using System.Reactive.Disposables;
using System.Windows.Input;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// Edits the value source (the column and row a filter or modifier reads its values from). It
    /// follows the stored source through the observer given to Set; a value chosen by the user goes
    /// to SetValueCommand.
    /// </summary>
    public sealed class SourceValueServiceVM : ViewModelBase, IPropertyEditVM<ValueSource>, IInjectableViewModel, IDisposable
    {
        private readonly SerialDisposable _subscription = new SerialDisposable();
        private ValueSource _value = ValueSource.Empty;

        public ICommand SetValueCommand { get; set; }

        public ValueSource Value
        {
            get => _value;
            set
            {
                if (SetAndNotifyPropertyChanged(ref _value, value))
                {
                    SetValueCommand?.Execute(value);
                }
            }
        }

        /// <summary>
        /// Calling Set again follows the new observer only.
        /// </summary>
        public void Set(PageObjectKey pageObjectKey, IObservable<ValueSource> valueSource)
        {
            _subscription.Disposable = valueSource.Subscribe(UpdateValue);
        }

        /// <summary>
        /// Shows the stored source without sending it back.
        /// </summary>
        public void UpdateValue(ValueSource value)
        {
            SetAndNotifyPropertyChanged(ref _value, value, nameof(Value));
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }
    }
}
