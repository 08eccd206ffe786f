/*
 * Defines the static customization targets that pick out parts of a chart by syntax-tree
 * selection: gantt axis labels and their granularity levels, gantt bars, brackets, milestones and
 * processes with their labels or shades, graphics mode, gridlines for a direction, legend labels
 * and graphics under a modifier. Each target builds an ISyntaxNodeSelector from its key, compares
 * by value so equal targets can stand in for one another in hashed collections, and answers
 * IsSubsetOf to say whether another target already covers everything it selects. A nested
 * Serializer per type registers the key members by index and name so the target can be stored and
 * read back.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Migrators;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// Keyless target: every instance selects the same nodes, so all instances compare equal and share
/// one constant hash code.
/// </summary>
public sealed class GanttAxisLabelCustomizationTarget : IStaticCustomizationTarget
{
	/// <summary>
	/// Any other GanttAxisLabelCustomizationTarget counts as equal; the reference and null checks
	/// only settle the cheap cases early.
	/// </summary>
	public bool Equals(IStaticCustomizationTarget other)
	{
		if (other == this)
		{
			return true;
		}

		if (other is null)
		{
			return false;
		}

		return other is GanttAxisLabelCustomizationTarget;
	}

	/// <summary>
	/// Falls back to the interface overload after a reference check, a null check and a cast, so
	/// object-based lookups such as dictionary keys agree with the typed Equals; non-target objects
	/// are unequal.
	/// </summary>
	public override bool Equals(object? obj)
	{
		if (obj == this)
		{
			return true;
		}

		if (obj is null)
		{
			return false;
		}

		if (obj is not IStaticCustomizationTarget other)
		{
			return false;
		}

		return Equals(other);
	}

	/// <summary>
	/// The hash is constant because Equals ignores instance state, which keeps equal instances
	/// hashing alike.
	/// </summary>
	public override int GetHashCode() => -271116732;

	/// <summary>
	/// Combines text-flow annotation descendants with date-axis annotation descendants, so axis
	/// labels are the text nodes found under date axes.
	/// </summary>
	public ISyntaxNodeSelector GetSelector()
		=> new AllSelector(new DescendantsOfSelector(new AnnotationTypeSelector<TextFlowSyntaxAnnotation>()), new DescendantsOfSelector(new AnnotationTypeSelector<DateAxisAnnotation>()));

	/// <summary>
	/// Only another axis-label target contains this one; the per-granularity target selects fewer
	/// nodes and so does not.
	/// </summary>
	public bool IsSubsetOf(IStaticCustomizationTarget target)
	{
		if (target is GanttAxisLabelCustomizationTarget _)
		{
			return true;
		}

		return false;
	}

	public sealed class Serializer : CompositeSerializer<GanttAxisLabelCustomizationTarget>
	{
		protected override void Configure()
		{
			// No members are registered, since an instance carries no state to store.
			SkipConstructor = true;
		}
	}
}

/// <summary>
/// Narrows the axis-label target to labels of a single DateAxisLevel; equality, hashing and
/// selection all depend on Granularity alone.
/// </summary>
public sealed class GanttAxisLabelGranularityCustomizationTarget : IStaticCustomizationTarget
{
	public GanttAxisLabelGranularityCustomizationTarget(DateAxisLevel level)
	{
		Granularity = level;
	}

	public DateAxisLevel Granularity { get; }

	public bool Equals(IStaticCustomizationTarget other)
	{
		if (other == this)
		{
			return true;
		}

		if (other is null)
		{
			return false;
		}

		if (other is not GanttAxisLabelGranularityCustomizationTarget o)
		{
			return false;
		}

		return o.Granularity.Equals(Granularity);
	}

	public override bool Equals(object? obj)
	{
		if (obj == this)
		{
			return true;
		}

		if (obj is null)
		{
			return false;
		}

		if (obj is not IStaticCustomizationTarget other)
		{
			return false;
		}

		return Equals(other);
	}

	/// <summary>
	/// Adding the level's hash to a fixed seed keeps targets with the same Granularity hashing
	/// alike, matching Equals.
	/// </summary>
	public override int GetHashCode() => 164890479 + Granularity.GetHashCode();

	/// <summary>
	/// LabelLevelSelector picks the axis level, and DescendantsOfSelector widens that to the nodes
	/// beneath it.
	/// </summary>
	public ISyntaxNodeSelector GetSelector()
		=> new DescendantsOfSelector(new LabelLevelSelector(Granularity));

	/// <summary>
	/// Contained both by the general axis-label target, which covers every level, and by a target
	/// for the same level.
	/// </summary>
	public bool IsSubsetOf(IStaticCustomizationTarget target)
		=> target is GanttAxisLabelCustomizationTarget || target is GanttAxisLabelGranularityCustomizationTarget o && o.Granularity.Equals(Granularity);

	public sealed class Serializer : CompositeSerializer<GanttAxisLabelGranularityCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			// Slot 0 is an int member kept for older stored data and slot 1 holds the current
			// Granularity value; the indexes here must stay in step with the ones passed in
			// Migrate.
			RegisterMigration<int>(0);
			RegisterMember<DateAxisLevel>(1, "Granularity");
		}

		protected override void Migrate(IMigrationMessage message)
		{
			// Hands the old slot 0 and the new slot 1 to the axis-level migrator, which fills
			// Granularity from the older granularity enum value.
			AxisLevelMigrator.MigrateFromOldDateGranularityEnum(message, 0, 1);
		}
	}
}

/// <summary>
/// Selects one gantt bar by its GanttBarKey; two targets are equal when their keys are equal.
/// </summary>
public sealed class GanttBarCustomizationTarget : IStaticCustomizationTarget
{
	public GanttBarCustomizationTarget(GanttBarKey barKey)
	{
		BarKey = barKey;
	}

	public GanttBarKey BarKey { get; }

	public bool Equals(IStaticCustomizationTarget other)
	{
		if (other == this)
		{
			return true;
		}

		if (other is null)
		{
			return false;
		}

		if (other is not GanttBarCustomizationTarget o)
		{
			return false;
		}

		return BarKey.Equals(o.BarKey);
	}

	public override bool Equals(object? obj)
	{
		if (obj == this)
		{
			return true;
		}

		if (obj is null)
		{
			return false;
		}

		if (obj is not IStaticCustomizationTarget other)
		{
			return false;
		}

		return Equals(other);
	}

	/// <summary>
	/// The fixed seed plus the key's hash ties the hash to BarKey, which is the only value Equals
	/// compares.
	/// </summary>
	public override int GetHashCode() => 1399719117 + BarKey.GetHashCode();

	public ISyntaxNodeSelector GetSelector()
		=> new GanttBarSelector(BarKey);

	/// <summary>
	/// Reports no containment for any target, itself or an equal bar target included, so callers
	/// get no subset match from a bar target.
	/// </summary>
	public bool IsSubsetOf(IStaticCustomizationTarget target) => false;

	public sealed class Serializer : CompositeSerializer<GanttBarCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			// BarKey is stored under index 0 with its property name; renaming or renumbering it
			// changes which stored value fills the property.
			RegisterMember<GanttBarKey>(0, "BarKey");
		}
	}
}

/// <summary>
/// Targets all gantt bar label annotations for a specific bar.
/// </summary>
public sealed class GanttBarLabelCustomizationTarget : IStaticCustomizationTarget
{
	public GanttBarLabelCustomizationTarget(GanttBarKey barKey)
	{
		BarKey = barKey;
	}

	public GanttBarKey BarKey { get; }

	public bool Equals(IStaticCustomizationTarget other)
	{
		if (other == this)
		{
			return true;
		}

		if (other is null)
		{
			return false;
		}

		if (other is not GanttBarLabelCustomizationTarget o)
		{
			return false;
		}

		return o.BarKey == BarKey;
	}

	public override bool Equals(object? obj)
	{
		if (obj == this)
		{
			return true;
		}

		if (obj is null)
		{
			return false;
		}

		if (obj is not IStaticCustomizationTarget other)
		{
			return false;
		}

		return Equals(other);
	}

	public override int GetHashCode() => 1749066324 + BarKey.GetHashCode();

	/// <summary>
	/// Pairs the bar-label annotation type with the descendants of the bar picked by BarKey,
	/// limiting labels to those under that one bar.
	/// </summary>
	public ISyntaxNodeSelector GetSelector()
		=> new AllSelector(new AnnotationTypeSelector<GanttBarLabelAnnotation>(),
			new DescendantsOfSelector(new GanttBarSelector(BarKey)));

	/// <summary>
	/// Only a label target for the same bar contains this one; the bar target itself is not treated
	/// as covering its labels.
	/// </summary>
	public bool IsSubsetOf(IStaticCustomizationTarget target)
		=> target is GanttBarLabelCustomizationTarget o && o.BarKey == BarKey;

	public sealed class Serializer : CompositeSerializer<GanttBarLabelCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<GanttBarKey>(0, "BarKey");
		}
	}
}

/// <summary>
/// Targets a specific gantt bracket.
/// </summary>
public sealed class GanttBracketCustomizationTarget : IStaticCustomizationTarget
{
	public GanttBracketCustomizationTarget(GanttBracketKey key)
	{
		Key = key;
	}

	public GanttBracketKey Key { get; }

	public bool Equals(IStaticCustomizationTarget other)
	{
		if (other == this)
		{
			return true;
		}

		if (other is null)
		{
			return false;
		}

		if (other is not GanttBracketCustomizationTarget o)
		{
			return false;
		}

		return o.Key == Key;
	}

	public override bool Equals(object? obj)
	{
		if (obj == this)
		{
			return true;
		}

		if (obj is null)
		{
			return false;
		}

		if (obj is not IStaticCustomizationTarget other)
		{
			return false;
		}

		return Equals(other);
	}

	/// <summary>
	/// The seed is shared with the bracket label and shade targets, so equal keys give equal hashes
	/// across those types; Equals still tells them apart by type.
	/// </summary>
	public override int GetHashCode() => 990326508 + Key.GetHashCode();

	public ISyntaxNodeSelector GetSelector()
		=> new GanttBracketSelector(Key);

	public bool IsSubsetOf(IStaticCustomizationTarget target)
		=> target is GanttBracketCustomizationTarget o && o.Key == Key;

	public sealed class Serializer : CompositeSerializer<GanttBracketCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<GanttBracketKey>(0, "Key");
		}
	}
}

/// <summary>
/// Targets all bracket label annotations for a specific bracket.
/// </summary>
public sealed class GanttBracketLabelCustomizationTarget : IStaticCustomizationTarget
{
	public GanttBracketLabelCustomizationTarget(GanttBracketKey key)
	{
		Key = key;
	}

	public GanttBracketKey Key { get; }

	public bool Equals(IStaticCustomizationTarget other)
	{
		if (other == this)
		{
			return true;
		}

		if (other is null)
		{
			return false;
		}

		if (other is not GanttBracketLabelCustomizationTarget o)
		{
			return false;
		}

		return o.Key == Key;
	}

	public override bool Equals(object? obj)
	{
		if (obj == this)
		{
			return true;
		}

		if (obj is null)
		{
			return false;
		}

		if (obj is not IStaticCustomizationTarget other)
		{
			return false;
		}

		return Equals(other);
	}

	public override int GetHashCode() => 990326508 + Key.GetHashCode();

	/// <summary>
	/// Same shape as the bar-label selector: bracket-label annotations combined with the nodes
	/// under the bracket picked by Key.
	/// </summary>
	public ISyntaxNodeSelector GetSelector()
		=> new AllSelector(new AnnotationTypeSelector<GanttBracketLabelAnnotation>(),
			new DescendantsOfSelector(new GanttBracketSelector(Key)));

	public bool IsSubsetOf(IStaticCustomizationTarget target)
		=> target is GanttBracketLabelCustomizationTarget o && o.Key == Key;

	public sealed class Serializer : CompositeSerializer<GanttBracketLabelCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<GanttBracketKey>(0, "Key");
		}
	}
}

/// <summary>
/// Targets shade annotations for a specific bracket.
/// </summary>
public sealed class GanttBracketShadeCustomizationTarget : IStaticCustomizationTarget
{
	public GanttBracketShadeCustomizationTarget(GanttBracketKey key)
	{
		Key = key;
	}

	public GanttBracketKey Key { get; }

	public bool Equals(IStaticCustomizationTarget other)
	{
		if (other == this)
		{
			return true;
		}

		if (other is null)
		{
			return false;
		}

		if (other is not GanttBracketShadeCustomizationTarget o)
		{
			return false;
		}

		return o.Key == Key;
	}

	public override bool Equals(object? obj)
	{
		if (obj == this)
		{
			return true;
		}

		if (obj is null)
		{
			return false;
		}

		if (obj is not IStaticCustomizationTarget other)
		{
			return false;
		}

		return Equals(other);
	}

	public override int GetHashCode() => 990326508 + Key.GetHashCode();

	/// <summary>
	/// Unlike the label target, the shade annotation selector is wrapped in DescendantsOfSelector
	/// before being combined with the nodes under the bracket.
	/// </summary>
	public ISyntaxNodeSelector GetSelector()
		=> new AllSelector(new DescendantsOfSelector(new AnnotationTypeSelector<GanttBracketShadeAnnotation>()),
			new DescendantsOfSelector(new GanttBracketSelector(Key)));

	/// <summary>
	/// Containment is limited to shade targets for the same bracket; the bracket and bracket-label
	/// targets do not count.
	/// </summary>
	public bool IsSubsetOf(IStaticCustomizationTarget target)
		=> target is GanttBracketShadeCustomizationTarget o && o.Key == Key;

	public sealed class Serializer : CompositeSerializer<GanttBracketShadeCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<GanttBracketKey>(0, "Key");
		}
	}
}

/// <summary>
/// Targets a specific milestone.
/// </summary>
public sealed class GanttMilestoneCustomizationTarget : IStaticCustomizationTarget
{
	public GanttMilestoneCustomizationTarget(GanttMilestoneKey milestoneKey)
	{
		MilestoneKey = milestoneKey;
	}

	public GanttMilestoneKey MilestoneKey { get; }

	public bool Equals(IStaticCustomizationTarget other)
	{
		if (other == this)
		{
			return true;
		}

		if (other is null)
		{
			return false;
		}

		if (other is not GanttMilestoneCustomizationTarget o)
		{
			return false;
		}

		return o.MilestoneKey == MilestoneKey;
	}

	public override bool Equals(object? obj)
	{
		if (obj == this)
		{
			return true;
		}

		if (obj is null)
		{
			return false;
		}

		if (obj is not IStaticCustomizationTarget other)
		{
			return false;
		}

		return Equals(other);
	}

	/// <summary>
	/// Shares its seed with the bar-label target; Equals still separates the two by type, so only
	/// bucket placement is shared.
	/// </summary>
	public override int GetHashCode() => 1749066324 + MilestoneKey.GetHashCode();

	public ISyntaxNodeSelector GetSelector()
		=> new GanttMilestoneSelector(MilestoneKey);

	public bool IsSubsetOf(IStaticCustomizationTarget target)
		=> target is GanttMilestoneCustomizationTarget o && o.MilestoneKey == MilestoneKey;

	public sealed class Serializer : CompositeSerializer<GanttMilestoneCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<GanttMilestoneKey>(0, "MilestoneKey");
		}
	}
}

/// <summary>
/// Targets milestone label annotations for a specific milestone.
/// </summary>
public sealed class GanttMilestoneLabelCustomizationTarget : IStaticCustomizationTarget
{
	public GanttMilestoneLabelCustomizationTarget(GanttMilestoneKey milestoneKey)
	{
		MilestoneKey = milestoneKey;
	}

	public GanttMilestoneKey MilestoneKey { get; }

	public bool Equals(IStaticCustomizationTarget other)
	{
		if (other == this)
		{
			return true;
		}

		if (other is null)
		{
			return false;
		}

		if (other is not GanttMilestoneLabelCustomizationTarget o)
		{
			return false;
		}

		return o.MilestoneKey == MilestoneKey;
	}

	public override bool Equals(object? obj)
	{
		if (obj == this)
		{
			return true;
		}

		if (obj is null)
		{
			return false;
		}

		if (obj is not IStaticCustomizationTarget other)
		{
			return false;
		}

		return Equals(other);
	}

	public override int GetHashCode() => 1749066324 + MilestoneKey.GetHashCode();

	/// <summary>
	/// Milestone-label annotations combined with the nodes under the milestone picked by
	/// MilestoneKey.
	/// </summary>
	public ISyntaxNodeSelector GetSelector()
		=> new AllSelector(new AnnotationTypeSelector<GanttMilestoneLabelAnnotation>(),
			new DescendantsOfSelector(new GanttMilestoneSelector(MilestoneKey)));

	public bool IsSubsetOf(IStaticCustomizationTarget target)
		=> target is GanttMilestoneLabelCustomizationTarget o && o.MilestoneKey == MilestoneKey;

	public sealed class Serializer : CompositeSerializer<GanttMilestoneLabelCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<GanttMilestoneKey>(0, "MilestoneKey");
		}
	}
}

/// <summary>
/// Selects one gantt process by its GanttProcessKey, with equality and hashing based on that key
/// alone.
/// </summary>
public sealed class GanttProcessCustomizationTarget : IStaticCustomizationTarget
{
	public GanttProcessCustomizationTarget(GanttProcessKey processKey)
	{
		ProcessKey = processKey;
	}

	public GanttProcessKey ProcessKey { get; }

	public bool Equals(IStaticCustomizationTarget other)
	{
		if (other == this)
		{
			return true;
		}

		if (other is null)
		{
			return false;
		}

		if (other is not GanttProcessCustomizationTarget o)
		{
			return false;
		}

		return ProcessKey.Equals(o.ProcessKey);
	}

	public override bool Equals(object? obj)
	{
		if (obj == this)
		{
			return true;
		}

		if (obj is null)
		{
			return false;
		}

		if (obj is not IStaticCustomizationTarget other)
		{
			return false;
		}

		return Equals(other);
	}

	public override int GetHashCode() => -1846082791 + ProcessKey.GetHashCode();

	public ISyntaxNodeSelector GetSelector()
		=> new GanttProcessSelector(ProcessKey);

	/// <summary>
	/// Like the bar target, answers false for every target passed in.
	/// </summary>
	public bool IsSubsetOf(IStaticCustomizationTarget target) => false;

	/// <summary>
	/// Returns a fresh target for the given key; ProcessKey has no setter, so this instance keeps
	/// its own key.
	/// </summary>
	public GanttProcessCustomizationTarget WithKey(GanttProcessKey key) => new(key);

	public sealed class Serializer : CompositeSerializer<GanttProcessCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<GanttProcessKey>(0, "ProcessKey");
		}
	}
}

/// <summary>
/// Targets all process label annotations for a specific process.
/// </summary>
public sealed class GanttProcessLabelCustomizationTarget : IStaticCustomizationTarget
{
	public GanttProcessLabelCustomizationTarget(GanttProcessKey processKey)
	{
		ProcessKey = processKey;
	}

	public GanttProcessKey ProcessKey { get; }

	public bool Equals(IStaticCustomizationTarget other)
	{
		if (other == this)
		{
			return true;
		}

		if (other is null)
		{
			return false;
		}

		if (other is not GanttProcessLabelCustomizationTarget o)
		{
			return false;
		}

		return o.ProcessKey == ProcessKey;
	}

	public override bool Equals(object? obj)
	{
		if (obj == this)
		{
			return true;
		}

		if (obj is null)
		{
			return false;
		}

		if (obj is not IStaticCustomizationTarget other)
		{
			return false;
		}

		return Equals(other);
	}

	public override int GetHashCode() => -1846082791 + ProcessKey.GetHashCode();

	/// <summary>
	/// Process-label annotations combined with the nodes under the process picked by ProcessKey.
	/// </summary>
	public ISyntaxNodeSelector GetSelector()
		=> new AllSelector(new AnnotationTypeSelector<GanttProcessLabelAnnotation>(),
			new DescendantsOfSelector(new GanttProcessSelector(ProcessKey)));

	public bool IsSubsetOf(IStaticCustomizationTarget target)
		=> target is GanttProcessLabelCustomizationTarget o && o.ProcessKey == ProcessKey;

	public sealed class Serializer : CompositeSerializer<GanttProcessLabelCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<GanttProcessKey>(0, "ProcessKey");
		}
	}
}

/// <summary>
/// Keyless target for graphics-mode nodes; instances come only from Create because the constructor
/// is private.
/// </summary>
public sealed class GraphicsCustomizationTarget : IStaticCustomizationTarget
{
	public static GraphicsCustomizationTarget Create()
	{
		return new GraphicsCustomizationTarget();
	}

	private GraphicsCustomizationTarget()
	{
	}

	/// <summary>
	/// Every instance is interchangeable, so this overload returns true without looking at its
	/// argument.
	/// </summary>
	public bool Equals(GraphicsCustomizationTarget other)
	{
		return true;
	}

	public bool Equals(IStaticCustomizationTarget other)
	{
		return other is GraphicsCustomizationTarget;
	}

	/// <summary>
	/// A type test alone decides equality here, with no reference shortcut, matching the interface
	/// overload and the constant hash.
	/// </summary>
	public override bool Equals(object other)
	{
		return other is GraphicsCustomizationTarget;
	}

	public override int GetHashCode()
	{
		return 165487;
	}

	public ISyntaxNodeSelector GetSelector()
	{
		return new GraphicsModeSelector();
	}

	/// <summary>
	/// Contained only by another graphics target; ModifierGraphicsCustomizationTarget narrows this
	/// target, not the reverse.
	/// </summary>
	public bool IsSubsetOf(IStaticCustomizationTarget target)
	{
		return target is GraphicsCustomizationTarget;
	}

	public sealed class Serializer : CompositeSerializer<GraphicsCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
		}
	}
}

/// <summary>
/// Selects gridlines for one ChartDirection; Direction is the only value compared, hashed and
/// stored.
/// </summary>
public sealed class GridlineForDirectionCustomizationTarget : IStaticCustomizationTarget
{
	public GridlineForDirectionCustomizationTarget(ChartDirection direction)
	{
		Direction = direction;
	}

	public ChartDirection Direction { get; }

	public bool Equals(IStaticCustomizationTarget other)
	{
		if (other == this)
		{
			return true;
		}

		if (other is null)
		{
			return false;
		}

		// A non-gridline target yields false through the conditional rather than a separate type
		// check.
		return other is GridlineForDirectionCustomizationTarget o ? o.Direction == Direction : false;
	}

	public override bool Equals(object? obj)
	{
		if (obj == this)
		{
			return true;
		}

		if (obj is null)
		{
			return false;
		}

		if (obj is not IStaticCustomizationTarget other)
		{
			return false;
		}

		return Equals(other);
	}

	public override int GetHashCode()
	{
		// HashCode.Combine over the single Direction value keeps the hash in line with Equals.
		return HashCode.Combine(Direction);
	}

	public ISyntaxNodeSelector GetSelector()
	{
		return new GridlineSelector(Direction);
	}

	public bool IsSubsetOf(IStaticCustomizationTarget target)
	{
		return target is GridlineForDirectionCustomizationTarget o && o.Direction == Direction;
	}

	public sealed class Serializer : CompositeSerializer<GridlineForDirectionCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<ChartDirection>(0, "Direction");
		}
	}
}

/// <summary>
/// Keyless target for legend series annotations, with equality on type alone and a constant hash.
/// </summary>
public sealed class LegendLabelsCustomizationTarget : IStaticCustomizationTarget
{
	public bool Equals(IStaticCustomizationTarget other)
	{
		if (other == this)
		{
			return true;
		}

		if (other is null)
		{
			return false;
		}

		if (other is LegendLabelsCustomizationTarget _)
		{
			return true;
		}

		return false;
	}

	public override bool Equals(object? obj)
	{
		if (obj == this)
		{
			return true;
		}

		if (obj is null)
		{
			return false;
		}

		if (obj is not IStaticCustomizationTarget other)
		{
			return false;
		}

		return Equals(other);
	}

	public override int GetHashCode() => -356088729;

	/// <summary>
	/// Matches LegendSeriesAnnotation nodes directly, with no descendant step.
	/// </summary>
	public ISyntaxNodeSelector GetSelector()
		=> new AnnotationTypeSelector<LegendSeriesAnnotation>();

	/// <summary>
	/// Contained by AllLabelsCustomizationTarget as well as by another legend-labels target.
	/// </summary>
	public bool IsSubsetOf(IStaticCustomizationTarget target)
	{
		if (target is AllLabelsCustomizationTarget _)
		{
			return true;
		}

		if (target is LegendLabelsCustomizationTarget _)
		{
			return true;
		}

		return false;
	}

	public sealed class Serializer : CompositeSerializer<LegendLabelsCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
		}
	}
}

/// <summary>
/// Graphics-mode nodes limited to those under the owner of one modifier; ModifierKey drives
/// selection, equality and hashing.
/// </summary>
public sealed class ModifierGraphicsCustomizationTarget : IStaticCustomizationTarget
{
	public ModifierKey ModifierKey { get; }

	public ModifierGraphicsCustomizationTarget(ModifierKey modifierKey)
	{
		ModifierKey = modifierKey;
	}

	/// <summary>
	/// GraphicsModeSelector is combined with the descendants of the node owning ModifierKey.
	/// </summary>
	public ISyntaxNodeSelector GetSelector() => new AllSelector(
		new GraphicsModeSelector(),
		new DescendantsOfSelector(new ModifierOwnerSelector(ModifierKey)));

	/// <summary>
	/// A plain graphics target covers this one because it selects graphics mode without the
	/// modifier limit; a target for the same modifier also covers it.
	/// </summary>
	public bool IsSubsetOf(IStaticCustomizationTarget target)
	{
		return target switch
		{
			GraphicsCustomizationTarget _ => true,
			ModifierGraphicsCustomizationTarget mg => ModifierKey.Equals(mg.ModifierKey),
			_ => false
		};
	}

	/// <summary>
	/// There is no reference or null shortcut; a null or differently typed argument fails the
	/// pattern match and yields false.
	/// </summary>
	public bool Equals(IStaticCustomizationTarget other)
	{
		if (other is ModifierGraphicsCustomizationTarget mg)
		{
			return ModifierKey.Equals(mg.ModifierKey);
		}
		return false;
	}

	public override bool Equals(object? obj)
	{
		if (obj is ModifierGraphicsCustomizationTarget mg)
		{
			return ModifierKey.Equals(mg.ModifierKey);
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Scales the key's hash and adds a constant; for a key hash of 2 the result is 2 × 397 +
		// 849271 = 850065.
		return ModifierKey.GetHashCode() * 397 + 849271;
	}

	public sealed class Serializer : CompositeSerializer<ModifierGraphicsCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			// ModifierKey is stored under index 0 with its property name, the only state this
			// target keeps.
			RegisterMember<ModifierKey>(0, "ModifierKey");
		}
	}
}
