/*
 * Wraps the core axis collection and turns each core axis into a new Axis wrapper. GetAxis returns
 * null when the requested type and group combination is not available.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Office.Exceptions;

namespace Dratanor.PowerPoint.Augmentation
{
	internal sealed class AxisCollection : IAxisCollection
	{
		private readonly global::Dratanor.PowerPoint.IAxisCollection _coreAxisCollection;

		public AxisCollection(global::Dratanor.PowerPoint.IAxisCollection coreSeriesCollection)
		{
			_coreAxisCollection = coreSeriesCollection;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IAxis GetAxis(AxisType axisType, AxisGroup axisGroup)
		{
			try
			{
				var seriesX = _coreAxisCollection.Item(axisType, axisGroup);
				return new Axis(seriesX);
			}
			catch (MemberNotAvailableException)
			{
				return null;
			}
		}

		public IEnumerator<IAxis> GetEnumerator()
		{
			// Wrapping is lazy, so each enumeration creates fresh Axis objects instead of reusing
			// earlier ones.
			IEnumerator<IAxis> enumerator = _coreAxisCollection.Select(x => { return new Axis(x); }).GetEnumerator();
			return enumerator;
		}
	}
}
