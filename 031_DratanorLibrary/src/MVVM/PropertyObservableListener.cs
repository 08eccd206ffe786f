using System;

using Dratanor.Events;
namespace Dratanor.Library.MVVM
{
    /// <summary>
    /// Utility class that lets you observe any <see cref="IPropertyObservable"/> for changes in 
    /// their properties (or properties in the event they don't implement <see cref="IPropertyObservable"/>,
    /// but raise <see cref="PropertyObservableEventArgs"/>).
    /// </summary>
    public sealed class PropertyObservableListener
    {
        #region Public methods

        /// <summary>
        /// Adds a binding with a weak reference to the your callback.
        /// </summary>
        /// <param name="propertyChanged">The property you want to observe.</param>
        /// <param name="filter">The predicate you want to use to check whether or not the property changed is the one you're looking for.</param>
        /// <param name="callback">The callback you want invoking when the property changes.</param>
        /// <exception cref="ArgumentNullException">Thrown when at least one of the arguments are null.</exception>
        [Obsolete("Use the other overload instead, since that gives you access to the sender and arguments in the callback")]
        public void AddBinding(IEvent<object, PropertyObservableEventArgs> propertyChanged, Predicate<string> filter, Action callback)
        {
            // All three arguments are checked before anything is subscribed, so a failed call
            // leaves no partial binding behind.
            if (propertyChanged == null)
            {
                throw new ArgumentNullException("propertyChanged");
            }

            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            // The wrapper closes over filter and callback, so both stay reachable for as long as
            // the subscription holds the wrapper. The filter runs on every raise of the event, and
            // the callback only when the filter returns true for the raised property name.
            var cb = new EventCallback<object, PropertyObservableEventArgs>((sender, args) =>
            {
                if (filter(args.PropertyName))
                {
                    callback();
                }
            });

            this._listener.SubscribeWeak(propertyChanged, cb);
        }

        /// <summary>
        /// Adds a binding with a weak reference to the your callback.
        /// </summary>
        /// <param name="propertyChanged">The property you want to observe.</param>
        /// <param name="filter">The predicate you want to use to check whether or not the property changed is the one you're looking for.</param>
        /// <param name="callback">The callback you want invoking when the property changes. It returns the sender and args properties from the event that was subscribed to, so that you have access to read them.</param>
        /// <exception cref="ArgumentNullException">Thrown when at least one of the arguments are null.</exception>
        public void AddBinding(IEvent<object, PropertyObservableEventArgs> propertyChanged, Predicate<string> filter, Action<object, PropertyObservableEventArgs> callback)
        {
            if (propertyChanged == null)
            {
                throw new ArgumentNullException("propertyChanged");
            }

            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            // Same wrapping as the obsolete overload, except that the raised sender and arguments
            // are passed through to the callback unchanged.
            var cb = new EventCallback<object, PropertyObservableEventArgs>((sender, args) =>
            {
                if (filter(args.PropertyName))
                {
                    callback(sender, args);
                }
            });

            // This overload keeps the sender and arguments, so the callback can tell which source
            // and property triggered it.
            this._listener.SubscribeWeak(propertyChanged, cb);
        }

        #endregion

        #region Fields

        private EventListener _listener;

        #endregion
    }
}
