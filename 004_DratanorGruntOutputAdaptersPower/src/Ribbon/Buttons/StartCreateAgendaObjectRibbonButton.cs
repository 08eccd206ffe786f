/*
 * A ribbon button for inserting an Agenda chapter, with a license-dependent icon and a screen tip
 * that also depends on an "Agenda" configuration switch. Clicking and enablement delegate to the
 * injected action. It asks to be redrawn when the action's can-execute status or the application
 * state changes.
 */
using System;
using System.Reactive.Linq;

using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.WebApi.Models;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon.Buttons
{
	public sealed class StartCreateAgendaObjectRibbonButton : IRibbonButton
	{
		private readonly IApplicationStateManager _applicationStateManager;
		private readonly IOfficeAction _buttonAction;
		private readonly IConfiguration _configuration;

		public StartCreateAgendaObjectRibbonButton(
			string id,
			string name,
			string keyTip,
			IOfficeAction buttonAction,
			IConfiguration configuration,
			IApplicationStateManager applicationStateManager)
		{
			Id = id;
			Name = name;
			KeyTip = keyTip;
			_buttonAction = buttonAction;
			_configuration = configuration;
			_applicationStateManager = applicationStateManager;
		}

		public bool Enabled => _buttonAction.CanExecute();

		/// <summary>
		/// The locked scorecard icon marks the missing chart-editor capability.
		/// </summary>
		public AbstractIcons? Icon =>
			_applicationStateManager.State.HasLicenseCapability(LicenseCapability.ChartEditor)
				? AbstractIcons.scorecard_large
				: AbstractIcons.scorecard_locked_large;

		public string Id { get; }

		public IObservable<string> Invalidated =>
			_buttonAction.CanExecuteChanged().Select(_ => Id).Merge(_applicationStateManager.StateChanged.Select(_ => Id));

		public string KeyTip { get; }
		public string Name { get; }

		/// <summary>
		/// Checks run in order, so the license message wins: without the capability the Pro prompt
		/// shows even when "Agenda" is disabled. With the capability but "Agenda" off, the tip
		/// reads "coming soon". Only when both hold does the plain insert text appear.
		/// </summary>
		public string ScreenTip
		{
			get
			{
				if (!_applicationStateManager.State.HasLicenseCapability(LicenseCapability.ChartEditor))
					return "Get Grunt Agenda with Pro license";

				if (!_configuration.IsEnabled("Agenda"))
					return "Insert Agenda chapter (coming soon)";

				return "Insert Agenda chapter";
			}
		}

		public string SuperTip => null;

		public void Click()
		{
			_buttonAction.Execute();
		}
	}
}
