/*
 * A data label collection that never holds a label: Count is zero, and any index into the empty
 * array throws IndexOutOfRangeException.
 */
using Dratanor.Office;
using Dratanor.Office.Augmentation;


namespace Dratanor.PowerPoint.Augmentation
{
	sealed class EmptyDataLabelCollection : IDataLabelCollection
	{
		private static readonly IDataLabel[] s_labels;


		static EmptyDataLabelCollection()
		{
			s_labels = new IDataLabel[0];
		}


		public int Count => 0;


		public IDataLabel this[int index] => s_labels[index];
	}
}
