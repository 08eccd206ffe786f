/*
 * Answers the ribbon callbacks for one PowerPoint add-in: it describes the ribbon's structure,
 * supplies each custom button's label, tips, image, enabled and pressed state, and runs the button
 * or repurposed-command action when it is clicked. State is not kept here. Each callback looks the
 * control up again in the ribbon hub by window handle and id, trying plain buttons before toggle
 * buttons. Every callback that can throw reports the exception to the top-level handler and
 * returns a neutral value (false, an empty string or the default icon), so the exception never
 * reaches the caller. The invalidation streams tell the host when to call back for fresh values.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.UI.Icons;
using Dratanor.Office.Augmentation;
using Dratanor.Office.Extensibility;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Office.Extensibility.Interfaces;
using Dratanor.Office.Primitives;
using Dratanor.Office.Repurposing;
using Dratanor.Office;
using IRibbonHandler = Dratanor.Office.Augmentation.IRibbonHandler;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public sealed class PowerPointCommandHandler : IRibbonHandler, IRepurposedRibbonCommandHandler, IRibbonExtensionCommandHandler
    {
        private readonly IContextMenusExtension                        _contextMenuExtensions;
        private readonly IIconRenderer                                 _iconRenderer;
        /// <summary>
        /// One-shot flag read by OnRepurposedButtonPressed: when set, the next repurposed press is
        /// passed to PowerPoint's default behaviour and the flag is reset.
        /// </summary>
        private readonly IRepurposedCommandCancellation                _repurposedCommandCancellation;
        private readonly IRibbonHub                                    _ribbonHub;
        private readonly Office.Extensibility.IRibbonStructure         _ribbonStructure;
        private readonly ITopLevelExceptionHandler                     _topLevelExceptionHandler;

        public PowerPointCommandHandler(
            IRibbonHub ribbonHub,
            Office.Extensibility.IRibbonStructure ribbonStructure,
            IContextMenusExtension contextMenuExtensions,
            IIconRenderer iconRenderer,
            IRepurposedCommandCancellation cancellation,
            ITopLevelExceptionHandler topLevelExceptionHandler)
        {
            _ribbonHub                     = ribbonHub;
            _ribbonStructure               = ribbonStructure;
            _contextMenuExtensions         = contextMenuExtensions;
            _iconRenderer                  = iconRenderer;
            _repurposedCommandCancellation = cancellation;
            _topLevelExceptionHandler      = topLevelExceptionHandler;
        }

        /// <summary>
        /// The four invalidation streams are forwarded unchanged from the hub and the ribbon
        /// structure; subscribing here subscribes to those sources directly.
        /// </summary>
        public IObservable<RepurposedCommandID> RepurposedCommandInvalidated => _ribbonHub.RepurposedCommandInvalidated;
        public IObservable<string> RibbonButtonInvalidated => _ribbonHub.RibbonButtonInvalidated;
        public IObservable<Unit> RibbonInvalidated => _ribbonStructure.Invalidated;
        public IObservable<string> RibbonToggleButtonInvalidated => _ribbonHub.RibbonToggleButtonInvalidated;

        /// <summary>
        /// Button lookup comes first, so an id registered as both a button and a toggle button
        /// yields the button's icon. Returns null when neither exists or the control has no icon.
        /// </summary>
        private AbstractIcons? GetIcon(IntPtr? hwnd, string id)
        {
            var button = _ribbonHub.GetRibbonButton(hwnd, id);
            if (button != null)
            {
                return button.Icon;
            }

            var toggleButton = _ribbonHub.GetRibbonToggleButton(hwnd, id);
            if (toggleButton != null)
            {
                return toggleButton.Icon;
            }

            return null;
        }

        /// <summary>
        /// Uses the same button-then-toggle lookup as GetIcon; null when no control matches, which
        /// GetCustomButtonKeytip turns into an empty string.
        /// </summary>
        private string GetKeyTip(IntPtr? hwnd, string id)
        {
            var button = _ribbonHub.GetRibbonButton(hwnd, id);
            if (button != null)
            {
                return button.KeyTip;
            }

            var toggleButton = _ribbonHub.GetRibbonToggleButton(hwnd, id);
            if (toggleButton != null)
            {
                return toggleButton.KeyTip;
            }

            return null;
        }

        /// <summary>
        /// Same lookup; the label is the control's Name, and null for an unknown id becomes an
        /// empty label in GetCustomButtonLabel.
        /// </summary>
        private string GetLabel(IntPtr? hwnd, string id)
        {
            var button = _ribbonHub.GetRibbonButton(hwnd, id);
            if (button != null)
            {
                return button.Name;
            }

            var toggleButton = _ribbonHub.GetRibbonToggleButton(hwnd, id);
            if (toggleButton != null)
            {
                return toggleButton.Name;
            }

            return null;
        }

        /// <summary>
        /// Same lookup for the short tooltip; an unknown id yields null.
        /// </summary>
        private string GetScreenTip(IntPtr? hwnd, string id)
        {
            var button = _ribbonHub.GetRibbonButton(hwnd, id);
            if (button != null)
            {
                return button.ScreenTip;
            }

            var toggleButton = _ribbonHub.GetRibbonToggleButton(hwnd, id);
            if (toggleButton != null)
            {
                return toggleButton.ScreenTip;
            }

            return null;
        }

        /// <summary>
        /// Same lookup for the extended tooltip; an unknown id yields null.
        /// </summary>
        private string GetSuperTip(IntPtr? hwnd, string id)
        {
            var button = _ribbonHub.GetRibbonButton(hwnd, id);
            if (button != null)
            {
                return button.SuperTip;
            }

            var toggleButton = _ribbonHub.GetRibbonToggleButton(hwnd, id);
            if (toggleButton != null)
            {
                return toggleButton.SuperTip;
            }

            return null;
        }

        /// <summary>
        /// Reads Enabled from the button, otherwise from the toggle button with the same id.
        /// </summary>
        public bool GetCustomButtonEnabled(string id, IntPtr? hwnd)
        {
            try
            {
                var button = _ribbonHub.GetRibbonButton(hwnd, id);
                if (button != null)
                {
                    return button.Enabled;
                }

                var toggleButton = _ribbonHub.GetRibbonToggleButton(hwnd, id);
                if (toggleButton != null)
                {
                    return toggleButton.Enabled;
                }

                // An id that matches neither kind of control is reported as disabled rather than
                // raising an error.
                return false;
            }
            catch (Exception exception)
            {
                _topLevelExceptionHandler.HandleException(exception);
                return false;
            }
        }

        /// <summary>
        /// Always returns a rendered bitmap. If the lookup finds nothing, or throws, the default
        /// AbstractIcons value is rendered instead.
        /// </summary>
        public Bitmap GetCustomButtonImage(string id, IntPtr? hwnd)
        {
            var icon = default(AbstractIcons);

            try
            {
                // GetIcon returns null for an unknown id or a control without an icon, and the ??
                // keeps the default in that case.
                icon = GetIcon(hwnd, id) ?? icon;
            }
            catch (Exception exception)
            {
                _topLevelExceptionHandler.HandleException(exception);
            }

            // The icon is rendered at 64 by 64 pixels with one fixed colour for every button.
            return _iconRenderer.Render(icon, 64, 64, System.Windows.Media.Color.FromRgb(61, 72, 82));
        }

        public string GetCustomButtonKeytip(string id, IntPtr? hwnd)
        {
            try
            {
                return GetKeyTip(hwnd, id) ?? string.Empty;
            }
            catch (Exception exception)
            {
                _topLevelExceptionHandler.HandleException(exception);
                return "";
            }
        }

        public string GetCustomButtonLabel(string id, IntPtr? hwnd)
        {
            try
            {
                return GetLabel(hwnd, id) ?? string.Empty;
            }
            catch (Exception exception)
            {
                _topLevelExceptionHandler.HandleException(exception);
                return string.Empty;
            }
        }

        public string GetCustomButtonScreentip(string id, IntPtr? hwnd)
        {
            try
            {
                return GetScreenTip(hwnd, id) ?? string.Empty;
            }
            catch (Exception exception)
            {
                _topLevelExceptionHandler.HandleException(exception);
                return string.Empty;
            }
        }

        public string GetCustomButtonSupertip(string id, IntPtr? hwnd)
        {
            try
            {
                return GetSuperTip(hwnd, id) ?? string.Empty;
            }
            catch (Exception exception)
            {
                _topLevelExceptionHandler.HandleException(exception);
                return string.Empty;
            }
        }

        /// <summary>
        /// Only toggle buttons have a pressed state; an unknown id, or a plain button, reads as not
        /// pressed.
        /// </summary>
        public bool GetCustomToggleButtonPressed(string id, IntPtr? hwnd)
        {
            try
            {
                var button = _ribbonHub.GetRibbonToggleButton(hwnd, id);
                return button?.IsPressed ?? false;
            }
            catch (Exception exception)
            {
                _topLevelExceptionHandler.HandleException(exception);
                return false;
            }
        }

        /// <summary>
        /// The window handle is not used: group visibility comes only from the ribbon structure, so
        /// it is the same in every window.
        /// </summary>
        public bool GetGroupIsVisible(string id, IntPtr? hwnd)
        {
            try
            {
                return _ribbonStructure.GetGroupIsVisible(id);
            }
            catch (Exception exception)
            {
                _topLevelExceptionHandler.HandleException(exception);
                return false;
            }
        }

        /// <summary>
        /// A command with no registered action for this window is reported as disabled; otherwise
        /// the action's CanExecute decides.
        /// </summary>
        public bool GetRepurposedCommandEnabled(RepurposedCommandID commandId, IntPtr? hwnd)
        {
            try
            {
                var action = _ribbonHub.GetRepurposedCommandAction(hwnd, commandId);
                if (action == null)
                {
                    return false;
                }

                return action.CanExecute();
            }
            catch (Exception exception)
            {
                _topLevelExceptionHandler.HandleException(exception);
                return false;
            }
        }

        /// <summary>
        /// Tells the host whether to draw an image at all: true only when the matching control has
        /// a non-null Icon. This is separate from GetCustomButtonImage, which renders a default
        /// icon even when there is none.
        /// </summary>
        public bool GetShowCustomButtonImage(string id, IntPtr? hwnd)
        {
            try
            {
                var button = _ribbonHub.GetRibbonButton(hwnd, id);
                if (button != null)
                {
                    return button.Icon != null;
                }

                var toggleButton = _ribbonHub.GetRibbonToggleButton(hwnd, id);
                if (toggleButton != null)
                {
                    return toggleButton.Icon != null;
                }

                return false;
            }
            catch (Exception exception)
            {
                _topLevelExceptionHandler.HandleException(exception);
                return false;
            }
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the result is enumerated. The tabs and
        /// context menus are read at enumeration time, not when the method is called. It yields the
        /// repurposed commands first, then the ribbon root, then the context menus if there are
        /// any.
        /// </summary>
        public IEnumerable<IElement> GetStructure()
        {
            // The next-slide and previous-slide commands are registered as repurposed, so presses
            // of them arrive at OnRepurposedButtonPressed.
            var repurposedControlsExtension = new CommandCollectionElement();
            repurposedControlsExtension.Add(
                CommandElement.Create(
                    RepurposedCommandID.NextSlideCommand_PowerPoint,
                    RepurposableControlType.DisabledDefaultRibbon));
            repurposedControlsExtension.Add(
                CommandElement.Create(
                    RepurposedCommandID.PreviousSlideCommand_PowerPoint,
                    RepurposableControlType.DisabledDefaultRibbon));
            yield return repurposedControlsExtension;

            // The root holds the tabs taken from the ribbon structure at the moment this line is
            // reached during enumeration.
            var root = new RibbonRootElement();
            root.Add(
                new TabsElement(
                    _ribbonStructure.Tabs));

            yield return root;

            var contextMenus = _contextMenuExtensions.CreateContextMenus();
            // An empty context-menu collection yields no element, so the sequence has either two
            // or three items.
            if (!contextMenus.IsEmpty)
            {
                yield return new ContextMenusElement(
                    contextMenus);
            }
        }

        /// <summary>
        /// Only plain buttons are clicked here; an id that is unknown in this window does nothing.
        /// </summary>
        public void OnCustomButtonPressed(string id, IntPtr? hwnd)
        {
            try
            {
                var button = _ribbonHub.GetRibbonButton(hwnd, id);
                button?.Click();
            }
            catch (Exception exception)
            {
                _topLevelExceptionHandler.HandleException(exception);
            }
        }

        public void OnCustomDropDownOptionSelected(string id, IntPtr? hwnd, string selectedID, int selectedIndex)
        {
        }

        /// <summary>
        /// The isPressed argument is not used: the handler only calls Click on the toggle button
        /// found for this window.
        /// </summary>
        public void OnCustomToggleButtonPressed(string id, IntPtr? hwnd, bool isPressed)
        {
            try
            {
                var toggleButton = _ribbonHub.GetRibbonToggleButton(hwnd, id);
                toggleButton?.Click();
            }
            catch (Exception exception)
            {
                _topLevelExceptionHandler.HandleException(exception);
            }
        }

        /// <summary>
        /// The out value tells the host whether to suppress PowerPoint's own handling of the
        /// command: true suppresses it, false lets it run.
        /// </summary>
        public void OnRepurposedButtonPressed(RepurposedCommandID commandID, IntPtr? hwnd, out bool cancelDefault)
        {
            // A pending cancellation makes this press skip the add-in's action entirely. The flag
            // is cleared first, so only this one press is affected.
            if (_repurposedCommandCancellation.CancelNext)
            {
                _repurposedCommandCancellation.Reset();
                cancelDefault = false;
                return;
            }

            try
            {
                var action = _ribbonHub.GetRepurposedCommandAction(hwnd, commandID);
                if (action == null)
                {
                    cancelDefault = false;
                    return;
                }

                // TryExecute's result decides the outcome: true means the action handled the
                // command and the default is suppressed, false lets PowerPoint act.
                cancelDefault = action.TryExecute();
            }
            catch (Exception e)
            {
                // The default is suppressed only for a UserViewableException. Any other exception
                // lets PowerPoint's own behaviour run. The exception is reported in both cases.
                cancelDefault = e is UserViewableException;
                _topLevelExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// Goes through the same path as a button press, but a checkbox toggle has no way to
        /// suppress the default, so the cancel result is discarded.
        /// </summary>
        public void OnRepurposedCheckboxToggled(RepurposedCommandID commandID, IntPtr? hwnd, bool pressed)
        {
            OnRepurposedButtonPressed(commandID, hwnd, out var _);
        }

        /// <summary>
        /// Goes through the same path as a button press; here the cancel result is passed back to
        /// the host.
        /// </summary>
        public void OnRepurposedToggleButtonToggled(
            RepurposedCommandID commandID,
            IntPtr? hwnd,
            bool pressed,
            out bool cancelDefault)
        {
            OnRepurposedButtonPressed(commandID, hwnd, out cancelDefault);
        }
    }
}
