using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using Dratanor.Events;
using Dratanor.Office.Augmentation.EventArguments;
using Dratanor.Office.Primitives;

namespace Dratanor.Office.Augmentation
{
	/// <summary>
	/// Watches the built-in commands added to it through their hotkeys: BeforeAction is raised when
	/// the hotkey is pressed, and AfterAction once the host has run the command. The key press is
	/// left to the host, so the command itself still runs.
	/// </summary>
	public sealed class OfficeCommandHub : IOfficeCommandHub
	{
		private readonly Dictionary<RepurposedCommandID, IOfficeCommand> _commands = new Dictionary<RepurposedCommandID, IOfficeCommand>();
		private readonly IScheduler _scheduler;
		private EventSource<IOfficeCommandHub, OfficeCommandEventArgs> _afterAction;
		private EventSource<IOfficeCommandHub, OfficeCommandEventArgs> _beforeAction;
		private EventListener _listener;

		/// <summary>
		/// The scheduler runs on the host's UI thread: what it schedules runs after the key press
		/// has been handled there.
		/// </summary>
		public OfficeCommandHub(HotkeyCommandListener hotkeyCommandListener, IScheduler scheduler)
		{
			_scheduler = scheduler ?? throw new ArgumentNullException(nameof(scheduler));
			_listener.SubscribeWeak<HotkeyCommandListener, HotkeyCommandEventArgs>(hotkeyCommandListener.HotkeyPressed, OnHotkeyPressed);
		}

		public IEvent<IOfficeCommandHub, OfficeCommandEventArgs> AfterAction => _afterAction.Get();

		public IEvent<IOfficeCommandHub, OfficeCommandEventArgs> BeforeAction => _beforeAction.Get();

		/// <summary>
		/// A command added under an id that is already watched takes its place.
		/// </summary>
		public void AddCommand(IOfficeCommand command) => _commands[command.CommandID] = command;

		private void OnHotkeyPressed(HotkeyCommandListener sender, HotkeyCommandEventArgs args)
		{
			if (!_commands.TryGetValue(args.RepurposedCommandID, out var command))
				return;
			var commandArgs = new OfficeCommandEventArgs(command);
			_beforeAction.Raise(this, commandArgs);
			_scheduler.Schedule(() => _afterAction.Raise(this, commandArgs));
		}
	}
}
