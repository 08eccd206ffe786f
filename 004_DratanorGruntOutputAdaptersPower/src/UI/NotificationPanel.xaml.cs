/*
 * Keeps the notification view models shown in the panel, removes each one when it asks to close,
 * and publishes the height of the notification stack. Adding to Notifications raises a collection
 * change. That change weakly subscribes the panel to the new item's close request, and the close
 * handler later removes the item again. Size changes of the stack control feed
 * NotificationStackHeight, which raises its change event only when the stored value actually
 * differs.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Windows;
	using Events;
	using Events.Arguments;
	using Events.Natives;

	using System.Collections.Specialized;
	using System.Windows.Controls;

	using Oak.UI.Interfaces;

	/// <summary>
	/// Interaction logic for NotificationPanel.xaml
	/// </summary>
	public partial class NotificationPanel : UserControl, INotificationPanel
	{
		public NotificationPanel()
		{
			InitializeComponent();

			// The field already starts at zero, so this assignment hits the equality guard and
			// raises no event.
			NotificationStackHeight = 0;
			// The property initializer has already run, so Notifications is populated before this
			// subscription is made.
			m_listener.SubscribeWeak(new NativeCollectionChangedEvent<ObservableCollection<Oak.UI.ViewModels.NotificationVM>>(Notifications), NotificationsOnCollectionChanged);
		}

		public ObservableCollection<Oak.UI.ViewModels.NotificationVM> Notifications { get; } = new ObservableCollection<Oak.UI.ViewModels.NotificationVM>();

		public double NotificationStackHeight
		{
			get { return m_notificationStackHeight; }
			private set
			{
				// Repeated layout passes that report the same height therefore raise no duplicate
				// change notifications.
				if (m_notificationStackHeight == value) return;
				m_notificationStackHeight = value;
				m_notificationStackHeightChanged.Raise(this, EventArgs.Empty);
			}
		}
		public IEvent<NotificationPanel, EventArgs> NotificationStackHeightChanged => m_notificationStackHeightChanged.Get();

		private void NotificationOnClose(ICloseRequester sender, EventArgs eventArgs)
		{
			// The cast holds because the subscription in NotificationsOnCollectionChanged only
			// attaches this handler to NotificationVM items.
			var notification = (Oak.UI.ViewModels.NotificationVM)sender;
			Notifications.Remove(notification);
		}

		private void NotificationsOnCollectionChanged(ObservableCollection<Oak.UI.ViewModels.NotificationVM> sender, NotifyCollectionChangedEventArgs args)
		{
			switch (args.Action)
			{
				// Only Add and Replace carry new items that need a close subscription; Remove,
				// Move and Reset fall through the switch untouched.
				case NotifyCollectionChangedAction.Add:
				case NotifyCollectionChangedAction.Replace:
					foreach (Oak.UI.ViewModels.NotificationVM item in args.NewItems)
					{
						m_listener.SubscribeWeak(item.RequestClose, NotificationOnClose);
					}
					break;
			}
		}

		private void notificationStack_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			var height = e.NewSize.Height;
			// Heights of 1 or less count as empty, and others get one unit added: 40 gives 41,
			// while 0.5 or exactly 1 gives 0.
			NotificationStackHeight = height > 1
				? height + 1
				: 0;
		}

		public void Add(Oak.UI.ViewModels.NotificationVM notification)
		{
			Notifications.Add(notification);
		}

		#region Events
		Events.EventListener m_listener;
		private Events.EventSource<NotificationPanel, EventArgs> m_notificationStackHeightChanged;
		#endregion
		#region Fields
		private double m_notificationStackHeight;
		#endregion

	}
}
