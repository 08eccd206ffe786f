/*
 * Serves as the COM-visible ribbon add-in that Office talks to. GetCustomUI returns the ribbon
 * XML, whose onLoad attribute makes Office call RibbonLoaded with the IRibbonUI that later
 * invalidation needs. Each per-control callback reads the control's Id and Context, forwards them
 * to IRibbonHandler, reports any handler exception to IOfficeExceptionHandler with a fallback
 * result, and releases both COM objects in nested finally blocks. In the other direction, four
 * observable streams from the handler are subscribed in the constructor and turned into
 * invalidation calls on the stored IRibbonUI, which Dispose releases before ending the
 * subscriptions.
 */
using Dratanor.Foundation;
using Dratanor.Logging;
using Dratanor.Office.Extensibility;
using Dratanor.Office.InteropServices;
using Dratanor.Office.Primitives;
using Microsoft.Office.Core;
using System;
using System.Drawing;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Dratanor.Office
{
    /// <summary>
    /// ComVisible lets Office reach the public callback methods through COM by the names used in
    /// the ribbon XML.
    /// </summary>
    [ComVisible(true)]
    public sealed class Ribbon : IRibbon, Microsoft.Office.Core.IRibbonExtensibility, IDisposable
    {
        readonly IComRelease _comRelease;
        readonly IOfficeExceptionHandler _officeExceptionHandler;
        readonly IRibbonHandler _ribbonHandler;
        readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        /// <summary>
        /// Null until Office calls RibbonLoaded, and null again after Dispose. Every invalidation
        /// path tests it, so signals that arrive before the ribbon is loaded are dropped, not
        /// queued.
        /// </summary>
        IRibbonUI _com_ribbon;
        /// <summary>
        /// Holds the four invalidation subscriptions together so that Dispose can end all of them
        /// with one call.
        /// </summary>
        IDisposable _subscription;

        /// <summary>
        /// The handler's streams are subscribed at once, before Office has loaded the ribbon. The
        /// null filters below drop any signal from that early period.
        /// </summary>
        public Ribbon(IRibbonHandler ribbonHandler, IOfficeExceptionHandler officeExceptionHandler, IComRelease comRelease)
        {
            _ribbonHandler = ribbonHandler;
            _officeExceptionHandler = officeExceptionHandler;
            _comRelease = comRelease;

            // Whole-ribbon invalidation: each Unit signal refreshes every control, and the Where
            // drops signals while no IRibbonUI is held.
            var invalidateSubscription = ribbonHandler.RibbonInvalidated
                .Where(x => _com_ribbon != null)
                .Subscribe(Invalidate);

            // Repurposed built-in commands are addressed by their Office control id. Each value is
            // therefore turned into its string form and sent to InvalidateControlMso rather than
            // InvalidateControl.
            var invalidateMsoSubscription = ribbonHandler.RepurposedCommandInvalidated
                .Where(x => _com_ribbon != null)
                .Select(x => x.ToString())
                .Subscribe(InvalidateMso);

            // Button and toggle-button ids name controls from this add-in's own XML, so both
            // streams share InvalidateControl.
            var invalidateButtonSubscription = ribbonHandler.RibbonButtonInvalidated
                .Where(x => _com_ribbon != null)
                .Subscribe(InvalidateControl);

            var invalidateToggleButtonSubscription = ribbonHandler.RibbonToggleButtonInvalidated
                .Where(x => _com_ribbon != null)
                .Subscribe(InvalidateControl);

            _subscription = StableCompositeDisposable
                .Create(invalidateSubscription,
                        invalidateMsoSubscription,
                        invalidateButtonSubscription,
                        invalidateToggleButtonSubscription);
        }

        void InvalidateControl(string controlID)
        {
            // Checked here as well as in the stream filters, so a call made while no ribbon is
            // held does nothing.
            _com_ribbon?.InvalidateControl(controlID);
        }

        void InvalidateMso(string controlID)
        {
            _com_ribbon?.InvalidateControlMso(controlID);
        }

        /// <summary>
        /// The Unit parameter exists only to match the RibbonInvalidated stream; its value is
        /// ignored.
        /// </summary>
        void Invalidate(Unit unit)
        {
            _com_ribbon?.Invalidate();
        }

        /// <summary>
        /// Office hands in both the control and its Context as COM objects. The inner finally
        /// releases Context and the outer one releases the control, so both are released whether
        /// the handler returns or throws. If reading Context throws, only the control is released
        /// and the exception goes back to Office.
        /// </summary>
        public void ActionButtonCallback(IRibbonControl com_control)
        {
            try
            {
                var controlId = com_control.Id;
                var context = com_control.Context;
                try
                {
                    _ribbonHandler.OnButtonPressed(controlId, context);
                }
                catch (Exception e)
                {
                    // Handler exceptions go to the exception handler instead of propagating to
                    // Office. Exceptions from reading Id or Context are not caught here.
                    _officeExceptionHandler.HandleException(e);
                }
                finally
                {
                    _comRelease.IfComObjectThenRelease(context);
                }
            }
            finally
            {
                _comRelease.IfComObjectThenRelease(com_control);
            }
        }

        /// <summary>
        /// Uses the same release pattern as ActionButtonCallback and passes selectedId and
        /// selectedIndex through unchanged.
        /// </summary>
        public void CommandDropdownCallback(IRibbonControl com_control, string selectedId, int selectedIndex)
        {
            try
            {
                var controlId = com_control.Id;
                var context = com_control.Context;
                try
                {
                    _ribbonHandler.OnDropDownOptionSelected(controlId, context, selectedId, selectedIndex);
                }
                catch (Exception e)
                {
                    _officeExceptionHandler.HandleException(e);
                }
                finally
                {
                    _comRelease.IfComObjectThenRelease(context);
                }
            }
            finally
            {
                _comRelease.IfComObjectThenRelease(com_control);
            }
        }

        public void Dispose()
        {
            // The IRibbonUI is released and cleared before the subscriptions end, so any signal
            // delivered in between finds no ribbon and is ignored.
            if (_isDisposed.CompareExchangeTo(true))
                return;

            if (_com_ribbon != null)
            {
                _comRelease.IfComObjectThenRelease(_com_ribbon);
                _com_ribbon = null;
            }

            _subscription.Dispose();
        }

        /// <summary>
        /// The RibbonID argument is unused, so the same XML is returned for every ribbon id Office
        /// asks about. The result is an XML declaration, an opening customUI element, the rendered
        /// handler structure and the closing tag.
        /// </summary>
        public string GetCustomUI(string RibbonID)
        {
            var ribbonXml = new StringBuilder(); //https://msdn.microsoft.com/en-us/library/aa722523(v=office.12).aspx
            ribbonXml.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            // onLoad names RibbonLoaded, so that method must stay public under this exact name for
            // Office to hand over the IRibbonUI.
            ribbonXml.AppendLine("<customUI xmlns=\"http://schemas.microsoft.com/office/2009/07/customui\" onLoad=\"RibbonLoaded\">");

            var renderer = new ElementsRenderer();
            // The structure is rendered again on each call and appended as is, so the renderer's
            // output must form the body of the customUI element.
            var xml = renderer.Render(_ribbonHandler.GetStructure());
            ribbonXml.Append(xml);

            ribbonXml.AppendLine("</customUI>");
            return ribbonXml.ToString();
        }

        public Boolean GetEnabled(IRibbonControl com_control)
        {
            try
            {
                var controlId = com_control.Id;
                var context = com_control.Context;
                try
                {
                    return _ribbonHandler.GetEnabled(controlId, context);
                }
                catch (Exception e)
                {
                    _officeExceptionHandler.HandleException(e);
                    // When the handler throws, the control is reported as disabled.
                    return false;
                }
                finally
                {
                    _comRelease.IfComObjectThenRelease(context);
                }
            }
            finally
            {
                _comRelease.IfComObjectThenRelease(com_control);
            }
        }

        public bool GetGroupIsVisible(IRibbonControl com_control)
        {
            try
            {
                var controlId = com_control.Id;
                var context = com_control.Context;
                try
                {
                    return _ribbonHandler.GetGroupIsVisible(controlId, context);
                }
                catch (Exception e)
                {
                    _officeExceptionHandler.HandleException(e);
                    // When the handler throws, the group is reported as hidden.
                    return false;
                }
                finally
                {
                    _comRelease.IfComObjectThenRelease(context);
                }
            }
            finally
            {
                _comRelease.IfComObjectThenRelease(com_control);
            }
        }

        public string GetKeytip(IRibbonControl com_control)
        {
            try
            {
                var controlId = com_control.Id;
                var context = com_control.Context;
                try
                {
                    return _ribbonHandler.GetKeytip(controlId, context);
                }
                catch (Exception e)
                {
                    _officeExceptionHandler.HandleException(e);
                    // A handler exception yields an empty keytip. The label, screentip and
                    // supertip getters below fall back to an empty string the same way.
                    return "";
                }
                finally
                {
                    _comRelease.IfComObjectThenRelease(context);
                }
            }
            finally
            {
                _comRelease.IfComObjectThenRelease(com_control);
            }
        }

        public string GetLabel(IRibbonControl com_control)
        {
            try
            {
                var controlId = com_control.Id;
                var context = com_control.Context;
                try
                {
                    return _ribbonHandler.GetLabel(controlId, context);
                }
                catch (Exception e)
                {
                    _officeExceptionHandler.HandleException(e);
                    return "";
                }
                finally
                {
                    _comRelease.IfComObjectThenRelease(context);
                }
            }
            finally
            {
                _comRelease.IfComObjectThenRelease(com_control);
            }
        }

        public string GetScreentip(IRibbonControl com_control)
        {
            try
            {
                var controlId = com_control.Id;
                var context = com_control.Context;
                try
                {
                    return _ribbonHandler.GetScreentip(controlId, context);
                }
                catch (Exception e)
                {
                    _officeExceptionHandler.HandleException(e);
                    return "";
                }
                finally
                {
                    _comRelease.IfComObjectThenRelease(context);
                }
            }
            finally
            {
                _comRelease.IfComObjectThenRelease(com_control);
            }
        }

        public bool GetShowImage(IRibbonControl com_control)
        {
            try
            {
                var controlId = com_control.Id;
                var context = com_control.Context;

                try
                {
                    return _ribbonHandler.GetShowImage(controlId, context);
                }
                catch (Exception e)
                {
                    _officeExceptionHandler.HandleException(e);
                    // When the handler throws, the image is reported as not shown.
                    return false;
                }
                finally
                {
                    _comRelease.IfComObjectThenRelease(context);
                }
            }
            finally
            {
                _comRelease.IfComObjectThenRelease(com_control);
            }
        }

        public string GetSupertip(IRibbonControl com_control)
        {
            try
            {
                var controlId = com_control.Id;
                var context = com_control.Context;
                try
                {
                    return _ribbonHandler.GetSupertip(controlId, context);
                }
                catch (Exception e)
                {
                    _officeExceptionHandler.HandleException(e);
                    return "";
                }
                finally
                {
                    _comRelease.IfComObjectThenRelease(context);
                }
            }
            finally
            {
                _comRelease.IfComObjectThenRelease(com_control);
            }
        }

        public Bitmap ImageCallback(IRibbonControl com_control)
        {
            try
            {
                var controlId = com_control.Id;
                var context = com_control.Context;
                try
                {
                    return _ribbonHandler.GetImage(controlId, context);
                }
                catch (Exception e)
                {
                    _officeExceptionHandler.HandleException(e);
                    // On failure a 1x1 bitmap is returned so that Office still receives an image
                    // object.
                    return new Bitmap(1, 1);
                }
                finally
                {
                    _comRelease.IfComObjectThenRelease(context);
                }
            }
            finally
            {
                _comRelease.IfComObjectThenRelease(com_control);
            }
        }

        /// <summary>
        /// Lets callers that hold the IRibbon refresh the whole ribbon directly. Before
        /// RibbonLoaded it does nothing.
        /// </summary>
        public void Invalidate()
        {
            _com_ribbon?.Invalidate();
        }

        public void RepurposedCommandButtonCallback(IRibbonControl com_control, ref Boolean cancelDefault)
        {
            try
            {
                var controlId = com_control.Id;
                var context = com_control.Context;
                try
                {
                    // Office's ref cancelDefault is passed on as the handler's out argument, so
                    // the handler decides whether Office's built-in command still runs. If the
                    // handler throws, Office sees whatever it had already written to the flag.
                    _ribbonHandler.OnRepurposedButtonPressed(controlId, context, out cancelDefault);
                }
                catch (Exception e)
                {
                    _officeExceptionHandler.HandleException(e);
                }
                finally
                {
                    _comRelease.IfComObjectThenRelease(context);
                }
            }
            finally
            {
                _comRelease.IfComObjectThenRelease(com_control);
            }
        }

        public void RepurposedCommandCheckboxCallback(IRibbonControl com_control, bool pressed)
        {
            try
            {
                var controlId = com_control.Id;
                var context = com_control.Context;
                try
                {
                    // pressed is forwarded as the checkbox's new state. This callback has no flag
                    // that Office reads back.
                    _ribbonHandler.OnRepurposedCheckboxToggled(controlId, context, pressed);
                }
                catch (Exception e)
                {
                    _officeExceptionHandler.HandleException(e);
                }
                finally
                {
                    _comRelease.IfComObjectThenRelease(context);
                }
            }
            finally
            {
                _comRelease.IfComObjectThenRelease(com_control);
            }
        }

        public void RepurposedCommandToggleButtonCallback(IRibbonControl com_control, bool pressed, ref bool cancelDefault)
        {
            try
            {
                var controlId = com_control.Id;
                var context = com_control.Context;

                try
                {
                    // pressed is the state the toggle was switched to. As in
                    // RepurposedCommandButtonCallback, the handler's out value becomes Office's
                    // cancelDefault.
                    _ribbonHandler.OnRepurposedToggleButtonToggled(controlId, context, pressed, out cancelDefault);
                }
                catch (Exception e)
                {
                    _officeExceptionHandler.HandleException(e);
                }
                finally
                {
                    _comRelease.IfComObjectThenRelease(context);
                }
            }
            finally
            {
                _comRelease.IfComObjectThenRelease(com_control);
            }
        }

        public void RibbonLoaded(IRibbonUI com_ribbon)
        {
            // Only the first IRibbonUI is kept. A later call is logged as an
            // InvalidOperationException and its object is released at once, so invalidation keeps
            // targeting the first ribbon.
            if (_com_ribbon != null)
            {
                Logger.Log(new InvalidOperationException("RibbonLoaded() in Ribbon has been instantiated multiple times."));
                _comRelease.IfComObjectThenRelease(com_ribbon);
                return;
            }

            _com_ribbon = com_ribbon;
        }

        public void ToggleButtonActionCallback(IRibbonControl com_control, bool isPressed)
        {
            try
            {
                var controlId = com_control.Id;
                var context = com_control.Context;
                try
                {
                    // isPressed is the toggle's new state as reported by Office.
                    _ribbonHandler.OnToggleButtonPressed(controlId, context, isPressed);
                }
                catch (Exception e)
                {
                    _officeExceptionHandler.HandleException(e);
                }
                finally
                {
                    _comRelease.IfComObjectThenRelease(context);
                }
            }
            finally
            {
                _comRelease.IfComObjectThenRelease(com_control);
            }
        }

        public bool ToggleButtonGetPressedCallback(IRibbonControl com_control)
        {
            try
            {
                var controlId = com_control.Id;
                var context = com_control.Context;
                try
                {
                    return _ribbonHandler.GetToggleButtonPressed(controlId, context);
                }
                catch (Exception e)
                {
                    _officeExceptionHandler.HandleException(e);
                    // When the handler throws, the toggle is reported as not pressed.
                    return false;
                }
                finally
                {
                    _comRelease.IfComObjectThenRelease(context);
                }
            }
            finally
            {
                _comRelease.IfComObjectThenRelease(com_control);
            }
        }
    }
}
