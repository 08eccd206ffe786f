/*
 * A ribbon button for settings whose icon and screen tip switch to an update notice while the
 * application's version update state is a failed-update state. Enabled and Click pass straight
 * through to the injected action. The button reports itself as stale whenever the action's
 * can-execute status or the application state changes.
 */
using System;
using System.Reactive.Linq;

using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Oak.Core.StateMachine.Models.VersionStates;
using Dratanor.Office.Augmentation.Extensibility;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon.Buttons
{
	public sealed class SettingsUpdateRibbonButton : IRibbonButton
	{
		private readonly IApplicationStateManager _applicationStateManager;
		private readonly IOfficeAction _commandHandler;

		public SettingsUpdateRibbonButton(string id, string keyTip, IOfficeAction buttonAction, IApplicationStateManager applicationStateManager)
		{
			Id = id;
			KeyTip = keyTip;
			_commandHandler = buttonAction;
			_applicationStateManager = applicationStateManager;
		}

		public bool Enabled => _commandHandler.CanExecute();

		/// <summary>
		/// Read on each access, so a state change only shows once the ribbon asks again after
		/// Invalidated fires.
		/// </summary>
		public AbstractIcons? Icon =>
			_applicationStateManager.State.Version.Update is UpdateFailedVersionState
				? AbstractIcons.inform_64
				: AbstractIcons.settings_header_64;

		public string Id { get; }

		/// <summary>
		/// Each signal from either source is mapped to this button's Id, so one merged stream names
		/// the button to refresh.
		/// </summary>
		public IObservable<string> Invalidated =>
			_commandHandler.CanExecuteChanged().Select(_ => Id)
			               .Merge(_applicationStateManager.StateChanged.Select(_ => Id));

		public string KeyTip { get; }

		public string Name =>
			_applicationStateManager.State.Version.Update is UpdateFailedVersionState ? "Settings" : "Settings";

		/// <summary>
		/// Same state test as Icon, so the tip and the inform icon change together.
		/// </summary>
		public string ScreenTip =>
			_applicationStateManager.State.Version.Update is UpdateFailedVersionState ? "Update available" : "Settings";

		public string SuperTip => null;

		public void Click()
		{
			_commandHandler.Execute();
		}
	}
}
