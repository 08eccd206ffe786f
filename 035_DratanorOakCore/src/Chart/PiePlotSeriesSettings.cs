/*
 * Holds one per-series pie option, a flag for an exploded slice, as an immutable value that can
 * only be built through Create or WithExploded. Equality and hashing depend only on that flag, and
 * the nested serializer stores it under member id 0.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Chart;

public sealed class PiePlotSeriesSettings : IPlotSeriesSettings
{
    public bool Exploded { get; }

    public sealed class Serializer : CompositeSerializer<PiePlotSeriesSettings>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<bool>(0u, "Exploded");
        }

        public Serializer()
        {
        }
    }

    private PiePlotSeriesSettings(bool exploded)
    {
        Exploded = exploded;
    }

    public static PiePlotSeriesSettings Create(bool exploded)
    {
        return new PiePlotSeriesSettings(exploded);
    }

    public bool Equals(IPlotSeriesSettings other)
    {
        if (ReferenceEquals(other, this))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        // Any other settings type is unequal, even when both describe the same series.
        if (other is not PiePlotSeriesSettings otherSettings)
        {
            return false;
        }

        return Exploded == otherSettings.Exploded;
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(obj, this))
        {
            return true;
        }

        if (obj is null)
        {
            return false;
        }

        // Objects that are not series settings are unequal; the rest go through the typed Equals.
        if (obj is not IPlotSeriesSettings otherSettings)
        {
            return false;
        }

        return Equals(otherSettings);
    }

    public override int GetHashCode()
    {
        var hashCode = -218676970;
        // A fixed seed plus the flag's hash, so exploded and non-exploded settings hash
        // differently.
        hashCode = hashCode + Exploded.GetHashCode();
        return hashCode;
    }

    public PiePlotSeriesSettings WithExploded(bool exploded)
    {
        return new PiePlotSeriesSettings(exploded);
    }
}
