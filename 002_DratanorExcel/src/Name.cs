/*
 * Wraps a COM Name and exposes its name, local name, parent and referenced range. The parent and
 * the range each come through a LazyDisposableComObject with a factory. The parent factory, Wrap,
 * builds a Workbook or a Worksheet wrapper from the parent's runtime type. Dispose disposes the
 * parent and range holders before releasing the COM name.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.Excel
{
    using Excel = Microsoft.Office.Interop.Excel;

    internal sealed class Name : IName, IRangeOwner, System.IDisposable
    {
        private readonly Excel.Name _com_name;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        /// <summary>
        /// Typed as object because a name's parent can be either a workbook or a worksheet, and
        /// Wrap picks the wrapper at run time.
        /// </summary>
        private readonly LazyDisposableComObject<object, INameParent> _parent;
        private readonly LazyDisposableComObject<Excel.Range, Range> _refersToRange;
        private readonly IThreadContextGateway _threadContextGateway;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public Name(Excel.Name com_name, IThreadContextGateway threadContextGateway, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            _com_name = com_name;
            _threadContextGateway = threadContextGateway;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
            _parent = new LazyDisposableComObject<object, INameParent>(() => _com_name.Parent, Wrap, _dispatcherGuard);
            // The Range wrapper gets this Name as its owner, and its disposal goes through
            // _refersToRange.
            _refersToRange = new LazyDisposableComObject<Excel.Range, Range>(() => _com_name.RefersToRange, x => new Range(this, x, threadContextGateway, _comRelease, _dispatcherGuard), dispatcherGuard);
        }

        /// <summary>
        /// Implemented explicitly because a public member named Name cannot sit in a class also
        /// named Name.
        /// </summary>
        string IName.Name
        {
            get
            {
                try
                {
                    return _com_name.Name;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public string NameLocal
        {
            get
            {
                try
                {
                    return _com_name.NameLocal;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public INameParent Parent
        {
            get { return _parent.GetValue(); }
        }

        public IRange RefersToRange
        {
            get { return _refersToRange.GetValue(); }
        }

        private INameParent Wrap(object com_parent)
        {
            if (com_parent is Excel.Workbook workbook)
                return new Workbook(workbook, _threadContextGateway, _comRelease, _dispatcherGuard);

            if (com_parent is Excel.Worksheet worksheet)
                return new Worksheet(worksheet, _threadContextGateway, _comRelease, _dispatcherGuard);

            // Any parent that is neither a workbook nor a worksheet ends here with an
            // ArgumentException naming its runtime type.
            throw new ArgumentException($"{nameof(com_parent)} was of an unknown type: {com_parent.GetType()}");
        }

        public void Dispose()
        {
            if (_isDisposed.CompareExchangeTo(true))
                return;

            // The parent and range wrappers are disposed before the COM name they were read from
            // is released.
            _parent.Dispose();
            _refersToRange.Dispose();
            _comRelease.IfComObjectThenRelease(_com_name);
        }

        /// <summary>
        /// Does nothing: the only range this class creates is owned and disposed through
        /// _refersToRange.
        /// </summary>
        public void NotifyDisposed(Range range)
        {
        }
    }
}
