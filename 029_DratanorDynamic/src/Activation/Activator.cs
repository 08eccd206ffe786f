/*
 * Describes one concrete activatee type by reflection and builds instances of it. The constructor
 * checks that the type fits TActivatee, reads its BlueprintAttribute and the public properties
 * marked Editable, and packs both into a BlueprintMetaData. Every instance created receives that
 * metadata. CreateInstance goes through the overridable CreateInstanceCore, which by default
 * invokes a constructor taking the metadata. Only the blueprint GUID is registered for
 * serialization.
 */
using System;
using System.Linq;
using System.Reflection;
using Dratanor.Dynamic.Settings;
using Dratanor.Serialization.Composites;

namespace Dratanor.Dynamic.Activation
{
    public abstract class Activator<TActivatee> : IActivator<TActivatee>
        where TActivatee : class
    {
        #region Constructors
        protected Activator(Type activateeType)
        {
            if (activateeType == null)
            {
                throw new ArgumentNullException(nameof(activateeType));
            }
            // Checked first so a type of the wrong kind fails before any reflection work is done
            // on it.
            VerifyActivateeType(activateeType);
            ActivateeType = activateeType;

            var properties = GetPropertyDefinitions(activateeType);
            // Throws when the attribute is missing, so every activator has a GUID and display
            // name.
            var meta = GetMetaDataAttribute(activateeType);
            _guid = meta.Guid;
            MetaData = new BlueprintMetaData(meta, properties);
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// Kept as a field so the serializer can store it; it holds the same value as
        /// MetaData.Guid.
        /// </summary>
        private readonly Guid _guid;
        #endregion

        #region Private Methods
        private BlueprintAttribute GetMetaDataAttribute(Type activateeType)
        {
            // BlueprintAttribute is declared with Inherited = false, so a subclass needs its own
            // attribute; one on a base class is not found here.
            var attribute = (BlueprintAttribute)Attribute.GetCustomAttribute(activateeType, typeof(BlueprintAttribute));
            if (attribute == null)
            {
                throw new InvalidOperationException(String.Format("Cannot parse {0} since it lacks a definition. Did you forget to add the {1}?"
                                                    , activateeType, nameof(BlueprintAttribute)));
            }
            return attribute;
        }

        private EditableProperty[] GetPropertyDefinitions(Type activateeType)
        {
            // GetProperties without flags returns public properties only, so a non-public property
            // with EditableAttribute is ignored; the order comes from reflection, not from
            // SortIndex.
            var properties = activateeType.GetProperties()
                                          .Where(pi => pi.IsDefined(typeof(EditableAttribute)))
                                          .ToArray();
            // One definition per matching property; a type with none gets an empty array.
            var definitions = new EditableProperty[properties.Length];
            for (var i = 0; i < properties.Length; i++)
            {
                var pi = properties[i];
                var meta = (EditableAttribute)Attribute.GetCustomAttribute(pi, typeof(EditableAttribute));
                definitions[i] = new EditableProperty(pi, meta);
            }
            return definitions;
        }

        private void VerifyActivateeType(Type activateeType)
        {
            // Example: with TActivatee = Activatee, a subclass of Activatee passes, while string
            // is rejected with ArgumentException.
            if (!typeof(TActivatee).IsAssignableFrom(activateeType))
            {
                throw new ArgumentException(String.Format("Activatee type {0} must be assignable from {1}"
                                                            , activateeType, typeof(TActivatee)), nameof(activateeType));
            }
        }
        #endregion

        #region Protected Methods
        protected virtual TActivatee CreateInstanceCore()
        {
            // Needs a public constructor that accepts the metadata; if none exists,
            // System.Activator throws when the first instance is requested, not when the activator
            // is built.
            return (TActivatee)System.Activator.CreateInstance(ActivateeType, MetaData);
        }
        #endregion

        #region Public Properties
        public Type ActivateeType { get; }
        public IBlueprintMetaData MetaData { get; }
        #endregion

        #region Public Methods
        public TActivatee CreateInstance()
        {
            return CreateInstanceCore();
        }
        #endregion

        #region Serializer
        public sealed class Serializer : CompositeSerializer<Activator<TActivatee>>
        {
            protected override void Configure()
            {
                // Only the GUID is stored, registered with InitMode.Constructor.
                RegisterMember<Guid>(0, nameof(_guid), InitMode.Constructor);
            }
        }
        #endregion
    }
}
