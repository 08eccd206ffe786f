using Dratanor.Oak.Core;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering
{
	/// <summary>
	/// Represents a collection of points labels within a coordinate system,
	/// through which collision queries and mapped label placement may
	/// be issued.
	/// </summary>
	public class LabelMap : ILabelMap
	{
		/// <summary>
		/// The size of the AABB which will query collisions
		/// between two labels.
		/// </summary>
		private const double c_collisionTolerance = 0.5;

		/// <summary>
		/// The collection of labels.
		/// </summary>
		private readonly List<PositionableLabelPoint> _labels;

		/// <summary>
		/// Initializes a new instance of the <see cref="LabelMap"/> class.
		/// </summary>
		public LabelMap()
		{
			_labels = new List<PositionableLabelPoint>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LabelMap"/> class.
		/// </summary>
		/// <param name="labels">
		/// The labels.
		/// </param>
		public LabelMap(IEnumerable<PositionableLabelPoint> labels)
		{
			_labels = new List<PositionableLabelPoint>(labels);
		}

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.IEnumerator" /> object that can be used to iterate through the collection.
		/// </returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Adds the labels of the specified map to this collection.
		/// </summary>
		/// <param name="map">
		/// The map.
		/// </param>
		public void Add(LabelMap map)
		{
			// Labels are shared, not copied, so both maps then hold the same label instances.
			_labels.AddRange(map._labels);
		}

		/// <summary>
		/// Adds the label to this map.
		/// </summary>
		/// <param name="label">
		/// The label.
		/// </param>
		public void Add(PositionableLabelPoint label)
		{
			_labels.Add(label);
		}

		/// <summary>
		/// Detects whether a label collides with the 
		/// already-stored labels.
		/// </summary>
		/// <param name="label">
		/// The label.
		/// </param>
		/// <returns>
		/// True if the specified label collides; otherwise false.
		/// </returns>
		public bool Collides(PositionableLabelPoint label)
		{
			// The label itself is skipped by reference, so a label already in the map does not
			// collide with itself; an equal but separate instance would still count.
			return _labels
				.Where(x => x != label)
				.Any(x => label.Bounds.CollidesWith(x.Bounds, c_collisionTolerance));
		}

		/// <summary>
		/// Gets the collisions on the specified segment.
		/// </summary>
		/// <param name="startPoint">
		/// The start point.
		/// </param>
		/// <param name="endPoint">
		/// The end point.
		/// </param>
		/// <returns>
		/// The collisions.
		/// </returns>
		public IEnumerable<PositionableLabelPoint> Collisions(Point startPoint, Point endPoint)
		{
			// The segment is tested by its bounding rectangle, so labels near a diagonal segment
			// but off the line itself are also returned.
			var aabb = Rectangle.From(startPoint, endPoint);
			return _labels.Where(x => x.Bounds.CollidesWith(aabb, c_collisionTolerance));
		}

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.
		/// </returns>
		public IEnumerator<PositionableLabelPoint> GetEnumerator()
		{
			return _labels.GetEnumerator();
		}

		/// <summary>
		/// Detects whether a label, moved by the specified offset,
		/// would collide with the already-stored labels.
		/// </summary>
		/// <param name="label">
		/// The label.
		/// </param>
		/// <param name="offset">
		/// The offset.
		/// </param>
		/// <returns>
		/// True if the specified label collides; otherwise false.
		/// </returns>
		public bool WillCollide(PositionableLabelPoint label, Vector offset)
		{
			// Only the moved bounds are tested; the label is not moved and the map is not changed.
			var testBounds = label.Bounds.Offset(offset);
			return _labels
				.Where(x => x != label)
				.Any(x => testBounds.CollidesWith(x.Bounds, c_collisionTolerance));
		}
	}
}
