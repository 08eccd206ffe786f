/*
 * Ribbon button that starts template insertion, with an icon and screen tip chosen on each read
 * from whether the application state has the Pro license capability. Invalidated merges the
 * action's can-execute changes with application state changes and emits the button id for either,
 * so the ribbon re-reads Enabled, Icon and ScreenTip. Click forwards straight to the wrapped
 * action.
 */
using System;
using System.Reactive;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.WebApi.Models;
using static System.Reactive.Linq.Observable;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon.Buttons
{
    internal class StartInsertTemplateRibbonButton : IRibbonButton
    {
        readonly IApplicationStateManager _applicationStateManager;
        readonly IOfficeAction _buttonAction;

        public StartInsertTemplateRibbonButton(string id, string name, string keyTip, IOfficeAction buttonAction, IApplicationStateManager applicationStateManager)
        {
            Id = id;
            Name = name;
            KeyTip = keyTip;
            _buttonAction = buttonAction;
            _applicationStateManager = applicationStateManager;
        }

        /// <summary>
        /// Enabled comes only from the action, not from the license check used for Icon and
        /// ScreenTip.
        /// </summary>
        public bool Enabled => _buttonAction.CanExecute();
        public AbstractIcons? Icon => _applicationStateManager.State.HasLicenseCapability(LicenseCapability.Pro)
            ? AbstractIcons.TemplatesCrownButton
            : AbstractIcons.TemplatesButton;

        public string Id { get; }
        public IObservable<string> Invalidated =>
            Merge(
                _buttonAction.CanExecuteChanged().Select(x => Id),
                _applicationStateManager.StateChanged.Select(x => Id));

        public string KeyTip { get; }
        public string Name { get; }

        public string ScreenTip =>
            _applicationStateManager.State.HasLicenseCapability(LicenseCapability.Pro)
                ? "Insert a Template"
                : "Get templates with Pro license";

        /// <summary>
        /// No super tip is supplied, so the screen tip alone carries the license hint.
        /// </summary>
        public string? SuperTip => null;

        public void Click()
        {
            _buttonAction.Execute();
        }
    }
}
