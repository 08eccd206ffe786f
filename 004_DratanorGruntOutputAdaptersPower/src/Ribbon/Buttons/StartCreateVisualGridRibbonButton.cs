/*
 * Ribbon button that starts a visual grid, with an icon and screen tip that depend on whether the
 * current application state has the Pro license capability. Invalidated emits the button id
 * whenever the action's can-execute status or the application state changes, prompting a fresh
 * read of Enabled, Icon and ScreenTip, which are computed on each access. Click runs the wrapped
 * action directly.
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
    internal class StartCreateVisualGridRibbonButton : IRibbonButton
    {
        readonly IApplicationStateManager _applicationStateManager;
        readonly IOfficeAction _buttonAction;

        public StartCreateVisualGridRibbonButton(string id, string name, string keyTip, IOfficeAction buttonAction, IApplicationStateManager applicationStateManager)
        {
            Id = id;
            Name = name;
            KeyTip = keyTip;
            _buttonAction = buttonAction;
            _applicationStateManager = applicationStateManager;
        }

        /// <summary>
        /// Enabled does not depend on the license, so the button is enabled for a non-Pro state
        /// whenever the action can execute.
        /// </summary>
        public bool Enabled => _buttonAction.CanExecute();
        public AbstractIcons? Icon => _applicationStateManager.State.HasLicenseCapability(LicenseCapability.Pro)
            ? AbstractIcons.BigGridButtonProLicense
            : AbstractIcons.BigGridButton;

        public string Id { get; }
        /// <summary>
        /// Merge is Observable.Merge through the static using, so a change from either source emits
        /// the same id.
        /// </summary>
        public IObservable<string> Invalidated =>
            Merge(
                _buttonAction.CanExecuteChanged().Select(x => Id),
                _applicationStateManager.StateChanged.Select(x => Id));

        public string KeyTip { get; }
        public string Name { get; }

        public string ScreenTip =>
            _applicationStateManager.State.HasLicenseCapability(LicenseCapability.Pro)
                ? "Insert a Visual Grid"
                : "Get visual grid with Pro license";

        public string? SuperTip => null;

        public void Click()
        {
            _buttonAction.Execute();
        }
    }
}
