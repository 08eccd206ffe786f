/*
 * Base for objects built from a blueprint: each instance keeps the blueprint metadata it was
 * created from, plus its own name-and-icon metadata seeded from that blueprint. Deletion runs once
 * through the explicit IDeletable.Delete. Delete marks the object pending, lets subclasses release
 * resources in CleanUpBeforeDelete, then raises Deleted. The nested serializer stores only the two
 * metadata fields and skips the constructor when loading.
 */
using System;
using System.Collections.Generic;
using Dratanor.Events;
using Dratanor.Library.Collections.Mutation;
using Dratanor.Library.Serializable.Meta;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Dynamic.Activation
{
    public abstract class Activatee : IDeletable, IHaveMetaData, IPropertyProvider
    {
        #region Constructors
        /// <summary>
        /// Activator's default CreateInstanceCore calls a constructor with exactly this one
        /// metadata argument, so derived types need one that accepts it and passes it on.
        /// </summary>
        protected Activatee(IBlueprintMetaData blueprintMetaData)
        {
            if (blueprintMetaData == null)
            {
                throw new ArgumentNullException(nameof(blueprintMetaData));
            }
            _blueprintMetaData = blueprintMetaData;
            // Built once from the blueprint's name and icon as a separate object, so this
            // instance's metadata is not the blueprint object itself.
            _metaData = new MetaData(blueprintMetaData.Name, blueprintMetaData.Icon);
        }
        #endregion

        #region Private Fields
        private readonly IBlueprintMetaData _blueprintMetaData;
        private readonly IMetaData _metaData;

        private EventSource<object, EventArgs> _deletedSource;
        private bool _pendingDelete;
        #endregion

        #region Private Methods
        #endregion

        #region Protected Properties
        /// <summary>
        /// True from the moment Delete starts, including while CleanUpBeforeDelete and Deleted
        /// handlers run.
        /// </summary>
        protected bool PendingDelete
        {
            get { return _pendingDelete; }
        }
        #endregion

        #region Protected Methods
        #endregion

        #region Public Properties
        public IMetaData MetaData
        {
            get { return _metaData; }
        }
        /// <summary>
        /// Forwards to the blueprint, so this lists the blueprint's property definitions, not
        /// values; read a value with EditableProperty.GetValue passing this object.
        /// </summary>
        public IList<EditableProperty> Properties
        {
            get { return _blueprintMetaData.Properties; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Called by Delete after the pending flag is set and before Deleted is raised; override to
        /// release resources before handlers see the deletion.
        /// </summary>
        protected virtual void CleanUpBeforeDelete()
        {
            // default no-op
        }
        #endregion

        #region Events/Delegates
        #endregion

        #region Operators
        #endregion

        #region Interface Implementations
        IEvent<object, EventArgs> IDeletable.Deleted
        {
            get { return _deletedSource.Get(); }
        }

        void IDeletable.Delete()
        {
            // A second call throws, so Deleted is raised at most once per object.
            if (_pendingDelete)
            {
                throw new InvalidOperationException("The object has already been deleted.");
            }
            // Set before cleanup so a Delete called again from cleanup code or from a Deleted
            // handler throws instead of repeating the sequence.
            _pendingDelete = true;

            CleanUpBeforeDelete();
            _deletedSource.Raise(this, EventArgs.Empty);
        }
        #endregion

        #region Serializer
        public sealed class Serializer : CompositeSerializer<Activatee>
        {
            #region Protected Methods
            protected override void Configure()
            {
                // On load the constructor's null check and metadata construction do not run; the
                // fields come from the message instead.
                SkipConstructor = true;

                // Indices 0 and 1 identify the fields in the stored message, so existing data
                // depends on them staying the same.
                RegisterMember<IBlueprintMetaData>(0, nameof(_blueprintMetaData));
                RegisterMember<IMetaData>(1, nameof(_metaData));
            }
            #endregion
        }
        #endregion
    }
}
