/*
 * Raises PropertyChanged for a view model and chains further notifications from two kinds of
 * binding. Native bindings map one property name of this object to dependent names, which are
 * raised after it. Source bindings weakly subscribe to other IPropertyObservable objects and run
 * handlers keyed by source and property name. Every notification goes through
 * OnPropertyChangedCore, which queues dependents, raises the event, and then drains the queue. All
 * collections are created lazily on first use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Dratanor.Events;

namespace Dratanor.Library.MVVM
{
    public abstract class ViewModelBase : IViewModel
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Names still to be raised after the current notification; the queue is shared across
        /// nested notifications.
        /// </summary>
        private Queue<string> _bindingQueue;
        /// <summary>
        /// Handlers per source object and property name; a key can hold several handlers, and
        /// duplicates are kept.
        /// </summary>
        private Dictionary<BindingKey, List<Action<PropertyObservableEventArgs>>> _bindings;
        private EventListener _listener;
        /// <summary>
        /// Source property name of this object mapped to the target names raised after it.
        /// </summary>
        private Dictionary<string, List<string>> _nativeBindings;
        /// <summary>
        /// Objects already subscribed to, so a source is subscribed once however many bindings use
        /// it.
        /// </summary>
        private HashSet<object> _sources;

        /// <summary>
        /// Creates the handler list for a key on first use; adding the same handler twice makes it
        /// run twice.
        /// </summary>
        private void AddBindingHandler(IPropertyObservable source, string sourcePropertyName, Action<PropertyObservableEventArgs> handler)
        {
            BindingKey key = new BindingKey(source, sourcePropertyName);

            List<Action<PropertyObservableEventArgs>> handlers;

            Dictionary<BindingKey, List<Action<PropertyObservableEventArgs>>> bindings = GetBindings();

            if (!bindings.TryGetValue(key, out handlers))
            {
                handlers = new List<Action<PropertyObservableEventArgs>>();
                bindings.Add(key, handlers);
            }

            handlers.Add(handler);
        }

        private void AddBindingSource(IPropertyObservable source)
        {
            HashSet<object> sources = GetSources();

            // make sure not already present
            if (sources.Contains(source))
                return;

            // Subscribing comes before recording, so if subscribing throws the source is not
            // marked and a later binding tries again.
            SubscribeToSource(source);
            sources.Add(source);
        }

        /// <summary>
        /// Equality compares the property name as a string and the source through its own Equals
        /// method. The ?? 0 fallbacks in GetHashCode only matter for a default key, because the
        /// constructor rejects nulls.
        /// </summary>
        private struct BindingKey
        {
            private readonly string _propertyName;
            private readonly object _source;

            public BindingKey(object source, string propertyName)
            {
                _source = source ?? throw new ArgumentNullException(nameof(source));
                _propertyName = propertyName ?? throw new ArgumentNullException(nameof(propertyName));
            }

            private bool Equals(BindingKey other)
            {
                return string.Equals(_propertyName, other._propertyName) && Equals(_source, other._source);
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj))
                    return false;
                return obj is BindingKey && Equals((BindingKey) obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    int hashCode = (_source?.GetHashCode() ?? 0);
                    hashCode = (hashCode * 397) ^ (_propertyName?.GetHashCode() ?? 0);
                    return hashCode;
                }
            }
        }

        /// <summary>
        /// Ignores events that carry no source or property name. Handlers are looked up by the
        /// event's Source, not by sender, and run in the order they were added.
        /// </summary>
        private void BindingSourceOnPropertyChanged(object sender, PropertyObservableEventArgs eventArgs)
        {
            if (eventArgs == null || eventArgs.Source == null || eventArgs.PropertyName == null)
                return;

            BindingKey key = new BindingKey(eventArgs.Source, eventArgs.PropertyName);

            List<Action<PropertyObservableEventArgs>> handlers;

            var bindings = GetBindings();

            if (!bindings.TryGetValue(key, out handlers))
                return;

            foreach (Action<PropertyObservableEventArgs> handler in handlers)
            {
                handler.Invoke(eventArgs);
            }
        }

        /// <summary>
        /// Each dequeued name goes back through OnPropertyChangedCore, which can queue and drain
        /// more names, so a chain such as Width to Area to Cost cascades fully.
        /// </summary>
        private void DequeueBindings()
        {
            Queue<string> bindingQueue = GetBindingQueue();

            while (bindingQueue.Count > 0)
            {
                string propertyName = bindingQueue.Dequeue();

                OnPropertyChangedCore(propertyName);
            }
        }

        private void EnqueueBindings(string source)
        {
            Queue<string> bindingQueue = GetBindingQueue();
            Dictionary<string, List<string>> nativeBindings = GetNativeBindings();

            // A null name, as raised for a full refresh, queues no dependents.
            if (source == null)
                return;

            List<string> destinations;

            if (!nativeBindings.TryGetValue(source, out destinations))
                return;

            foreach (string destination in destinations)
            {
                bindingQueue.Enqueue(destination);
            }
        }

        private Queue<string> GetBindingQueue()
        {
            return _bindingQueue ?? (_bindingQueue = new Queue<string>());
        }

        private Dictionary<BindingKey, List<Action<PropertyObservableEventArgs>>> GetBindings()
        {
            return _bindings ?? (_bindings = new Dictionary<BindingKey, List<Action<PropertyObservableEventArgs>>>());
        }

        private Dictionary<string, List<string>> GetNativeBindings()
        {
            return _nativeBindings ?? (_nativeBindings = new Dictionary<string, List<string>>());
        }

        private HashSet<object> GetSources()
        {
            return _sources ?? (_sources = new HashSet<object>());
        }

        /// <summary>
        /// Suppose AddBinding("Width", "Area") was called. A change to Width queues Area, raises
        /// Width, and then raises Area.
        /// </summary>
        private void OnPropertyChangedCore(string propertyName)
        {
            EnqueueBindings(propertyName);

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

            DequeueBindings();
        }

        private void SubscribeToSource(IPropertyObservable source)
        {
            _listener.SubscribeWeak<object, PropertyObservableEventArgs>(source.PropertyChanged, BindingSourceOnPropertyChanged);
        }

        protected void AddBinding(IPropertyObservable source, string sourcePropertyName, string targetPropertyName)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            if (sourcePropertyName == null)
                throw new ArgumentNullException(nameof(sourcePropertyName));

            if (targetPropertyName == null)
                throw new ArgumentNullException(nameof(targetPropertyName));

            // The event arguments are ignored, and only the target name is raised on this view
            // model.
            Action<PropertyObservableEventArgs> handlePropertyChanged = _ => OnPropertyChanged(targetPropertyName);

            AddBinding(source, sourcePropertyName, handlePropertyChanged);
        }

        protected void AddBinding(IPropertyObservable source, string sourcePropertyName, Action<PropertyObservableEventArgs> handler)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            if (sourcePropertyName == null)
                throw new ArgumentNullException(nameof(sourcePropertyName));

            if (handler == null)
                throw new ArgumentNullException(nameof(handler));

            AddBindingHandler(source, sourcePropertyName, handler);
            AddBindingSource(source);
        }

        public void AddBinding(string source, string target)
        {
            // Only a direct self-binding is rejected. Adding the same pair twice raises the target
            // twice.
            if (source.Equals(target))
                throw new ArgumentException("Cannot add a binding from a property to itself.");

            Dictionary<string, List<string>> bindings = GetNativeBindings();

            List<string> valueTargets;

            if (!bindings.TryGetValue(source, out valueTargets))
            {
                valueTargets = new List<string>();
                bindings.Add(source, valueTargets);
            }

            valueTargets.Add(target);
        }

        /// <summary>
        /// Each name is raised separately, with its own cascade of dependents.
        /// </summary>
        protected void NotifyPropertyChanged(params string[] propertyName)
        {
            foreach (string name in propertyName)
                NotifyPropertyChanged(name);
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            OnPropertyChangedCore(propertyName);
        }

        /// <summary>
        /// CallerMemberName supplies the name of the calling property when no name is given.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChangedCore(propertyName);
        }

        protected bool SetAndNotifyPropertyChanged<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            // When the default comparer finds the values equal, nothing is raised and false is
            // returned.
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;

            // The field is assigned before raising, so handlers read the new value.
            field = value;

            OnPropertyChangedCore(propertyName);

            return true;
        }

        /// <summary>
        /// With Conditional("DEBUG"), calls to this method are removed from builds that do not
        /// define DEBUG. A null name also throws.
        /// </summary>
        [Conditional("DEBUG")]
        protected void VerifyPropertyName(string propertyName)
        {
            if ((propertyName != null ? TypeDescriptor.GetProperties(this)[propertyName] : null) == null)
                throw new InvalidOperationException($"The property with the property name '{propertyName}' doesn't exist in the type '{GetType()}'.");
        }
    }
}
