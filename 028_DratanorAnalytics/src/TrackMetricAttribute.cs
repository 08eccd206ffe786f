using System;

namespace Dratanor.Analytics
{
    /// <summary>
    /// Decorate a class or method to indicate a metric should be generated when the method is executed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class TrackMetricAttribute : Attribute
    {
        public TrackMetricAttribute(Guid actionId)
        {
            ActionId = actionId;
        }

        /// <summary>
        /// Attribute arguments must be compile-time constants and Guid is not one, so the string
        /// form exists for declarations.
        /// </summary>
        public TrackMetricAttribute(string actionId)
        {
            // Text that is not a GUID throws when the attribute is read through reflection, not
            // when the member is compiled.
            ActionId = new Guid(actionId);
        }

        /// <summary>
        /// Gets the action.
        /// </summary>
        public Guid ActionId { get; }
    }
}
