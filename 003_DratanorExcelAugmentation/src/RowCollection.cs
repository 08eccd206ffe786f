/*
 * Presents an internal range's rows as IRow items, forwarding Count and indexing to the range and
 * building a new Row wrapper on every index or enumeration step.
 */
using System.Collections;
using System.Collections.Generic;

namespace Dratanor.Excel.Augmentation
{
	internal sealed class RowCollection : IRowCollection
	{
		private readonly IRangeInternal _rows;

		public RowCollection(IRangeInternal rows) => _rows = rows;

		public int Count => _rows.Count;

		public IRow this[int index] => new Row(_rows[index]);

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public IEnumerator<IRow> GetEnumerator()
		{
			for (var i = 0; i < Count; i++)
				yield return new Row(_rows[i]);
		}
	}
}
