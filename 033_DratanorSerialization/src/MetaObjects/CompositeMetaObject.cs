/*
 * Lazily builds and caches one instance of a composite type from its MetaMessage through a
 * CompositeSerializer. It migrates the message, creates the instance or takes the given one, then
 * initializes it and runs the after-deserialization callback. The instance is cached and marked
 * valid before Initialize, so references back to this object made during initialization receive
 * the partly built instance instead of recursing. A re-entrant call during creation itself means a
 * cycle, and it throws.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Serialization.Composites;
using Dratanor.Serialization.References;

namespace Dratanor.Serialization.MetaObjects;

internal sealed class CompositeMetaObject<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)] TClass> : IMetaObject
{
    private readonly DeserializationBudget? _budget;
    private readonly MetaMessage _message;
    private readonly CompositeSerializer<TClass> _serializer;

    private bool _instanceIsValid;
    private TClass _instance;
    private bool _isCreatingInstance = false;

    public CompositeMetaObject(CompositeSerializer<TClass> serializer, MetaMessage message, DeserializationBudget? budget)
    {
        ArgumentNullException.ThrowIfNull(serializer);
        ArgumentNullException.ThrowIfNull(message);

        _serializer = serializer;
        _message = message;
        _budget = budget;
    }

    /// <inheritdoc />
    public object GetValue(object? currentValue = null)
    {
        if (_instanceIsValid)
        {
            return _instance;
        }

        if (_isCreatingInstance)
        {
            throw new SerializationException(
                $"Could not deserialize the type '{GetType()}'. " +
                $"'{nameof(GetValue)} was called multiple times during construction of the instance, probably due to a circular reference.'");
        }

        // The optional budget brackets the whole materialization.
        _budget?.EnterMaterialization();
        try
        {
            _isCreatingInstance = true;
            _serializer.MigrateMessage(_message);
            _instance = currentValue != null ? (TClass)currentValue : _serializer.CreateInstance(_message);
            _instanceIsValid = true;
            _isCreatingInstance = false;

            _instance = _serializer.Initialize(_instance, _message);
            _instance = _serializer.RunCallbackAfterDeserialization(_instance);

            return _instance;
        }
        finally
        {
            // Exit runs in finally, so the budget is released even when construction throws.
            _budget?.ExitMaterialization();
        }
    }
}
