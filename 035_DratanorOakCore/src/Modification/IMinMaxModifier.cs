/*
 * Modifier exposing ModableValue minimum and maximum bounds; both With methods return an
 * IMinMaxModifier, and callers go on with that returned instance.
 */
namespace Dratanor.Oak.Core.Modification;

using Dratanor.Data.Infrastructure;

public interface IMinMaxModifier : IModifier
{
    ModableValue<double> Max { get; }
    ModableValue<double> Min { get; }

    IMinMaxModifier WithMax(ModableValue<double> value);
    IMinMaxModifier WithMin(ModableValue<double> value);
}
