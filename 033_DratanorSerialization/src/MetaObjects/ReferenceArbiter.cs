/*
 * Stands for one reference key whose data may appear in the stream as a normal object or as a
 * dynamic object, and chooses which of its two meta objects supplies the value. Callers attach
 * each meta object at most once through the Set methods, then pass every matching stream entry to
 * Read, which dispatches on the header kind. Only the first entry read for the reference is kept,
 * and any later entry of either kind is discarded. GetValue prefers the regular meta object when
 * it has been read and falls back to the dynamic one.
 */
using System;
using Dratanor.Serialization.References;

namespace Dratanor.Serialization.MetaObjects;

internal sealed class ReferenceArbiter : IMetaObject
{
    private readonly DeserializationBudget? _budget;
    private DynamicMetaObject? _dynamicMetaObject;
    private ReferenceMetaObject? _regularMetaObject;

    internal ReferenceArbiter(DeserializationBudget? budget)
    {
        _budget = budget;
    }

    internal bool HasDynamicMetaObject => _dynamicMetaObject != null;
    internal bool HasRegularMetaObject => _regularMetaObject != null;

    private void ReadDynamic(IReader reader, IReaderServices services, ObjectHeader header)
    {
        // A dynamic entry cannot be read until SetDynamicMetaObject has attached a target for it.
        if (_dynamicMetaObject == null)
        {
            throw new SerializationException(
                $"Could not read " +
                $"data because no {nameof(DynamicMetaObject)} has been set. Did you forget to call " +
                $"{nameof(SetDynamicMetaObject)}?");
        }

        // Discard the data if the reference has already been read.
        if (_dynamicMetaObject.IsRead || (_regularMetaObject != null && _regularMetaObject.IsRead))
        {
            // The check covers both kinds, so a dynamic entry is also skipped once the regular
            // meta object has been read.
            reader.DiscardObject(header);
            return;
        }

        _dynamicMetaObject.Read(reader, services, header);
    }

    private void ReadRegular(IReader reader, IReaderServices services, ObjectHeader header)
    {
        // A normal entry cannot be read until SetRegularMetaObject has attached a target for it.
        if (_regularMetaObject == null)
        {
            throw new SerializationException(
                $"Could not read data because no {nameof(ReferenceMetaObject)} " +
                $"has been set. Did you forget to call {nameof(SetRegularMetaObject)}?");
        }

        // Discard the data if the reference has already been read.
        if (_regularMetaObject.IsRead || (_dynamicMetaObject != null && _dynamicMetaObject.IsRead))
        {
            reader.DiscardObject(header);
            return;
        }

        _regularMetaObject.Read(reader, services);
    }

    /// <inheritdoc />
    public object GetValue(object currentValue = null)
    {
        // The budget wraps the lookup, and the inner meta object may enter the budget again while
        // it materializes.
        _budget?.EnterMaterialization();

        try
        {
            // Because of the discard rule only one of the two can have been read, so this ordering
            // only matters for choosing which one is checked first.
            if (_regularMetaObject != null && _regularMetaObject.IsRead)
            {
                return _regularMetaObject.GetValue(currentValue);
            }

            if (_dynamicMetaObject != null && _dynamicMetaObject.IsRead)
            {
                return _dynamicMetaObject.GetValue(currentValue);
            }

            // Reached when neither meta object has read any data, for example when the reference
            // was never found in the stream.
            throw new SerializationException(
                $"Cannot fetch data because the reference data has " +
                $"not been read from the stream.");
        }
        finally
        {
            _budget?.ExitMaterialization();
        }
    }

    internal void Read(IReader reader, IReaderServices services, ObjectHeader header)
    {
        switch (header.Kind)
        {
            // A normal entry is read only when a regular meta object has been attached.
            case ObjectKind.Normal:
                ReadRegular(reader, services, header);
                break;
            case ObjectKind.Dynamic:
                ReadDynamic(reader, services, header);
                break;
            // Any other kind, such as Empty, has no data to read through an arbiter and is
            // rejected.
            default:
                throw new SerializationException(
                    $"Could not handle the object kind: " +
                    $"'{header.Kind}'. Expected either '{ObjectKind.Normal}' or '{ObjectKind.Dynamic}'.");
        }
    }

    internal void SetDynamicMetaObject(DynamicMetaObject metaObject)
    {
        // A second call throws even when it passes the same instance as the first.
        if (_dynamicMetaObject != null)
        {
            throw new SerializationException(
                $"Cannot set the meta object " +
                $"because '{_dynamicMetaObject}' is already set as the meta object.");
        }

        _dynamicMetaObject = metaObject ?? throw new ArgumentNullException(nameof(metaObject));
    }

    internal void SetRegularMetaObject(ReferenceMetaObject metaObject)
    {
        // As with the dynamic slot, the regular meta object can be attached only once.
        if (_regularMetaObject != null)
        {
            throw new SerializationException(
                $"Cannot set the meta object " +
                $"because '{_regularMetaObject}' is already set as the meta object.");
        }

        _regularMetaObject = metaObject ?? throw new ArgumentNullException(nameof(metaObject));
    }
}
