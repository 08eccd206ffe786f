/*
 * A ribbon button that opens data connections through the injected action and picks its icon from
 * the chart-editor license capability. Name comes from the constructor, and there is no key tip,
 * screen tip or super tip.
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
	public sealed class ShowDataConnectionsRibbonButton : IRibbonButton
	{
		private readonly IApplicationStateManager _applicationStateManager;
		private readonly IOfficeAction _officeAction;

		public ShowDataConnectionsRibbonButton(string id, string name, IOfficeAction officeAction, IApplicationStateManager applicationStateManager)
		{
			Id = id;
			Name = name;
			_officeAction = officeAction;
			_applicationStateManager = applicationStateManager;
		}

		public bool Enabled => _officeAction.CanExecute();

		/// <summary>
		/// Licensed users see the database icon, others the server icon, and the value is read
		/// again on each query.
		/// </summary>
		public AbstractIcons? Icon =>
			_applicationStateManager.State.HasLicenseCapability(LicenseCapability.ChartEditor)
				? AbstractIcons.database_24
				: AbstractIcons.server_24;

		public string Id { get; }
		/// <summary>
		/// Fires with this Id on any action or application state change, so a license change can
		/// swap the icon.
		/// </summary>
		public IObservable<string> Invalidated => _officeAction.CanExecuteChanged().Select(_ => Id).Merge(_applicationStateManager.StateChanged.Select(_ => Id));
		public string KeyTip => null;
		public string Name { get; }
		public string ScreenTip => null;
		public string SuperTip => null;

		public void Click()
		{
			_officeAction.Execute();
		}
	}
}
