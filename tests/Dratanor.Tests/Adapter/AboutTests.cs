/*
 * Runs the About group's commands end to end through a ComposedWindow and checks the view model of
 * the popup each one opens. Each test builds the window with no licence capability, points it at a
 * LocalApiServer when a request is involved, bakes a command and executes it, then takes the
 * single popup through Shown. The feedback and licence flows finish after Execute has returned, so
 * their outcomes are polled with WaitUntil. The update test sends no requests; it pushes version
 * states into window.State itself and reads how the download page reacts.
 */
using System.Collections.Immutable;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.StateMachine.Models.VersionStates;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.Tests.PowerPoint;
using Dratanor.Tests.WebApi;
using Dratanor.WebApi.Models;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The ribbon's About group through the window's command container: the feedback form and the settings screen's
/// licence page, over a web API server on this machine.
/// </summary>
public sealed class AboutTests
{
    /// <summary>
    /// Polls every 20 ms for up to ten seconds and returns quietly on timeout, so a condition that
    /// never holds is reported by the assertions that follow.
    /// </summary>
    private static void WaitUntil(Func<bool> done)
    {
        var until = DateTime.UtcNow.AddSeconds(10);
        while (!done() && DateTime.UtcNow < until)
            Thread.Sleep(20);
    }

    /// <summary>
    /// Fails unless the window shows exactly one interface operation, that operation is a
    /// PopupWindowUiOperation, and the viewable it creates is a T.
    /// </summary>
    private static T Shown<T>(ComposedWindow window) =>
        Assert.IsType<T>(Assert.IsType<PopupWindowUiOperation>(Assert.Single(window.Interface)).CreateViewable());

    [Fact]
    public void TheReportBugButtonsFormSendsTheFeedbackAsABug()
    {
        using var server = new LocalApiServer();
        using var window = new ComposedWindow(LicenseCapability.None);
        window.OverWebApi(server.BaseUrl);

        window.Commands.Bake(new StartReportBugCommand()).Execute();
        var form = Shown<FeedbackVM>(window);
        form.Comment = "The legend is gone";
        var closed = false;
        form.RequestClose.Add((_, _) => closed = true, false);
        form.SendFeedbackCommand.Execute(null);
        // Stops on either outcome, so a failed send ends the wait early and the next assertion
        // reports it.
        WaitUntil(() => closed || form.HasFailed);

        Assert.True(form.IsDone && closed);
        var request = Assert.Single(server.Requests);
        Assert.Equal(("POST", "/api/v2/feedback/add"), (request.Method, request.PathAndQuery));
        // Each pattern finds a multipart form part: a line ending in its name, any further header
        // lines, a blank line, then the value.
        Assert.Matches("name=type\r\n(.+\r\n)*\r\nBug\r\n", request.Body);
        Assert.Matches("name=comment\r\n(.+\r\n)*\r\nThe legend is gone\r\n", request.Body);
        // The email address is never entered by this test.
        Assert.Matches("name=email\r\n(.+\r\n)*\r\nuser@example.test\r\n", request.Body);
    }

    [Fact]
    public void TheLicencePagesEmailLoginChecksTheLicenceAndActivatesTheOneTheServerHolds()
    {
        using var server = new LocalApiServer();
        // Canned replies keyed by request path, one for each step of the email login: the login
        // request, the confirmation check, the token, the grant and the licence.
        server.Bodies["/api/v2/account/request-email-login"] = "{\"token\":\"p1\"}";
        server.Bodies["/api/v2/account/check-auto-login"] = "{\"status\":\"validated\",\"token\":\"t1\"}";
        server.Bodies["/api/token"] = "{\"access_token\":\"a1\"}";
        server.Bodies["/api/v2/license/persistent-grant"] = "{\"email\":\"ann@example.test\",\"name\":\"Ann\",\"key\":\"K42/machine\"}";
        // renewBefore is thirty days from now in ticks, so the licence returned is not yet due for
        // renewal.
        server.Bodies["/api/v2/license"] = "{\"type\":\"license\",\"capabilities\":36,\"renewBefore\":" + DateTime.UtcNow.AddDays(30).Ticks +
            ",\"signature\":\"c2ln\",\"unit\":{\"type\":\"personal-tools\",\"canUserStartTrial\":false}}";
        using var window = new ComposedWindow(LicenseCapability.None);
        window.OverWebApi(server.BaseUrl);
        var licenseManager = window.UseLicenceManager();

        window.Commands.Bake(new StartActivateLicenseCommand(isInvokedFromStartScreen: false)).Execute();
        var settings = Shown<GruntSettingsVM>(window);
        var page = settings.License;
        var states = new List<LicenseViewState>();
        // The list is locked because it is read on the test thread while the page may raise State
        // changes from another.
        page.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(page.State)) lock (states) states.Add(page.State); };
        page.EmailAddress = "ann@example.test";
        page.Login.Execute(null);
        WaitUntil(() => { lock (states) return states.Contains(LicenseViewState.ValidLicense); });

        Assert.Equal(GruntSettingsMode.License, settings.Mode);
        lock (states)
            Assert.Equal([LicenseViewState.RequestingEmailLogin, LicenseViewState.WaitingForEmailConfirmation, LicenseViewState.CheckingForLicense,
                LicenseViewState.ValidLicense], states.Distinct());
        Assert.True(licenseManager.HasLicenseCapability(LicenseCapability.Edit | LicenseCapability.Export));
        // The licence request carries the email as a query parameter, with the @ percent-encoded
        // as %40.
        Assert.Contains(server.Requests, r => r.PathAndQuery.StartsWith("/api/v2/license?") && r.PathAndQuery.Contains("email=ann%40example.test"));
    }

    [Fact]
    public void TheUpdateNoticeOpensTheDownloadCenterWhichUpdatesToTheVersionAvailableAndOffersTheRestartOnceInstalled()
    {
        using var window = new ComposedWindow(LicenseCapability.None);
        var updates = 0;
        // Replaces the host's UpdateVersion member with a counter, so pressing Update is recorded
        // and nothing is installed.
        FakeHost.Of(window.Get<IApplicationStateManager>()).Members["UpdateVersion"] = (Action)(() => updates++);
        var current = window.State.Value.Version;
        var available = new UpdateVersionInformation(ReleaseVersion.Parse("2025.4-r0-4100"), "https://example.test/setup.msi",
            ImmutableArray<VersionReleaseNote>.Empty, "c1", "https://example.test/updater.exe", "c2", "updater.exe");
        // Publishes an update-available state built on the current version, which the download
        // page reads when it opens.
        window.State.OnNext(window.State.Value.WithVersion(current.WithUpdate(new UpdateAvailableVersionState(current.Current, available))));

        window.Commands.Bake(new ShowSettingsCommand(GruntSettingsMode.DownloadCenter)).Execute();
        var page = Shown<GruntSettingsVM>(window).DownloadCenter;
        Assert.Equal((UpdateVersionViewState.Default, true, "2025.4-r0-4100"), (page.State, page.NewVersionAvailable, page.NewVersion));
        // Restart stays disabled until the installed state arrives.
        Assert.False(page.Restart.CanExecute(null));
        page.Update.Execute(null);
        // Publishing the installed state by hand is what moves the page to Updated and clears
        // NewVersionAvailable.
        window.State.OnNext(window.State.Value.WithVersion(current.WithUpdate(new UpdatedVersionState(current.Current, available))));

        Assert.Equal(1, updates);
        Assert.Equal((UpdateVersionViewState.Updated, false), (page.State, page.NewVersionAvailable));
        Assert.True(page.Restart.CanExecute(null));
    }
}
