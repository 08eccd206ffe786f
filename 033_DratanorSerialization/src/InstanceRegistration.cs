/*
 * Wraps an already-built serializer instance as a registration, running an optional setup action
 * once, on the first GetSerializer call, before returning that same instance on every call.
 */
using System;

namespace Dratanor.Serialization
{
    internal sealed class InstanceRegistration : Registration
    {
        private readonly Action? _configuration;
        private readonly ISerializer _instance;
        private bool _isConfigured;

        public InstanceRegistration(ISerializer instance, Action? configuration)
        {
            ArgumentNullException.ThrowIfNull(instance, nameof(instance));

            _instance = instance;
            _configuration = configuration;
        }

        /// <summary>
        /// Reports the instance's runtime type, which may be a subclass of its declared type.
        /// </summary>
        internal override Type SerializerType => _instance.GetType();

        internal override ISerializer GetSerializer()
        {
            if (!_isConfigured)
            {
                _configuration?.Invoke();
                // Set only after the action returns, so if it throws, the next call runs it again.
                _isConfigured = true;
            }

            return _instance;
        }
    }
}
