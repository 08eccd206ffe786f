/*
 * Presents an Office CustomXMLParts COM collection as ICustomXmlPartCollection and as an
 * enumerable of ICustomXmlPart. Wrapping goes through one ComSnapshotCollection built from the
 * count, item and wrap callbacks below. Add, SelectById and SelectByNamespace hand raw COM parts
 * to its GetWrapped, and they release the raw reference themselves whenever GetWrapped reports it
 * was not passed back. Enumeration reads from that snapshot collection, and Dispose disposes it
 * before releasing the COM collection.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using MSO = Microsoft.Office.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Dratanor.PowerPoint
{
	/// <summary>
	/// Wraps <see href="https://msdn.microsoft.com/en-us/library/aa440841.aspx?f=255&MSPPError=-2147217396">Microsoft.Office.Core.CustomXMLParts</see>.
	/// When the instance is disposed the native/COM interface is released.<br/>
	/// <br/>
	/// Used to represent a collection of bibliography tags.<br/>
	/// </summary>
	/// <seealso href="https://msdn.microsoft.com/en-us/library/aa140529.aspx#P2000432BA57">CustomXMLParts object reference</seealso>
	/// <seealso href="https://msdn.microsoft.com/en-us/library/aa167474.aspx">CustomXMLPart object model reference (schema for Bibliography sources)</seealso>
	/// <seealso cref="MSO::CustomXMLParts"/>
	[CLSCompliant(false)]
	internal sealed class CustomXmlPartCollection : ICustomXmlPartCollection, IEnumerable<ICustomXmlPart>, IDisposable
	{
		public CustomXmlPartCollection(MSO::CustomXMLParts com_customXmlParts)
		{
			_com_customXmlParts = com_customXmlParts ?? throw new ArgumentNullException(nameof(com_customXmlParts));
			// The snapshot collection is given the count, item and wrap callbacks below; they read
			// _com_customXmlParts, which is assigned just above.
			_snapshotCollection = new ComSnapshotCollection<MSO::CustomXMLPart, CustomXmlPart>(WrapShape, GetCount, GetItem);
		}

		int GetCount()
		{
			return _com_customXmlParts.Count;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		MSO::CustomXMLPart GetItem(int index)
		{
			return _com_customXmlParts[index];
		}

		CustomXmlPart WrapShape(MSO::CustomXMLPart com_customXmlPart)
		{
			return new CustomXmlPart(com_customXmlPart);
		}

		#region CustomXMLParts Members
		/// <summary>
		/// <dynamicDuckType type="ICustomXmlPartCollection" />
		/// </summary>
		public ICustomXmlPart Add()
		{
			try
			{
				// Add is reached through the _CustomXMLParts interface cast. Any failure from it
				// or from wrapping is rethrown by the outer catch through ExceptionWrapper.
				var com_customXmlPart = ((MSO::_CustomXMLParts)_com_customXmlParts).Add("");
				var wasReturnedToCaller = false;

				try
				{
					return _snapshotCollection.GetWrapped(com_customXmlPart, out wasReturnedToCaller);
				}
				finally
				{
					// When GetWrapped throws or does not pass this COM reference on, it is
					// released here so the reference is not leaked; a throw leaves the flag false.
					if (!wasReturnedToCaller)
					{
						Marshal.IfComObjectThenRelease(com_customXmlPart);
					}
				}
			}
			catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
		}

		/// <summary>
		/// <dynamicDuckType type="ICustomXmlPartCollection" />
		/// </summary>
		public ICustomXmlPart SelectById(string id)
		{
			try
			{
				var com_customXmlPart = _com_customXmlParts.SelectByID(id);
				var wasReturnedToCaller = false;

				try
				{
					return _snapshotCollection.GetWrapped(com_customXmlPart, out wasReturnedToCaller);
				}
				finally
				{
					if (!wasReturnedToCaller)
					{
						Marshal.IfComObjectThenRelease(com_customXmlPart);
					}
				}
			}
			catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
		}

		/// <summary>
		/// <dynamicDuckType type="IBalCollection" />
		/// </summary>
		public ICustomXmlPart[] SelectByNamespace(string namespaceUri)
		{
			// The null check sits outside the try, so a null namespace raises a plain
			// ArgumentNullException rather than a wrapped one.
			if (namespaceUri == null) { throw new ArgumentNullException(nameof(namespaceUri)); }

			MSO::CustomXMLParts com_customXmlParts = null;

			try
			{
				com_customXmlParts = _com_customXmlParts.SelectByNamespace(namespaceUri);
				var count = com_customXmlParts.Count;

				// An empty selection returns an empty array, and the finally block still releases
				// the temporary collection.
				if (count <= 0)
				{
					return new ICustomXmlPart[0];
				}

				var wrappedArray = new ICustomXmlPart[count];

				for (var i = 0; i < count; i++)
				{
					// The COM collection is 1-based: with count 3 the loop reads items 1, 2 and 3
					// into slots 0, 1 and 2.
					var com_customXmlPart = com_customXmlParts[i + 1];
					var wasReturnedToCaller = false;

					try
					{
						wrappedArray[i] = _snapshotCollection.GetWrapped(com_customXmlPart, out wasReturnedToCaller);
					}
					finally
					{
						if (!wasReturnedToCaller)
						{
							Marshal.IfComObjectThenRelease(com_customXmlPart);
						}
					}
				}

				return wrappedArray;
			}
			catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			finally
			{
				// The filtered collection is released on every exit path, including an exception
				// part way through the loop. If the selection call itself throws, the variable is
				// still null here.
				Marshal.IfComObjectThenRelease(com_customXmlParts);
			}
		}
		#endregion

		#region Interfaces: IDisposable
		public void Dispose()
		{
			if (_isDisposed.CompareExchangeTo(true))
			{
				return;
			}

			_snapshotCollection.Dispose();
			Marshal.IfComObjectThenRelease(_com_customXmlParts);
		}
		#endregion

		#region Interfaces: IEnumerable<ICustomXmlPart>
		public IEnumerator<ICustomXmlPart> GetEnumerator()
		{
			// Because this is an iterator, the snapshot is read when enumeration starts, not when
			// GetEnumerator is called.
			foreach (var item in _snapshotCollection.GetSnapshot())
			{
				yield return item;
			}
		}
		#endregion

		readonly MSO::CustomXMLParts _com_customXmlParts;
		readonly ComSnapshotCollection<MSO::CustomXMLPart, CustomXmlPart> _snapshotCollection;
		readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
	}
}
