/*
 * Ribbon button that runs a stateful command handler on click and is enabled whenever that handler
 * reports it can execute. Its icon and screen tip depend on whether the current application state
 * grants the ImportExport license capability: a convert icon and plain tip with it, a closed lock
 * and a Pro-license tip without it. Both Icon and ScreenTip read the state on every call, so
 * neither caches the license result.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.WebApi.Models;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    public sealed class ConvertSelectedChartToGruntRibbonButton : IRibbonButton
    {
        private readonly IApplicationStateManager _applicationStateManager;
        private readonly IStatefulCommandHandler _commandHandler;

        public ConvertSelectedChartToGruntRibbonButton(string id, string name, string keyTip, IStatefulCommandHandler commandHandler, IApplicationStateManager applicationStateManager)
        {
            Id = id;
            Name = name;
            KeyTip = keyTip;
            _commandHandler = commandHandler;
            _applicationStateManager = applicationStateManager;
        }

        public bool Enabled => _commandHandler.CanExecute();

        public AbstractIcons? Icon => _applicationStateManager.State.HasLicenseCapability(LicenseCapability.ImportExport) ? AbstractIcons.Convert : AbstractIcons.LockClosedGradient;

        public string Id { get; }

        /// <summary>
        /// Both sources are needed: CanExecuteChanged affects Enabled, while state changes can flip
        /// the license check behind Icon and ScreenTip; each event is mapped to Id so the ribbon
        /// re-queries this button.
        /// </summary>
        public IObservable<string> Invalidated => Observable.Merge(EventObservable.From<ICommandEvaluator, EventArgs>(_commandHandler.CanExecuteChanged).Select(x => Id), _applicationStateManager.StateChanged.Select(x => Id));

        public string KeyTip { get; }

        public string Name { get; }

        public string ScreenTip => _applicationStateManager.State.HasLicenseCapability(LicenseCapability.ImportExport)
                        ? "Convert to Grunt chart"
                        : "Convert to Grunt chart with Pro license";

        public string SuperTip => null;

        public void Click()
        {
            _commandHandler.Execute();
        }
    }
}
