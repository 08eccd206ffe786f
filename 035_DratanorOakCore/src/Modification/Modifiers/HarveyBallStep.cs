/*
 * Pairs a fraction key with a modable double as an immutable step. The step number comes from the
 * key's numerator and the step count from its denominator. WithKey and WithModableValue build new
 * instances instead of changing this one. Equality and hashing cover the step, the key and the
 * value together, and the nested serializer stores the key and the value as members 0 and 1.
 */
using Dratanor.Library.Serializable.References;
using Dratanor.Serialization.Composites;
using System;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public sealed class HarveyBallStep : IEquatable<HarveyBallStep>, IModifiableObject
{
    public HarveyBallStep(FractionKey key, ModableValue<double> value)
    {
        // Only the value is null-checked; the key is stored as given.
        ModableValue = value ?? throw new ArgumentNullException(nameof(value));
        Key = key;
    }

    public int CurrentStep => (int)Key.Nominator;
    public FractionKey Key { get; }
    public ModableValue<double> ModableValue { get; }
    /// <summary>
    /// Counts one more than the denominator: a key of 2 over 4 gives CurrentStep 2 and TotalSteps
    /// 5.
    /// </summary>
    public int TotalSteps => (int)Key.Denominator + 1;

    public bool Equals(HarveyBallStep? other)
    {
        if (ReferenceEquals(other, this))
            return true;

        if (other is null)
            return false;

        if (CurrentStep != other!.CurrentStep)
            return false;

        if (!Key.Equals(other.Key))
            return false;

        if (!ModableValue.Equals(other.ModableValue))
            return false;

        return true;
    }
    public override bool Equals(object? obj) => ReferenceEquals(obj, this) || (obj is not null && obj is HarveyBallStep modifier && Equals(modifier));
    public override int GetHashCode() => HashCode.Combine(CurrentStep, Key, ModableValue);
    public HarveyBallStep WithKey(FractionKey key) => new(key, ModableValue);
    public HarveyBallStep WithModableValue(ModableValue<double> value)
    {
        if (value is null)
            throw new ArgumentNullException(nameof(value));

        return new HarveyBallStep(Key, value);
    }

    public sealed class Serializer : CompositeSerializer<HarveyBallStep>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<FractionKey>(0, nameof(Key));
            RegisterMember<ModableValue<double>>(1, nameof(ModableValue));
        }
    }
}
