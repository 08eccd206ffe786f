/*
 * A ribbon button for inserting a Gantt chart that swaps to a locked icon and a Pro-license prompt
 * when the chart-editor capability is missing. Enabled and Click go straight to the injected
 * action. A change in the action's can-execute status or in the application state emits this
 * button's Id so the ribbon re-reads it.
 */
using System;
using System.Reactive.Linq;

using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.WebApi.Models;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon.Buttons
{
	public sealed class StartCreateGanttObjectRibbonButton : IRibbonButton
	{
		private readonly IApplicationStateManager _applicationStateManager;
		private readonly IOfficeAction _buttonAction;

		public StartCreateGanttObjectRibbonButton(string id, string name, string keyTip, IOfficeAction buttonAction, IApplicationStateManager applicationStateManager)
		{
			Id = id;
			Name = name;
			KeyTip = keyTip;
			_buttonAction = buttonAction;
			_applicationStateManager = applicationStateManager;
		}

		public bool Enabled => _buttonAction.CanExecute();

		/// <summary>
		/// Both icons are keyed to the same chart-editor capability as the chart button.
		/// </summary>
		public AbstractIcons? Icon =>
			_applicationStateManager.State.HasLicenseCapability(LicenseCapability.ChartEditor)
				? AbstractIcons.gantt_chart_large
				: AbstractIcons.gantt_chart_locked_large;

		public string Id { get; }

		public IObservable<string> Invalidated =>
			_buttonAction.CanExecuteChanged().Select(_ => Id).Merge(_applicationStateManager.StateChanged.Select(_ => Id));

		public string KeyTip { get; }
		public string Name { get; }

		/// <summary>
		/// Without the capability the prompt is the same one the chart button shows.
		/// </summary>
		public string ScreenTip
		{
			get
			{
				if (!_applicationStateManager.State.HasLicenseCapability(LicenseCapability.ChartEditor))
					return "Get Grunt charts with Pro license";

				return "Insert a Gantt chart";
			}
		}

		public string SuperTip => null;

		public void Click()
		{
			_buttonAction.Execute();
		}
	}
}
