/*
 * Builds and indexes the ribbon buttons, toggle buttons and repurposed-command actions made by the
 * injected factories, all sharing one action factory. The three dictionaries are filled only in
 * the constructor and are read by the lookup methods and the invalidation streams. Lookups return
 * null for unknown keys, and the invalidation properties merge the per-item streams into one
 * stream of keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;

using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Primitives;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
	public sealed class RibbonButtonManager : IRibbonButtonManager
	{
		/// <summary>
		/// Keyed by each button's own Id, not by the factory that made it.
		/// </summary>
		private readonly Dictionary<string, IRibbonButton> _buttons = new Dictionary<string, IRibbonButton>();
		private readonly Dictionary<RepurposedCommandID, IOfficeAction> _repurposedCommands = new Dictionary<RepurposedCommandID, IOfficeAction>();
		private readonly Dictionary<string, IRibbonToggleButton> _toggleButtons = new Dictionary<string, IRibbonToggleButton>();

		public RibbonButtonManager(
			IOfficeActionFactory officeActionFactory,
			IEnumerable<IRibbonButtonFactory> ribbonButtonFactories,
			IEnumerable<IRibbonToggleButtonFactory> ribbonToggleButtonFactories,
			IEnumerable<IPowerPointRepurposedCommandHandlerFactory> repurposedCommandHandlerFactories)
		{
			// Factories run in enumeration order, and a later button with an already used Id
			// replaces the earlier one.
			foreach (IRibbonButtonFactory factory in ribbonButtonFactories)
			{
				IRibbonButton button = factory.Create(officeActionFactory);
				_buttons[button.Id] = button;
			}

			foreach (IRibbonToggleButtonFactory factory in ribbonToggleButtonFactories)
			{
				IRibbonToggleButton button = factory.Create(officeActionFactory);
				_toggleButtons[button.Id] = button;
			}

			foreach (IPowerPointRepurposedCommandHandlerFactory factory in repurposedCommandHandlerFactories)
			{
				// Each key maps to one action, so two factories with the same command id leave the
				// last one's action.
				RepurposedCommandID repurposedCommandId = factory.RepurposedCommandId;
				IOfficeAction action = factory.CreateAction(officeActionFactory);
				_repurposedCommands[repurposedCommandId] = action;
			}
		}

		/// <summary>
		/// Each action's CanExecuteChanged is tagged with its dictionary key, so subscribers learn
		/// which command to re-query. A new merged observable is built on every property access.
		/// </summary>
		public IObservable<RepurposedCommandID> RepurposedCommandInvalidated =>
			Observable.Merge(_repurposedCommands.Select(kvp => kvp.Value.CanExecuteChanged().Select(x => kvp.Key)));

		public IObservable<string> RibbonButtonInvalidated => Observable.Merge(_buttons.Select(kvp => kvp.Value.Invalidated));

		public IObservable<string> RibbonToggleButtonInvalidated => Observable.Merge(_toggleButtons.Select(kvp => kvp.Value.Invalidated));

		/// <summary>
		/// Gives null when no factory registered the id, and callers must handle that.
		/// </summary>
		public IOfficeAction GetRepurposedCommandAction(RepurposedCommandID commandId)
		{
			return _repurposedCommands.TryGetValue(commandId, out var button) ? button : null;
		}

		public IRibbonButton GetRibbonButton(string buttonId)
		{
			return _buttons.TryGetValue(buttonId, out var button) ? button : null;
		}

		public IRibbonToggleButton GetRibbonToggleButton(string buttonId)
		{
			return _toggleButtons.TryGetValue(buttonId, out var button) ? button : null;
		}
	}
}
