/*
 * Wraps one PowerPoint COM document window as an IDocumentWindow, forwarding each property and
 * method to the COM object and rethrowing failures through ExceptionWrapper.WrapException. The
 * constructor reads the window handle once and builds wrappers for the panes and the current
 * selection. The view wrapper is built through a LazyDisposableComObject from a lambda over the
 * COM window. ActivePane resolves the COM pane through the pane collection, so the caller gets
 * that collection's wrapper. SetSelection replaces the selection wrapper and disposes the old one,
 * and Dispose releases the COM window and then disposes the view, the selection and the panes.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using System;
using System.Diagnostics;

namespace Dratanor.PowerPoint
{
    internal sealed class DocumentWindow : IDocumentWindow, IDisposable
    {
        private readonly Microsoft.Office.Interop.PowerPoint.DocumentWindow _com_documentWindow;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        /// <summary>
        /// Window handle read once in the constructor; HWND and ToString use this copy, so neither
        /// of them calls into COM after construction.
        /// </summary>
        private readonly int _hwnd;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private readonly PaneCollection _panes;
        private readonly Presentation _presentation;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.View, View> _view;

        private Selection _selection;
        private bool _isActive = true;

        internal DocumentWindow(
            Microsoft.Office.Interop.PowerPoint.DocumentWindow com_documentWindow,
            Presentation presentation,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            _com_documentWindow = com_documentWindow ?? throw new ArgumentNullException(nameof(com_documentWindow));
            _presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            // The COM View is not read here in the constructor but through this getter lambda; the
            // factory wraps it with the same release and dispatcher helpers this window holds.
            _view = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.View, View>(
                () => _com_documentWindow.View,
                n => new View(n, comRelease, dispatcherGuard),
                dispatcherGuard);

            _hwnd = _com_documentWindow.HWND;

            // The pane collection is given this window as its owner; ActivePane later looks up
            // pane wrappers in it.
            _panes = new PaneCollection(this, _com_documentWindow.Panes, comRelease, dispatcherGuard);

            _selection = new Selection(_com_documentWindow.Selection, this, presentation, comRelease, dispatcherGuard);
        }

        IPresentation IDocumentWindow.Presentation => _presentation;

        public IPane ActivePane
        {
            get
            {
                // captured stays false unless the pane collection reports that it kept com_pane;
                // if reading ActivePane throws, com_pane is still null and that null is what
                // reaches the release call in finally.
                var captured = false;
                Microsoft.Office.Interop.PowerPoint.Pane? com_pane = null;

                try
                {
                    com_pane = _com_documentWindow.ActivePane;
                    return _panes.GetWrapped(com_pane, out captured);
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
                finally
                {
                    // The raw COM pane is released only when the collection did not keep it, so a
                    // pane held by a wrapper in the collection is not released here.
                    if (!captured)
                        _comRelease.IfComObjectThenRelease(com_pane);
                }
            }
        }

        public bool Active
        {
            get
            {
                // Only msoTrue counts as active; msoFalse and every other tri-state value give
                // false.
                try { return _com_documentWindow.Active == Microsoft.Office.Core.MsoTriState.msoTrue; }
                catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
            }
        }

        public int HWND => _hwnd;

        public IPaneCollection Panes => _panes;

        internal Presentation Presentation
        {
            [DebuggerStepThrough]
            get => _presentation;
        }

        public ISelection Selection => _selection;

        public int SplitHorizontal
        {
            get
            {
                try { return _com_documentWindow.SplitHorizontal; }
                catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
            }
        }

        public int SplitVertical
        {
            get
            {
                try { return _com_documentWindow.SplitVertical; }
                catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
            }
        }

        /// <summary>
        /// If you want to guarantee success you MUST call this method from the thread service owner thread (the thread on which Service::Initialize was called).
        /// </summary>
        public IView View
        {
            get
            {
                try { return _view.GetValue(); }
                catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
            }
        }

        public ViewType ViewType
        {
            get
            {
                // The cast maps by numeric value, so each ViewType member must keep the number of
                // the matching COM view type.
                try { return (ViewType)_com_documentWindow.ViewType; }
                catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
            }
        }

        public void Dispose()
        {
            // The dispatcher check comes before the flag, so every call, a repeat call included,
            // goes through it.
            _dispatcherGuard.CheckDispatcher();

            // A call that finds the flag already set returns here, so the COM window and the child
            // wrappers are released on only one pass.
            if (_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_documentWindow);
            _view.Dispose();
            // The null-conditional covers a selection field that SetSelection has set to null.
            _selection?.Dispose();
            _panes.Dispose();
        }

        public float PointsToScreenPixelsX(float point)
        {
            try { return _com_documentWindow.PointsToScreenPixelsX(point); }
            catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
        }

        public float PointsToScreenPixelsY(float point)
        {
            try { return _com_documentWindow.PointsToScreenPixelsY(point); }
            catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
        }

        /// <summary>
        /// Takes over the given selection: the wrapper held now is disposed first and then
        /// replaced, so Dispose later disposes the most recent selection.
        /// </summary>
        internal void SetSelection(Selection selection)
        {
            if (_selection != null)
                _selection.Dispose();

            _selection = selection;
        }

        public override string ToString()
        {
            _dispatcherGuard.CheckDispatcher();

            // Built from the cached handle, so a window with handle 4321 prints DocumentWindow
            // [4321] [Active] while _isActive is true.
            return $"DocumentWindow [{HWND}] [{(_isActive ? "Active" : "Inactive")}]";
        }
    }
}
