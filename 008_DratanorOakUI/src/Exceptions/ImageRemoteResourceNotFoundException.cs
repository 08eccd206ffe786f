using System;
using System.Runtime.Serialization;

namespace Dratanor.Oak.UI.Exceptions
{
    /// <summary>
    /// The exception that is thrown if a remote image resource is not found
    /// </summary>
    [Serializable]
    public sealed class ImageRemoteResourceNotFoundException : Exception
    {
        /// <summary>
        /// Used only by deserialization, which finds it by reflection, so it may stay private on
        /// this sealed class; without it deserializing fails.
        /// </summary>
        private ImageRemoteResourceNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        { 
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageRemoteResourceNotFoundException"/> class
        /// </summary>
        /// <param name="message">The exception message</param>
        public ImageRemoteResourceNotFoundException(string message) : base(message)
        {
        }
    }
}
