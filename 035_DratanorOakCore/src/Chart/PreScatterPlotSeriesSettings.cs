using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// The settings of one scatter point before grouping: the name of the group it joins. An empty
/// name joins the group of the point before it.
/// </summary>
public sealed class PreScatterPlotSeriesSettings(Text groupName) : IPlotSeriesSettings
{
    public Text GroupName { get; } = groupName;

    public bool Equals(IPlotSeriesSettings? other)
        => ReferenceEquals(this, other) || other is PreScatterPlotSeriesSettings settings && GroupName.ToPlainText() == settings.GroupName.ToPlainText();

    public override bool Equals(object? obj) => obj is IPlotSeriesSettings other && Equals(other);

    public override int GetHashCode() => GroupName.ToPlainText().GetHashCode();

    public sealed class Serializer : CompositeSerializer<PreScatterPlotSeriesSettings>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<Text>(0, nameof(GroupName));
        }
    }
}
