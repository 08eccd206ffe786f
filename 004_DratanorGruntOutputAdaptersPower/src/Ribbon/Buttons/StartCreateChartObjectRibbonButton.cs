/*
 * A ribbon button for inserting a chart that shows a locked icon and a Pro-license prompt when the
 * application state lacks the chart-editor capability. Enabled and Click delegate to the injected
 * action, so the license only changes what is shown here. The button is invalidated on action or
 * application state changes, so its icon and tip are re-read.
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
	public sealed class StartCreateChartObjectRibbonButton : IRibbonButton
	{
		private readonly IApplicationStateManager _applicationStateManager;
		private readonly IOfficeAction _buttonAction;

		public StartCreateChartObjectRibbonButton(string id, string name, string keyTip, IOfficeAction buttonAction, IApplicationStateManager applicationStateManager)
		{
			Id = id;
			Name = name;
			KeyTip = keyTip;
			_buttonAction = buttonAction;
			_applicationStateManager = applicationStateManager;
		}

		public bool Enabled => _buttonAction.CanExecute();

		/// <summary>
		/// Chosen on each read, so it needs Invalidated to fire before the ribbon shows a new
		/// license state.
		/// </summary>
		public AbstractIcons? Icon =>
			_applicationStateManager.State.HasLicenseCapability(LicenseCapability.ChartEditor)
				? AbstractIcons.chart_bar_2d_large
				: AbstractIcons.chart_bar_2d_locked_large;

		public string Id { get; }

		public IObservable<string> Invalidated =>
			_buttonAction.CanExecuteChanged().Select(_ => Id).Merge(_applicationStateManager.StateChanged.Select(_ => Id));

		public string KeyTip { get; }
		public string Name { get; }

		/// <summary>
		/// The license check comes first, and the insert text appears only when the capability is
		/// present.
		/// </summary>
		public string ScreenTip
		{
			get
			{
				if (!_applicationStateManager.State.HasLicenseCapability(LicenseCapability.ChartEditor))
					return "Get Grunt charts with Pro license";

				return "Insert a Chart";
			}
		}

		public string SuperTip => null;

		public void Click()
		{
			_buttonAction.Execute();
		}
	}
}
