/*
 * Carries a selection action, a selection kind and an instance count as a communication request. A
 * nested composite serializer gives each of these members a fixed index.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Dratanor.Communication;
using Dratanor.Oak.Communication.DataContracts;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Testing
{
    public class SelectionManagerPerformRequest : ICommunicationRequest
    {
        /// <summary>
        /// The constructor only stores the three values and validates none of them, so any int,
        /// including zero or a negative number, is kept as InstanceFound.
        /// </summary>
        public SelectionManagerPerformRequest(SelectionAction action, Selection type, int instanceFound)
        {
            this.Action = action;
            this.Type = type;
            this.InstanceFound = instanceFound;
        }

        public SelectionAction Action { get; }

        public int InstanceFound { get; }

        public Selection Type { get; }

        public sealed class Serializer : CompositeSerializer<SelectionManagerPerformRequest>
        {
            protected override void Configure()
            {
                SkipConstructor = true;

                // Members are registered by name at indexes 0 to 2, in the same order as the
                // constructor's parameters: action, type and count.
                RegisterMember<SelectionAction>(0, nameof(Action));
                RegisterMember<Selection>(1, nameof(Type));
                RegisterMember<int>(2, nameof(InstanceFound));
            }
        }

    }
}
