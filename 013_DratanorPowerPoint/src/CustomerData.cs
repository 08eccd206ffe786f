/*
 * Manages PowerPoint customer data, a store of custom XML parts, so that callers can add parts,
 * look them up by id, delete them and enumerate them. Parts are wrapped through a
 * ComSnapshotCollection whose callbacks read the COM count, fetch by position via _Index and build
 * CustomXmlPart wrappers. Add and GetById release the raw COM part themselves whenever the
 * snapshot does not capture it. Dispose runs once on the guarded thread and disposes the snapshot
 * before releasing the COM store.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using OC = Microsoft.Office.Core;
using OP = Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.PowerPoint
{
    [SuppressMessage(
        "Microsoft.Design",
        "CA1063:ImplementIDisposableCorrectly",
        Justification = "Sealed class with no inheritance")]
    internal sealed partial class CustomerData :
        ICustomerData, IDisposable
    {
        private readonly OP.CustomerData _com_customerData;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly InterlockedBoolean _isDisposed;
        private readonly ComSnapshotCollection<OC.CustomXMLPart, CustomXmlPart> _snapshotCollection;

        public CustomerData(
            OP.CustomerData com_customerData,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            _isDisposed = new InterlockedBoolean(false);
            // Only the COM object is null-checked; comRelease and dispatcherGuard are stored as
            // given.
            _com_customerData = com_customerData
                ?? throw new System.ArgumentNullException(nameof(com_customerData));
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
            _snapshotCollection = new ComSnapshotCollection<OC.CustomXMLPart, CustomXmlPart>(WrapShape, GetCount, GetItem);
        }

        int GetCount()
        {
            return _com_customerData.Count;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        OC.CustomXMLPart GetItem(int index)
        {
            // Fetches by position through the COM _Index member, unlike GetById, which uses the
            // id-based indexer.
            return _com_customerData._Index(index);
        }

        CustomXmlPart WrapShape(OC.CustomXMLPart com_customXmlPart)
        {
            // Parts get no thread guard; each releases its own native part.
            return new CustomXmlPart(com_customXmlPart);
        }

        public ICustomXmlPart Add()
        {
            try
            {
                OC.CustomXMLPart com_customXmlPart = _com_customerData.Add();
                // isCaptured is declared outside the inner try so the finally sees whatever
                // GetWrapped set. If GetWrapped throws, the flag stays false and the newly added
                // part is released.
                bool isCaptured = false;

                try
                {
                    return _snapshotCollection.GetWrapped(com_customXmlPart, out isCaptured);
                }
                finally
                {
                    // When the snapshot keeps the COM part, its wrapper owns it from then on, and
                    // releasing it here would break that wrapper.
                    if (isCaptured == false)
                    {
                        _comRelease.IfComObjectThenRelease(com_customXmlPart);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ExceptionWrapper.WrapException(ex);
            }
        }

        public void Delete(
            string id)
        {
            try
            {
                // Deletion goes straight to COM. Any CustomXmlPart wrapper already handed out for
                // this id is not disposed here.
                _com_customerData.Delete(id);
            }
            catch (Exception ex)
            {
                throw ExceptionWrapper.WrapException(ex);
            }
        }

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            _snapshotCollection.Dispose();
            _comRelease.IfComObjectThenRelease(_com_customerData);
        }

        public ICustomXmlPart GetById(
            string id)
        {
            try
            {
                // The id lookup sits outside the inner try. If it throws, there is nothing to
                // release, and the error goes straight to the outer catch.
                OC.CustomXMLPart com_customXmlPart = _com_customerData[id];
                bool isCaptured = false;
                try
                {
                    return _snapshotCollection.GetWrapped(com_customXmlPart, out isCaptured);
                }
                finally
                {
                    if (isCaptured == false)
                    {
                        _comRelease.IfComObjectThenRelease(com_customXmlPart);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ExceptionWrapper.WrapException(ex);
            }
        }

        /// <summary>
        /// Because this is an iterator, the body does not run when GetEnumerator is called. The
        /// snapshot is taken on the first MoveNext instead, so it reflects the parts present at
        /// that moment.
        /// </summary>
        public IEnumerator<ICustomXmlPart> GetEnumerator()
        {
            foreach (CustomXmlPart customXmlPart in _snapshotCollection.GetSnapshot())
            {
                yield return customXmlPart;
            }
        }
    }
}
