using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.ComponentModel;
using Dratanor.Events;
namespace Dratanor.Library.MVVM
{
    /// <summary>
    /// A service class that helps implementing the <see cref="IPropertyObservable"/> interface,
    /// allowing you to replace that interface implementation with a instance of this class.
    /// </summary>
    public sealed class PropertyObservableService
    {

        #region Object

        /// <summary>
        /// Constructs a new instance $of this class, with the given source object and propertyChanged event source.
        /// </summary>
        /// <param name="source">The source instance creating this class.</param>
        /// <param name="propertyChanged">The event source created to implement <see cref="IPropertyObservable"/>.</param>
        /// <exception cref="ArgumentNullException">Thrown when either of the arguments are null.</exception>
        public PropertyObservableService(object source, IEventSource<object, PropertyObservableEventArgs> propertyChanged)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (propertyChanged == null)
            {
                throw new ArgumentNullException("propertyChanged");
            }

            this._source = source;
            this._propertyChanged = propertyChanged;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// The event that fires after properties changes are broadcast.
        /// </summary>
        public IEvent<object, EventArgs> AfterPropertiesChanged
        {
            get { return this._afterPropertiesChanged.Get(); }
        }

        /// <summary>
        /// The event that fires before property changes are broadcast.
        /// </summary>
        public IEvent<object, EventArgs> BeforePropertiesChanged
        {
            get { return this._beforePropertiesChanged.Get(); }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Drains the shared queue until it is empty. Each dequeued name goes through the full
        /// change path, so it queues its own targets and those are drained too. Example: bindings
        /// A→B and B→C make a change of A announce A, then B, then C.
        /// </summary>
        private void DequeueBindings()
        {
            while (this._bindingQueue.Count > 0)
            {
                var source = this._bindingQueue.Dequeue();
                this.OnPropertyChangedCore(source);
            }
        }
        private void EnqueueBindings(string source)
        {
            if (!this._bindings.TryGetValue(source, out List<string> bindings))
            {
                return;
            }

            foreach (var binding in bindings)
            {
                this._bindingQueue.Enqueue(binding);
            }
        }
        private void OnPropertyChangedCore(string propertyName)
        {
            // The counter tracks nesting. BeforePropertiesChanged fires only when the outermost
            // change starts, and AfterPropertiesChanged only when that change finishes. Changes
            // raised by bindings or from inside handlers therefore fall within a single
            // Before/After pair.
            try
            {
            if (Interlocked.Increment(ref this._eventsInAction) == 1)
            {
                this._beforePropertiesChanged.Raise(this._source, EventArgs.Empty);
            }

            // Targets are queued before the source's event is raised and drained after it, so
            // every target is announced after its source. The queue is shared, so a nested change
            // raised from a handler can drain targets queued by an outer change.
            this.EnqueueBindings(propertyName);
            var e = new PropertyObservableEventArgs(this._source, propertyName);
            this._propertyChanged.Raise(this._source, e);
            this.DequeueBindings();
            }
            finally
            {
            if (Interlocked.Decrement(ref this._eventsInAction) == 0)
            {
                this._bindingQueue.Clear();
                this._afterPropertiesChanged.Raise(this._source, EventArgs.Empty);
            }
            }
        }
        [Conditional("DEBUG")]
        private void VerifyPropertyName(string propertyName)
        {
            if (propertyName == null || TypeDescriptor.GetProperties(this._source)[propertyName] == null)
            {
                throw new InvalidOperationException(string.Format("The property with the property name '{0}' doesn't exist in the source object '{1}'.",
                                                                  propertyName,
                                                                  this._source));
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Adds a binding from one property to another.
        /// </summary>
        /// <param name="source">The source property that if changed, will cause the target property to change as well.</param>
        /// <param name="target">The target property that will change every time the source property changes.</param>
        /// <exception cref="ArgumentException">Thrown if you try to bind a property to itself.</exception>
        public void AddBinding(string source, string target)
        {
            // Bindings must also not form a longer cycle such as A→B with B→A. Each announced
            // target queues its own targets again, so the drain would never end.
            if (source.Equals(target))
            {
                throw new ArgumentException("Cannot add a binding from a property to itself.");
            }

            if (!this._bindings.TryGetValue(source, out List<string> bindings))
            {
                bindings = new List<string>();
                this._bindings.Add(source, bindings);
            }

            // Duplicate pairs are kept, so adding the same pair twice announces the target twice
            // per source change. Keys use the default, case-sensitive string comparison.
            bindings.Add(target);
        }

        /// <summary>
        /// Raises the <see cref="IPropertyObservable.PropertyChanged"/> event (which fires the event within the same method invocation).
        /// </summary>
        /// <param name="propertyName">The name of the property that just changed.</param>
        /// <exception cref="ArgumentNullException">Thrown if the property name is null.</exception>
        public void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            // With CallerMemberName the name comes from the calling member, so only an explicit
            // null reaches this check.
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }

            this.OnPropertyChangedCore(propertyName);
        }

        /// <summary>
        /// Sets the backing field and invokes <see cref="OnPropertyChanged"/> if <see cref="EqualityComparer{T}"/> detects that the value has actually changed.
        /// </summary>
        /// <typeparam name="T">The type of field we're trying to set.</typeparam>
        /// <param name="field">The field reference we're changing.</param>
        /// <param name="value">The value we're trying to set the field to.</param>
        /// <param name="propertyName">The property name.</param>
        /// <returns><c>true</c> if it changed the value, <c>false</c> if it did not change.</returns>
        public bool SetBackingField<T>(ref T field, T value, [CallerMemberName]string propertyName = "")
        {
            // Values equal under EqualityComparer<T>.Default leave the field untouched and raise
            // nothing, not even the Before/After events.
            if (EqualityComparer < T >.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            // The field is written before any event fires, so handlers read the new value.
            this.OnPropertyChangedCore(propertyName);
            return true;
        }
        #endregion

        #region Fields
        private readonly Queue<string>                           _bindingQueue   = new Queue<string>();
        private readonly Dictionary<string, List<string>>        _bindings       = new Dictionary<string, List<string>>();
        private readonly IEventSource<object, PropertyObservableEventArgs> _propertyChanged;
        private readonly object                                  _source;
        private          EventSource<object, EventArgs>         _afterPropertiesChanged;
        private          EventSource<object, EventArgs>         _beforePropertiesChanged;
        private          int                                    _eventsInAction;
        #endregion
    }
}
