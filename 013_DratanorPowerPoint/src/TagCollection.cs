/*
 * Wraps a host tag set of name and value string pairs, passing each call through and rethrowing
 * host errors via ExceptionWrapper. Lookup, Add and Delete work by name, while Name and Value take
 * a zero-based position that is shifted to the host's 1-based numbering.
 */
using System;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using Dratanor.Foundation;

namespace Dratanor.PowerPoint {
    internal class TagCollection : ITagCollection, IDisposable {
        readonly Microsoft.Office.Interop.PowerPoint.Tags _com_tags;
        readonly IComRelease _comRelease;
        readonly IDispatcherGuard _dispatcherGuard;
        readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public TagCollection(Microsoft.Office.Interop.PowerPoint.Tags com_tags, IComRelease comRelease, IDispatcherGuard dispatcherGuard) {
            _com_tags = com_tags;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public int Count {
            get {
                try {
                    return _com_tags.Count;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public string this[string name] {
            get {
                try {
                    return _com_tags.Item(name);
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public void Add(string name, string value) {
            try {
                _com_tags.Add(name, value);
            } catch (Exception ex) {
                throw ExceptionWrapper.WrapException(ex);
            }
        }

        public void Delete(string name) {
            try {
                _com_tags.Delete(name);
            } catch (Exception ex) {
                throw ExceptionWrapper.WrapException(ex);
            }
        }
        /// <summary>
        /// Checks the dispatcher before anything else, then releases the host tags only when the
        /// flag was not already set.
        /// </summary>
        public void Dispose() {
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_tags);
        }

        /// <summary>
        /// Adds 1 to the zero-based index, so index 0 reads the host's first tag and indexes run 0
        /// to Count - 1.
        /// </summary>
        public string Name(int index) {
            try {
                return _com_tags.Name(index + 1);
            } catch (Exception ex) {
                throw ExceptionWrapper.WrapException(ex);
            }
        }

        /// <summary>
        /// Uses the same zero-based to 1-based shift as Name, so Name(i) and Value(i) describe the
        /// same tag.
        /// </summary>
        public string Value(int index) {
            try {
                return _com_tags.Value(index + 1);
            } catch (Exception ex) {
                throw ExceptionWrapper.WrapException(ex);
            }
        }
    }
}
