/*
 * Fixed description of one blueprint, copied from its BlueprintAttribute together with the
 * editable property definitions that Activator found. Every value is set in the constructor and
 * has no setter. The serializer writes only the GUID. On load it asks an IBlueprintMetaDataFactory
 * for the metadata with that GUID instead of building a new object, so loaded objects use the
 * factory's instance.
 */
using System;
using System.Collections.Generic;
using Dratanor.Library.Extensions;
using Dratanor.Library.Meta;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Dynamic.Activation
{
    public sealed class BlueprintMetaData : IBlueprintMetaData
    {
        #region Constructors
        public BlueprintMetaData(BlueprintAttribute attribute, EditableProperty[] properties)
        {
            if (attribute == null)
            {
                throw new ArgumentNullException(nameof(attribute));
            }
            if (properties == null)
            {
                throw new ArgumentNullException(nameof(properties));
            }
            // The array is stored as given; Properties passes it through CloneFast on each read.
            _properties = properties;
            _guid = attribute.Guid;
            Name = attribute.DisplayName;
            Icon = attribute.Icon;
            Category = attribute.Category;
            Description = attribute.Description;
            IsSystemOwned = attribute.IsSystemOwned;
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// Kept in a named field because the serializer registers it by that name.
        /// </summary>
        private readonly Guid _guid;
        private readonly EditableProperty[] _properties;
        #endregion

        #region Private Methods
        #endregion

        #region Protected Properties
        #endregion

        #region Protected Methods
        #endregion

        #region Public Properties
        public string Category { get; }
        public string Description { get; }
        public Guid Guid { get { return _guid; } }
        public AbstractIcons Icon { get; }
        public bool IsSystemOwned { get; }
        public string Name { get; }
        public IList<EditableProperty> Properties { get { return _properties.CloneFast(); } }
        #endregion

        #region Public Methods
        #endregion
        
        #region Serializer
        public sealed class Serializer : CompositeSerializer<BlueprintMetaData>
        {
            #region Private Fields
            private readonly IBlueprintMetaDataFactory _factory;
            #endregion

            #region Constructors
            /// <summary>
            /// Required because loading resolves metadata by GUID through this factory rather than
            /// by reading the other fields.
            /// </summary>
            public Serializer(IBlueprintMetaDataFactory factory)
            {
                if (factory == null)
                {
                    throw new ArgumentNullException(nameof(factory));
                }
                _factory = factory;
            }
            #endregion
            #region Protected Methods
            protected override void Configure()
            {
                RegisterMember<Guid>(0, nameof(_guid), InitMode.Constructor);
            }

            /// <summary>
            /// Reads member 0, the GUID written by Configure, and returns the factory's result for
            /// it, so unknown GUIDs behave however the factory's GetByGuid does.
            /// </summary>
            protected override BlueprintMetaData ConstructType(IMessage message)
            {
                Guid guid = message.GetMemberValue<Guid>(0);
                return _factory.GetByGuid(guid);
            }
            #endregion
        }
        #endregion
    }
}
