using System;

namespace Dratanor.Library.MVVM
{
    /// <summary>
    /// Describes a event argument instance that signals that a property has changed in some kind of source. 
    /// </summary>
    public sealed class PropertyObservableEventArgs : EventArgs
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the PropertyObservableEventArgs class with the specified
        /// parameters.
        /// </summary>
        /// <param name="source">The source that raised the event.</param>
        /// <param name="propertyName">The name of the property that changed.</param>
        /// <exception cref="ArgumentNullException">Thrown when either of the parameters are null.</exception>
        public PropertyObservableEventArgs(object source, string propertyName)
        {
            // Only construction checks Source for null; its public setter takes any value
            // afterwards.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // An empty name passes; only null is rejected.
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }

            this.Source = source;
            // PropertyName has no setter, so the announced name is fixed for the life of the
            // instance.
            this.PropertyName = propertyName;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The property name of the changed property.
        /// </summary>
        public string PropertyName { get; }

        /// <summary>
        /// The raise source of this event.
        /// </summary>
        public object Source { get; set; }

        #endregion
    }
}
