/*
 * Wraps the COM Names collection. Index, name and enumeration lookups are delegated to a
 * NameGetterComSnapshotCollection, which receives this class's Wrap, GetCount and two item
 * getters. Add creates a name for an existing range wrapper and gets its wrapper back through that
 * snapshot collection. The COM name is released when the snapshot collection did not report it as
 * queried. Dispose disposes the snapshot collection before releasing the COM collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.Excel
{
    using Excel = Microsoft.Office.Interop.Excel;

    internal sealed class NameCollection : INameCollection, System.IDisposable
    {
        private readonly Excel.Names _com_names;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly NameGetterComSnapshotCollection<Excel.Name, Name> _snapshotCollection;
        private readonly IThreadContextGateway _threadContextGateway;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public NameCollection(Excel.Names com_names, IThreadContextGateway threadContextGateway, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            _com_names = com_names;
            _threadContextGateway = threadContextGateway;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            // The four delegates are the only path by which the snapshot collection reaches the
            // COM Names object and builds Name wrappers.
            _snapshotCollection = new NameGetterComSnapshotCollection<Excel.Name, Name>(
                Wrap,
                GetCount,
                GetItemByIndex,
                GetItemByName);
        }

        /// <summary>
        /// Count reads the COM collection directly and wraps exceptions, unlike GetCount, which the
        /// snapshot collection calls and which lets COM exceptions through unchanged.
        /// </summary>
        public int Count
        {
            get
            {
                try
                {
                    return _com_names.Count;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        private int GetCount()
        {
            return _com_names.Count;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private Excel.Name GetItemByIndex(int index)
        {
            // The two unused positional arguments are filled with Type.Missing, so only the first
            // argument selects the item.
            return _com_names.Item(index, Type.Missing, Type.Missing);
        }

        private Excel.Name GetItemByName(string name)
        {
            return _com_names.Item(name, Type.Missing, Type.Missing);
        }

        private Name Wrap(Excel.Name name)
        {
            return new Name(name, _threadContextGateway, _comRelease, _dispatcherGuard);
        }

        public IName Add(string name, IRange range)
        {
            // Stays false until GetWrapped sets it, so every failure path lets the finally block
            // release com_name.
            var queriedName = false;
            Excel.Name com_name = null;

            try
            {
                // The cast requires a Range from this library; any other IRange implementation
                // throws InvalidCastException here, and the catch below wraps it.
                var com_range = ((Range) range).UnwrapUnsafe();
                // Only the name and the range are passed; every other optional argument of
                // Names.Add is left as Type.Missing.
                com_name = _com_names.Add(name, com_range, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                return _snapshotCollection.GetWrapped(com_name, out queriedName);
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
            finally
            {
                if (!queriedName)
                {
                    // Also runs when Add itself threw, in which case com_name is still null.
                    _comRelease.IfComObjectThenRelease(com_name);
                }
            }
        }

        public void Dispose()
        {
            if (_isDisposed.CompareExchangeTo(true))
                return;

            // Wrappers from the snapshot collection are disposed before the COM collection is
            // released.
            _snapshotCollection.Dispose();
            _comRelease.IfComObjectThenRelease(_com_names);
        }

        public IEnumerator<IName> GetEnumerator()
        {
            return _snapshotCollection.GetEnumerator();
        }

        public IName Item(int index)
        {
            try
            {
                // Exceptions from the snapshot lookup, including those raised inside
                // GetItemByIndex, are converted here before reaching the caller.
                return _snapshotCollection.GetByIndex(index);
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }

        public IName Item(string name)
        {
            try
            {
                return _snapshotCollection.GetByKey(name);
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }
    }
}
