/*
 * Presents the core font list as augmented Font wrappers held by a SyncedCollection, which creates
 * one Font per core font. Count and enumeration are both taken from that synced collection.
 */
using System.Collections;
using System.Collections.Generic;
using Dratanor.Office;
using Dratanor.Office.Augmentation;


#pragma warning disable 1591


namespace Dratanor.PowerPoint.Augmentation
{
	sealed class FontCollection : IFontCollection
	{
		private readonly SyncedCollection<PowerPoint.IFont, Font>	_collection;

		internal FontCollection(System.Func<Dratanor.PowerPoint.IFontCollection> coreFonts)
		{
			_collection = new SyncedCollection<PowerPoint.IFont, Font>(coreFonts, f => new Font(f));
		}


		public int Count => _collection.Count;


		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}


		public IEnumerator<IFont> GetEnumerator()
		{
			return _collection.GetEnumerator();
		}
	}
}
