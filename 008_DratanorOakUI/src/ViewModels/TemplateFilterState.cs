/*
 * Exposes a count and a checked flag, each fed by an outside observable, as bindable properties
 * that raise PropertyChanged, plus a plain Title. Each source pushes into a BehaviorSubject, and a
 * subscription on that subject raises the change event, so Count and IsChecked always read the
 * latest value. Setting IsChecked updates the subject first and then passes the value to the
 * supplied callback. Dispose ends all four subscriptions.
 */
using System;
using System.ComponentModel;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class TemplateFilterState : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Starts at 0, and the checked subject starts at true; these are the values read until the
        /// sources emit.
        /// </summary>
        private readonly BehaviorSubject<int> _count = new BehaviorSubject<int>(0);
        private readonly Action<bool> _setIsChecked;
        private readonly BehaviorSubject<bool> _isChecked = new BehaviorSubject<bool>(true);
        private readonly IDisposable _subscription;
        private string _title;

        public TemplateFilterState(IObservable<int> countObservable, Action<bool> setIsChecked, IObservable<bool> isChecked)
        {
            _setIsChecked = setIsChecked;

            // Each notifier subscribes before its source so no emission is missed. A
            // BehaviorSubject replays its current value on subscribe, so PropertyChanged fires
            // once during construction.
            _subscription = StableCompositeDisposable.Create
            (
                _count.Subscribe(_ => OnPropertyChanged(nameof(Count))),
                countObservable.Subscribe(_count),

                _isChecked.Subscribe(_ => OnPropertyChanged(nameof(IsChecked))),
                isChecked.Subscribe(_isChecked)
            );
        }

        public int Count => _count.Value;

        public bool IsChecked
        {
            get
            {
                return _isChecked.Value;
            }
            set
            {
                // Equal values return early, so the callback only sees real changes.
                if (_isChecked.Value == value)
                {
                    return;
                }

                // If the callback makes the isChecked source emit the same value, the subject
                // emits it again and PropertyChanged fires a second time.
                _isChecked.OnNext(value);
                _setIsChecked(value);
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (_title == value)
                {
                    return;
                }

                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // This is null only when a caller passes null explicitly, and then no event is raised.
            if (propertyName == null)
            {
                return;
            }

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }
    }
}
