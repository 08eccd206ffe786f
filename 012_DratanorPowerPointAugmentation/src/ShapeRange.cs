/*
 * Wraps a core shape range and hands out each shape as an augmented object. The indexer and Group
 * build a new object through ObjectBase.CreateObject with the tags synchronizer. Enumeration
 * instead resolves each core shape through the owning object collection. Copy, Cut, Select and the
 * fill pass straight through to the core range.
 */
using System.Collections;
using System.Collections.Generic;
using Dratanor.Foundation;
using Dratanor.Library.Commands;
using Microsoft.Office.Core;
using LibraryShapeRange = Dratanor.PowerPoint.IShapeRange;

namespace Dratanor.PowerPoint.Augmentation
{
	public partial class ShapeRange : IShapeRange
	{
		private readonly LibraryShapeRange _coreShapeRange;
		private readonly InterlockedBoolean _isDisposed;
		private readonly IObjectCollectionInternal _objectCollection;
		private readonly Tags.ITagsSynchronizer _tagsSynchronizer;

		internal ShapeRange(LibraryShapeRange coreShapeRange,
			IObjectCollectionInternal objectCollection, Tags.ITagsSynchronizer tagsSynchronizer)
		{
			_isDisposed = new InterlockedBoolean(false);

			_coreShapeRange = coreShapeRange;
			_objectCollection = objectCollection;
			_tagsSynchronizer = tagsSynchronizer;
		}

		#region IShapeRange overridden

		public int Count => _coreShapeRange.Count;

		public IFillFormat Fill => new FillFormat(_coreShapeRange.Fill);

		/// <summary>
		/// zIndex is zero-based and the core range is one-based, so zIndex 0 reads core item 1.
		/// </summary>
		public IObject this[int zIndex]
			=> ObjectBase.CreateObject(_coreShapeRange[zIndex + 1], _tagsSynchronizer);

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public void Copy() => _coreShapeRange.Copy();

		public void Cut() => _coreShapeRange.Cut();

		public void Dispose()
		{
			// Only a call for which CompareExchangeTo returns false goes on to dispose the core
			// range.
			if (_isDisposed.CompareExchangeTo(true)) return;

			_coreShapeRange.Dispose();
		}

		/// <summary>
		/// The copy shares this range's object collection and tags synchronizer.
		/// </summary>
		public IShapeRange Duplicate()
			=> new ShapeRange(_coreShapeRange.Duplicate(), _objectCollection, _tagsSynchronizer);

		public IEnumerator<IObject> GetEnumerator()
		{
			// Unlike the indexer, items come from the object collection's GetAugmented rather than
			// from a new CreateObject call.
			foreach (var coreShape in _coreShapeRange)
				yield return _objectCollection.GetAugmented(coreShape);
		}

		public IObject Group()
			=> ObjectBase.CreateObject(_coreShapeRange.Group(), _tagsSynchronizer);

		public void Select() => _coreShapeRange.Select();

		/// <summary>
		/// The commands are matched by name, since the two enums need not number them alike.
		/// </summary>
		public void ZOrder(ZOrderCmd command) => _coreShapeRange.ZOrder(command switch
		{
			ZOrderCmd.BringToFront => MsoZOrderCmd.msoBringToFront,
			ZOrderCmd.SendToBack => MsoZOrderCmd.msoSendToBack,
			ZOrderCmd.BringForward => MsoZOrderCmd.msoBringForward,
			ZOrderCmd.SendBackward => MsoZOrderCmd.msoSendBackward,
			ZOrderCmd.BringInFrontOfText => MsoZOrderCmd.msoBringInFrontOfText,
			_ => MsoZOrderCmd.msoSendBehindText
		});
		#endregion
	}
}
