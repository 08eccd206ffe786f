/*
 * Exposes an object's bounds as a read-only rectangle.
 */
using Dratanor.Library.Geometry;
using System.Windows;

namespace Dratanor.Oak.UI.Controls
{
	public interface IBoundsSource
	{
		Rectangle Bounds
		{
			get;
		}
	}
}
