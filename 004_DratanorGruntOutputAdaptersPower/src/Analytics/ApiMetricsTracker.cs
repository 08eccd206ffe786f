/*
 * Sends usage metrics to the web API. SendEvent picks a sender by the runtime type of the metric
 * data. Each sender wraps its event in a SoftwareMetric envelope with device, session, license and
 * version details, then calls TrackSoftwareMetric. The PowerPoint startup event is guarded by the
 * shared _powerPointUsageSent stamp, so it goes out at most once per day, with days counted on a
 * clock set back three hours. An hourly timer started in the constructor clears that stamp once
 * the day rolls over and sends a fresh startup event. Dispose stops the timer.
 */
using System;
using System.Globalization;
using System.Reactive.Linq;
using System.Threading.Tasks;

using Dratanor.Analytics;
using Dratanor.Library;
using Dratanor.Logging;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Environment;
using Dratanor.WebApi;
using Dratanor.WebApi.Models.Metrics.v1;
using JetBrains.Annotations;
using static Dratanor.Licensing.MachineIdentification;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Analytics
{
    public sealed class ApiMetricsTracker : IMetricsTracker, IDisposable
    {
        public ApiMetricsTracker( [NotNull] IApplicationStateManager applicationStateManager,
                                  [NotNull] IEnvironment environment,
                                  [NotNull] IWebApiClient webApiClient )
        {
            _applicationStateManager = applicationStateManager ?? throw new ArgumentNullException( nameof( applicationStateManager ) );
            _environment = environment ?? throw new ArgumentNullException( nameof( environment ) );
            _webApiClient = webApiClient ?? throw new ArgumentNullException( nameof( webApiClient ) );


            // Interval first fires one hour after construction and then every hour. The
            // subscription is kept so that Dispose can stop it.
            _subscription = Observable.Interval( TimeSpan.FromHours(1) ).Subscribe( _ => OnTimerTick() );
        }


        /// <summary>
        /// The envelope is built fresh for each send, so the session id, license and version are
        /// read at send time, not at construction.
        /// </summary>
        private SoftwareMetric CreateSoftwareMetric( )
        {
            string deviceId = _environment.ClientId;
            string sessionId = _environment.GetSessionId();
            var license = _applicationStateManager.GetEmailAddress( );
            var version = _environment.GetCurrentVersion();
            string reporterId = "YOUR_REPORTER_ID";

            return SoftwareMetric.Create( sessionId, reporterId, version.ToVersion(), deviceId, license );
        }

        /// <summary>
        /// Setting local time back three hours moves the day boundary to 03:00. For example, 02:30
        /// on the 5th gives the 4th, while 03:30 gives the 5th.
        /// </summary>
        private DateTime GetDate( ) => DateTime.Now.AddHours( -3 );

        /// <summary>
        /// Dates are compared only after a startup event was sent. Suppose it was sent at 10:00 on
        /// the 4th, stored as 07:00 on the 4th. A tick at 02:00 on the 5th still sees the 4th and
        /// does nothing. The tick at 03:00 gives 00:00 on the 5th, so the stamp is cleared and a
        /// startup event with version "Unknown" and no load time is sent, which stamps it again.
        /// </summary>
        private async void OnTimerTick()
        {
            DateTime now = GetDate();

            if (_powerPointUsageSent!=null)
            {
                if (_powerPointUsageSent.Value.Date < now.Date)
                {
                    // The stamp must be cleared first, because SendPowerPointStartupMetricData
                    // returns early while it is set, and the resend would then be dropped.
                    _powerPointUsageSent = null;
                    await SendEvent( PowerPointStartupMetricData.Create( "Unknown" ) ).ConfigureAwait( false );
                }
            }

        }

        /// <summary>
        /// A null argument, or a type that no case matches, falls to default and throws
        /// NotSupportedException. Like a failed web call, that exception is logged inside this
        /// method and not passed to the caller.
        /// </summary>
        public async Task SendEvent( [NotNull] IMetricsData metricsData )
        {
            try
            {
                switch( metricsData )
                {
                    case ActionMetricData actionMetricData:
                        await SendActionMetricData( actionMetricData ).ConfigureAwait( false );
                        break;
                    case PowerPointStartupMetricData powerPointStartupMetricData:
                        await SendPowerPointStartupMetricData( powerPointStartupMetricData ).ConfigureAwait( false );
                        break;
                    case CommandMetricData commandMetricData:
                        await SendCommandMetricData( commandMetricData ).ConfigureAwait( false );
                        break;
                    default:
                        throw new NotSupportedException();
                }
            }
            catch( Exception e )
            {
                Logger.Log( e );
            } // Ignore why we can't send the error: Log it and move on
        }

        private async Task SendActionMetricData( [NotNull] ActionMetricData actionMetricData )
        {
            var metricEvent = SoftwareMetricEvent.Create( actionMetricData.Action );
            var softwareMetric = CreateSoftwareMetric().WithEvent( metricEvent );
            await _webApiClient.TrackSoftwareMetric( softwareMetric ).ConfigureAwait( false );
        }

        private async Task SendCommandMetricData( [NotNull] CommandMetricData commandMetricData )
        {
            var metricEvent = SoftwareMetricEvent.Create( commandMetricData.EventTypeId, commandMetricData.Observations, commandMetricData.Measurements );
            var softwareMetric = CreateSoftwareMetric().WithEvent( metricEvent );
            await _webApiClient.TrackSoftwareMetric( softwareMetric ).ConfigureAwait( false );
        }

        private async Task SendPowerPointStartupMetricData( [NotNull] PowerPointStartupMetricData powerPointStartupMetricData )
        {
            if( _powerPointUsageSent != null )
                return; // We are only sending this event once per run.

            // The stamp is set before the web call. If that call fails, the event still counts as
            // sent until the timer clears the stamp on the next shifted day.
            _powerPointUsageSent = GetDate();

            var softwareMetric = CreateSoftwareMetric();
            SoftwareMetricEvent metricEvent = SoftwareMetricEvent.Create( Guid.Parse( "670b8d1b-ed08-41a5-95ce-a52f75c930f9" ) )
                                                                 .WithObservation( "OperativeSystemName", "Windows" )
                                                                 .WithObservation( "OperativeSystemVersion", WindowsVersion.GetCurrent().ToString() )
                                                                 .WithObservation( "ApplicationName", "PowerPoint" )
                                                                 .WithObservation( "ApplicationVersion", powerPointStartupMetricData.PowerPointVersion )
                                                                 .WithObservation( "Locale", CultureInfo.CurrentCulture.Name )
                                                                 .WithObservation( "DecimalSeparator", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator )
                                                                 .WithObservation( "GroupSeparator", CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator )
                                                                 .WithObservation( "FingerPrint", Version2.Fingerprint )
                                                                 .WithObservation( "Architecture", _applicationStateManager.State.Version.Architecture.ToString() )
                                                                 .WithObservation( "AllowUpdates", _applicationStateManager.State.Version.UpdateStrategy.ToString() )
                                                                 .WithObservation( "InstalledLocation", _environment.InstalledPerMachine ? "PerMachine" : "PerUser" );

            // The load time becomes a measurement only when the caller supplied one. The timer's
            // resend uses Create(version), so it has none.
            if( powerPointStartupMetricData.StartupLoadTime != null )
                metricEvent = metricEvent.WithMeasurement( "StartupLoadTime", powerPointStartupMetricData.StartupLoadTime.Value );

            softwareMetric = softwareMetric.WithEvent( metricEvent );
            await _webApiClient.TrackSoftwareMetric( softwareMetric ).ConfigureAwait( false );
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }

        private readonly IApplicationStateManager _applicationStateManager;
        private readonly IEnvironment _environment;
        private readonly IWebApiClient _webApiClient;

        private readonly IDisposable _subscription;

        /// <summary>
        /// Holds the shifted time of the last startup send. Null means none has been sent yet, or
        /// the day has rolled over since.
        /// </summary>
        private DateTime? _powerPointUsageSent = null;
    }
}
