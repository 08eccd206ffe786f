/*
 * Holds the two enum label placements of the old serialized format so that LabelPlacementMigrator
 * can read them. Its nested serializer fills the get-only properties without running a
 * constructor, registering the internal placement as field 0 and the external placement as field
 * 1.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Foundation.Collections;
using Dratanor.Library;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Oak.Core.Migrators;

[Obsolete("This interface is only kept to support backwards compatibility (migrations).")]
public sealed class LegacyLabelPlacement
	: ILabelPlacementV1
{
	private LegacyLabelPlacement()
	{
		// Required for migrators
	}

	/// <summary>
	/// Gets the chart label's external placement.
	/// </summary>
	public ExternalLabelPlacement ExternalPlacement { get; }

	/// <summary>
	/// Gets the chart label's internal placement.
	/// </summary>
	public InternalLabelPlacement InternalPlacement { get; }

	public sealed class Serializer
		: CompositeSerializer<LegacyLabelPlacement>
	{
		protected override void Configure()
		{
			// The properties have no setters, so their values come only from the members
			// registered below.
			SkipConstructor = true;
			RegisterMember<InternalLabelPlacement>(0u, "InternalPlacement");
			RegisterMember<ExternalLabelPlacement>(1u, "ExternalPlacement");
		}
	}
}
