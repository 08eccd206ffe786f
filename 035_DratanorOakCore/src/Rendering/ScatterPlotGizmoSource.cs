/*
 * Keyed by a plot definition key rather than a syntax node path. It holds one point for a scatter
 * plot gizmo, stored as given.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Rendering;

public sealed class ScatterPlotGizmoSource : IGizmoSource
{
	#region Constructors

	public ScatterPlotGizmoSource(PlotDefinitionKey plotDefinitionKey, Point spacePoint)
	{
		PlotDefinitionKey = plotDefinitionKey;
		SpacePoint = spacePoint;
	}

	#endregion Constructors

	#region Properties

	public PlotDefinitionKey PlotDefinitionKey
	{
		get;
	}

	public Point SpacePoint
	{
		get;
	}

	#endregion Properties
}
