using Dratanor.Foundation;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.StateMachine.Messages;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The application's notifications reach the user: pushed to their source, shown in the active window of the
/// composed add-in, their commands run through the window's command container.
/// </summary>
public sealed class NotificationTests
{
    [Fact]
    public void A_licence_whose_renewal_date_passes_while_the_add_in_runs_is_announced_and_its_License_button_opens_the_licence_page()
    {
        using var window = new ComposedWindow(LicenseCapability.Edit);
        window.UseNotifications();
        window.Activate();
        // The running add-in's state: its licence checked valid until its renewal date (long past), its daily check due.
        var now = DateTime.UtcNow;
        var state = window.State.Value;
        var machine = new FiniteStateMachine<ApplicationState>(window.Get<IStateMachineEffectHandler<ApplicationState>>(),
            new ApplicationState(state.Progress, state.Fingerprint, state.Version, state.LicenseState, state.UserGuide, state.Ui, now.AddDays(-2), now, now));

        // The state manager's clock ticks.
        machine.Update(new TimeLicenseMessage(now));

        var shown = Assert.IsType<UINotificationOperation>(Assert.Single(window.Interface));
        Assert.Equal(("Grunt license must be updated. Internet connection is required.", AppNotificationType.Error), (shown.Text, shown.Type));
        // The window's notification handler shows it with the window's command container; its one button is clicked.
        var license = Assert.IsType<AppNotificationCommand<ShowSettingsCommand>>(Assert.Single(shown.Commands));
        Assert.Equal("License", license.Text);
        new NotificationVM(shown.Text, shown.Type, shown.Commands, window.Commands).ExecuteCommand.Execute(license);
        var settings = Assert.IsType<GruntSettingsVM>(Assert.IsType<PopupWindowUiOperation>(window.Interface[1]).CreateViewable());
        Assert.Equal(GruntSettingsMode.License, settings.Mode);
    }

    [Fact]
    public void A_notification_pushed_while_no_window_is_active_is_shown_once_one_becomes_active()
    {
        using var window = new ComposedWindow(LicenseCapability.None);
        window.UseNotifications();
        window.Get<IAppNotificationSource>().Push(new AppNotification("Project dumped.", AppNotificationType.Information,
            FunctionalList<IAppNotificationCommand>.Empty, "dump"));
        Assert.Empty(window.Interface);

        window.Activate();

        Assert.Equal("Project dumped.", Assert.IsType<UINotificationOperation>(Assert.Single(window.Interface)).Text);
    }
}
