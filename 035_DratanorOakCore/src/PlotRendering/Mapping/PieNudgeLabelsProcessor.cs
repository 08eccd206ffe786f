/*
 * Spreads out overlapping outside-placed and manual pie labels by moving them along tangents
 * around the pie centre. Process finds the first full pie gizmo and wraps each qualifying label in
 * a padded PhysicsRect. It then runs Tick up to MaxTicks times, stopping early once the labels
 * settle. Each Tick sums pairwise tangential pushes into each rect's Force, then applies and
 * clears them. Finally, each label is written back into the map with its new bounds, and any label
 * that moved is also pushed out from its line.
 */
using Dratanor.Library.Geometry;
using Dratanor.Library.Extensions;
using System;
using System.Linq;
using System.Numerics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public class PieNudgeLabelsProcessor :  IArrangeMapProcessor
{
	public PieNudgeLabelsProcessor (int maxTicks, float timeStep, float padding = 1.5f)
	{
		MaxTicks = maxTicks;
		TimeStep = timeStep;
		Padding = padding;
	}

	public int MaxTicks { get; }
	public float TimeStep { get; }
	public float Padding { get; }

	/// <summary>
	/// Axis-aligned box kept as centre plus half-sizes; Force accumulates the displacement for the
	/// current tick only.
	/// </summary>
	record struct PhysicsRect (float HalfWidth, float HalfHeight, Vector2 Center, Vector2 Force, bool IsManual)
	{
		/// <summary>
		/// Returns the smaller-axis separation, signed toward other, or zero if the boxes do not
		/// overlap; e.g. half-sizes 2×1 at (0,0) and (3,0) give xOverlap 1 and yOverlap 2, so the
		/// result is (1,0).
		/// </summary>
		public readonly Vector2 OverlapWith (PhysicsRect other)
		{
			var dx = other.Center.X - this.Center.X;
			var xOverlap = this.HalfWidth + other.HalfWidth - Math.Abs (dx);
			if (xOverlap <= 0) return Vector2.Zero;

			var dy = other.Center.Y - this.Center.Y;
			var yOverlap = this.HalfHeight + other.HalfHeight - Math.Abs (dy);
			if (yOverlap <= 0) return Vector2.Zero;

			if (xOverlap < yOverlap) return new Vector2 (dx < 0 ? -xOverlap : xOverlap, 0);
			return new Vector2 (0, dy < 0 ? -yOverlap : yOverlap);
		}
		public static PhysicsRect FromLabel (LabelMapElement label, float inflation)
		{
			// Inflation widens every side by the padding so labels keep a gap between them.
			var halfWidth = (float)label.Bounds.Width / 2 + inflation;
			var halfHeight = (float)label.Bounds.Height / 2 + inflation;
			var center = new Vector2 (
				(float)label.Bounds.X + halfWidth,
				(float)label.Bounds.Y + halfHeight
			);

			return new PhysicsRect (
				HalfWidth: halfWidth,
				HalfHeight: halfHeight,
				Center: center,
				Force: Vector2.Zero,
				IsManual: label.LabelPlacement is Plotting.LabelPlacement.ILabelPlacementManual
			);
		}
		public readonly Rectangle ToRectangle () => new Rectangle (
			this.Center.X - this.HalfWidth,
			this.Center.Y - this.HalfHeight,
			this.HalfWidth * 2,
			this.HalfHeight * 2
		);
	}

	struct LabelDataBundle
	{
		public PhysicsRect Bounds;
		public LabelMapElement Label;
		public bool ShouldPushOut;

		public LabelDataBundle (
			LabelMapElement label,
			PhysicsRect bounds,
			bool shouldPushOut
		) {
			this.Label = label;
			this.Bounds = bounds;
			this.ShouldPushOut = shouldPushOut;
		}
	}

	/// <summary>
	/// Each label takes half the overlap, in opposite directions, projected onto its own tangent
	/// about the pie centre. A label sitting on the centre has no tangent, so the pair is skipped.
	/// </summary>
	static void ApplyTangentialImpulse (ref PhysicsRect labelA, ref PhysicsRect labelB, Vector2 pieCenter, float k = 1)
	{
		var vectorA = labelA.Center - pieCenter;
		var vectorB = labelB.Center - pieCenter;

		var labelALength = vectorA.Length ();
		if (labelALength.IsCloseTo (0)) return;
		var labelBLength = vectorB.Length ();
		if (labelBLength.IsCloseTo (0)) return;

		var tangentA = ClockwiseOrthogonal (vectorA) / labelALength; // unit clockwise tangent
		var tangentB = ClockwiseOrthogonal (vectorB) / labelBLength;

		var overlap = labelA.OverlapWith (labelB);
		if (overlap == Vector2.Zero) return;

		var rawAlongA = Vector2.Dot (-overlap / 2, tangentA); // projection along label A's tangent
		var rawAlongB = Vector2.Dot (overlap / 2, tangentB);

		// Manual labels never move but still push their neighbours.
		if (!labelA.IsManual) labelA.Force += tangentA * (k * rawAlongA);
		if (!labelB.IsManual) labelB.Force += tangentB * (k * rawAlongB);
	}
	static Vector2 ClockwiseOrthogonal (Vector2 v) => new (-v.Y, v.X);

	/// <summary>
	/// Every pair is visited once, so forces from all pairs are summed before any centre moves.
	/// </summary>
	static void Tick (Vector2 pieCenterCoords, ref LabelDataBundle[] labels, ref bool shouldStop)
	{
		for (var i = 0; i < labels.Length; ++i) {
			for (var j = i + 1; j < labels.Length; ++j) {
				ApplyTangentialImpulse (ref labels[i].Bounds, ref labels[j].Bounds, pieCenterCoords, 1);
			}
		}

		// Despite the name, this adds the squared force length of every moving label rather than
		// taking a maximum.
		var maxMovement = 0f;
		for (var i = 0; i < labels.Length; ++i) {
			var bounds = labels[i].Bounds;
			var forceLengthSquared = bounds.Force.LengthSquared ();

			if (!forceLengthSquared.IsCloseTo (0)) {
				maxMovement += forceLengthSquared;

				// Once set, the flag stays true even if later ticks do not move the label.
				labels[i].ShouldPushOut = true;
				var newCenter = bounds.Center + bounds.Force;
				labels[i].Bounds.Center = newCenter;
			}

			// Clearing Force keeps pushes from carrying over into the next tick.
			labels[i].Bounds.Force = Vector2.Zero;
		}

		if (maxMovement < 0.001f) {
			shouldStop = true;
		}
	}

	public IPlotArrangeMap Process (IPlotArrangeMap arrangeMap)
	{
		var pie = arrangeMap.OfType<PieFullGizmoMapElement>().FirstOrDefault();
		Point? gizmoCenter = pie == null ? null : pie.Bounds.Center;
		// Without a pie gizmo there is no centre to rotate around, so the map is returned
		// unchanged.
		if (gizmoCenter is not { } c) return arrangeMap;
		var pieCenterCoords = new Vector2 ((float)c.X, (float)c.Y);

		var labels = arrangeMap.OfType<LabelMapElement> ()
			.Where (x => x.LabelPlacement is Plotting.LabelPlacementOutside || x.LabelPlacement is Plotting.LabelPlacement.ILabelPlacementManual)
			.Select (x => new LabelDataBundle(
				label: x,
				bounds: PhysicsRect.FromLabel(x, Padding),
				shouldPushOut: false
			)).ToArray ();

		var shouldStop = false;
		// MaxTicks caps the work when the labels never settle below the threshold.
		for (var i = 0; i < MaxTicks && !shouldStop; ++i) {
			Tick(pieCenterCoords, ref labels, ref shouldStop);
		}

		foreach (var m in labels)
		{
			var m1 = m;
			// The written bounds come from the padded rect.
			var addy = m1.Label.WithBounds(m1.Bounds.ToRectangle());
			if (m1.ShouldPushOut) {
				addy = addy.PushOutFromLine ();
			}
			arrangeMap = arrangeMap.Replace (m1.Label, addy);
		}

		return arrangeMap;
	}
}
