/*
 * Carries out the side effects an application state machine asks for, one handler class per effect
 * type. Each handler does its I/O through injected services (key-value store, cloud and web API
 * clients, environment, notification source, URL navigation) and reports outcomes by calling the
 * messagePipe callback with result messages. User guide data is persisted as JSON under three
 * store keys: "userguideItems", "userguideConsumed" and "userguideUnreported". The two save
 * handlers write these keys and the load handler reads them back, so the item type used on both
 * sides has to stay in step. The handlers hold no mutable fields, and many of them finish
 * synchronously despite being declared async.
 */
using Dratanor.Library.Net;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using WebApi = Dratanor.WebApi;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.StateMachine.Messages;
using Dratanor.Foundation;
using Grunt.Api.Models.Authentication;
using System;
using System.Linq;
using System.Threading.Tasks;
using Dratanor.Oak.Core.Commands;
using Dratanor.WebApi.Models.UserGuide;
using System.Collections.Immutable;
using System.Text.Json;

namespace Dratanor.Oak.Core.StateMachine.EffectHandlers
{
	/// <summary>
	/// Rebuilds the user guide state from the three persisted keys and always answers with exactly
	/// one LoadUserGuideResultMessage, even when reading fails.
	/// </summary>
	[AutoRegister(LifestyleType.Transient)]
	public sealed class LoadUserGuideEffectHandler : IApplicationStateEffectHandler<LoadUserGuideEffect>
	{
		private readonly IKeyValueStore _store;

		public LoadUserGuideEffectHandler(IKeyValueStore keyValueStore)
		{
			_store = keyValueStore ?? throw new ArgumentNullException(nameof(keyValueStore));
		}

		/// <summary>
		/// A missing key, or a stored literal "null", gives an empty set. Duplicate entries
		/// collapse into one. Malformed JSON throws a JsonException, which Handle catches. The
		/// value is written as an ImmutableHashSet but read as a string array; both are a JSON
		/// array of strings.
		/// </summary>
		static ImmutableHashSet<string> GetConsumed(IKeyValueStore store)
		{
			var json = store.Get("userguideConsumed");
			if (json == null) return ImmutableHashSet<string>.Empty;
			return JsonSerializer.Deserialize(json, UserGuideJsonContext.Default.StringArray)
				?.ToImmutableHashSet()
				?? ImmutableHashSet<string>.Empty;
		}

		/// <summary>
		/// Returns null rather than an empty array when the key is absent or holds "null"; Handle
		/// uses that null to pick UserGuideState.Empty. A stored "[]" is not null, so it still goes
		/// through UserGuideState.Create with zero items.
		/// </summary>
		static ImmutableArray<UserGuideItem>? GetItems(IKeyValueStore store)
		{
			var json = store.Get("userguideItems");
			if (json == null) return null;
			var items = JsonSerializer.Deserialize(json, UserGuideJsonContext.Default.UserGuideItemArray);
			return items?.ToImmutableArray();
		}

		/// <summary>
		/// Same contract as GetConsumed: a missing key or JSON null yields an empty set.
		/// </summary>
		ImmutableHashSet<string> GetUnreported(IKeyValueStore store)
		{
			var json = store.Get("userguideUnreported");
			if (json == null)
				return ImmutableHashSet<string>.Empty;
			var arr = JsonSerializer.Deserialize(json, UserGuideJsonContext.Default.StringArray);
			if(arr == null)
				return ImmutableHashSet<string>.Empty;
			return arr.ToImmutableHashSet();
		}

		public async Task Handle(LoadUserGuideEffect effect, Action<IApplicationMessage> messagePipe)
		{
			try
			{
				var items = GetItems(_store);
				// When no items are stored, the consumed and unreported keys are not read at all,
				// so leftover values under those keys are ignored.
				if (items != null)
				{
					var consumed = GetConsumed(_store);
					var unreported = GetUnreported(_store);
					var guide = UserGuideState.Create(items.Value, consumed, unreported);
					messagePipe(new LoadUserGuideResultMessage(guide));
				}
				else
				{
					messagePipe(new LoadUserGuideResultMessage(UserGuideState.Empty));
				}
			}
			catch
			{
				// Persisted state was unreadable — report an empty guide before rethrowing.
				messagePipe(new LoadUserGuideResultMessage(UserGuideState.Empty));
				// The empty result is sent first so the state machine is not left waiting; the
				// exception then still reaches the caller.
				throw;
			}
		}
	}

	/// <summary>
	/// Exchanges an access token for a persistent grant. If the grant is refused with a 403, it
	/// creates a Tools license and retries the grant once.
	/// </summary>
	[AutoRegister(LifestyleType.Transient)]
	public sealed class MicrosoftLoginEffectHandler : IApplicationStateEffectHandler<MicrosoftLoginEffect>
	{
		private readonly ICloudClient _cloudClient;

		public MicrosoftLoginEffectHandler(ICloudClient client)
		{
			_cloudClient = client;
		}

		public async Task Handle(MicrosoftLoginEffect effect, Action<IApplicationMessage> messagePipe)
		{
			try
			{
				var cloudLoginResponse = await _cloudClient.PersistentGrant(effect.AccessToken, true);
				var message = new SetUserAccountMessage(
					fingerprint: cloudLoginResponse.Fingerprint,
					emailAddress: cloudLoginResponse.Email,
					name: cloudLoginResponse.Name,
					manual: true);
				messagePipe(message);
			}
			catch (Exception ex)
			{
				// The refusal is detected only by this text appearing in the exception message.
				// Any other failure is swallowed after sending ErrorLicenseMessage. If the license
				// creation or the retry throws, that exception leaves the catch block and no
				// message is sent.
				if (ex.Message.Contains("403 (Forbidden)"))
				{
					//License does not exist. Create the license
					await _cloudClient.CreateLicense(effect.EmailAddress, global::Grunt.Api.Models.Licenses.LicenseType.Tools, effect.FirstName, effect.LastName);
					//Retry persistent grant
					var cloudLoginResponse = await _cloudClient.PersistentGrant(effect.AccessToken, true);
					var message = new SetUserAccountMessage(
						fingerprint: cloudLoginResponse.Fingerprint,
						emailAddress: cloudLoginResponse.Email,
						name: cloudLoginResponse.Name,
						manual: true);
					messagePipe(message);
				}
				else
				{
					messagePipe(new ErrorLicenseMessage());
				}
			}
		}
	}

	[AutoRegister(LifestyleType.Transient)]
	public sealed class OpenWebPageEffectHandler : IApplicationStateEffectHandler<OpenWebPageEffect>
	{
		private readonly IUrlNavigation _urlNavigation;

		public OpenWebPageEffectHandler(IUrlNavigation urlNavigation)
		{
			_urlNavigation = urlNavigation;
		}

		public async Task Handle(OpenWebPageEffect effect, Action<IApplicationMessage> messagePipe)
		{
			// Only navigates; no message is sent back, so the state machine gets no confirmation.
			_urlNavigation.Navigate(effect.Url);
		}
	}

	[AutoRegister(LifestyleType.Transient)]
	public sealed class ReportUserGuideEffectHandler : IApplicationStateEffectHandler<ReportUserGuideEffect>
	{
		private readonly WebApi.IWebApiClient _client;

		public ReportUserGuideEffectHandler(WebApi.IWebApiClient client)
		{
			_client = client ?? throw new ArgumentNullException(nameof(client));
		}

		public async Task Handle(ReportUserGuideEffect effect, Action<IApplicationMessage> messagePipe)
		{
			try
			{
				// UserGuideConsumptionMessage is sent only after the server accepts the report.
				// Exceptions other than ServerConnectionException propagate without any message.
				await _client.ReportUserGuide(effect.Email, effect.Fingerprint, effect.Consumed.ToArray());
				messagePipe(new UserGuideConsumptionMessage(effect.Consumed));
			}
			catch (WebApi.Exceptions.ServerConnectionException)
			{
				// Server unreachable — keep unreported items for next attempt.
			}
		}
	}

	[AutoRegister(LifestyleType.Transient)]
	public sealed class RequestEmailLoginEffectHandler : IApplicationStateEffectHandler<RequestEmailLoginEffect>
	{
		private readonly ICloudClient _cloudClient;

		public RequestEmailLoginEffectHandler(ICloudClient cloudClient)
		{
			_cloudClient = cloudClient;
		}

		public async Task Handle(RequestEmailLoginEffect effect, Action<IApplicationMessage> messagePipe)
		{
			try
			{
				var response = await _cloudClient.RequestEmailLogin(effect.EmailAddress, global::Grunt.Api.Models.Authentication.EmailLoginContext.Tools);
				var partialToken = response.PartialToken;
				// A null partial token means the address has no account, which routes to the
				// no-account message instead of the normal login response.
				if (partialToken == null)
				{
					messagePipe(new NoAccountEmailLoginResponseMessage(effect.EmailAddress));
				}
				else
				{
					messagePipe(new EmailLoginResponseMessage(effect.EmailAddress, partialToken));
				}
			}
			catch (Exception ex) when (ex is System.Net.Http.HttpRequestException or TaskCanceledException or WebApi.Exceptions.ServerConnectionException)
			{
				// Network or server unavailable — route to the error screen.
				messagePipe(new ErrorLicenseMessage());
			}
			catch
			{
				// Unexpected failures also show the error screen, and are then rethrown so they
				// are not hidden.
				messagePipe(new ErrorLicenseMessage());
				throw;
			}
		}
	}

	[AutoRegister(LifestyleType.Transient)]
	public sealed class RequestTimeEffectHandler : IApplicationStateEffectHandler<RequestTimeEffect>
	{
		public async Task Handle(RequestTimeEffect effect, Action<IApplicationMessage> messagePipe)
		{
			// Answers with the current UTC time, taken when the handler runs.
			messagePipe(new TimeLicenseMessage(DateTime.UtcNow));
		}
	}

	[AutoRegister(LifestyleType.Transient)]
	public sealed class SaveLicenseEffectHandler : IApplicationStateEffectHandler<SaveLicenseEffect>
	{
		private readonly IEnvironment _environment;

		public SaveLicenseEffectHandler(IEnvironment environment)
		{
			_environment = environment?? throw new ArgumentNullException(nameof(environment));
		}

		/// <summary>
		/// Flattens the session state into StoredLicenseData. Without a LicenseState, only the
		/// fingerprint is set: email and name are null, and expiry and capabilities are 0. Without
		/// a LicenseUnitState, only the account fields are added.
		/// </summary>
		StoredLicenseData CreateLicenseData(SaveLicenseEffect effect)
		{
			var fingerprint = effect.SessionState.Fingerprint;
			string? email = null;
			string? name = null;
			long licenseExpiresOn = 0;
			string? licenseErrorCode = null;
			int licenseCapabilities = 0;
			ILicenseUnitInformation? information = null;
			if (effect.SessionState.LicenseState is LicenseState licenseState)
			{
				email = licenseState.Account.Email;
				name = licenseState.Account.Name ?? null;
				if (licenseState.LicenseUnitState is LicenseUnitState unitState)
				{
					// The unit's Signature is what fills the licenseErrorCode argument of
					// StoredLicenseData.
					licenseErrorCode = unitState.Signature;
					licenseExpiresOn = unitState.RenewBefore;
					// Capabilities is stored as its integer value, so the stored number depends on
					// the enum's underlying values.
					licenseCapabilities = (int)unitState.Capabilities;
					information = unitState.Information;
				}
			}
			return new StoredLicenseData(fingerprint, email, name, licenseExpiresOn, licenseErrorCode, licenseCapabilities, information);
		}

		public async Task Handle(SaveLicenseEffect effect, Action<IApplicationMessage> messagePipe)
		{
			var licenseData = CreateLicenseData(effect);
			_environment.StoreLicense(licenseData);
		}
	}
	/// <summary>
	/// Writes only the consumed and unreported sets, leaving "userguideItems" unchanged; use
	/// SaveUserGuideEffectHandler when the items change as well.
	/// </summary>
	[AutoRegister(LifestyleType.Transient)]
	public sealed class SaveUserGuideConsumptionEffectHandler
		: IApplicationStateEffectHandler<SaveUserGuideConsumptionEffect>
	{
		private readonly IKeyValueStore _store;

		public SaveUserGuideConsumptionEffectHandler(IKeyValueStore store)
		{
			_store = store ?? throw new ArgumentNullException(nameof(store));
		}

		public async Task Handle(SaveUserGuideConsumptionEffect effect, Action<IApplicationMessage> messagePipe)
		{
			_store.Set("userguideConsumed",   System.Text.Json.JsonSerializer.Serialize(effect.State.Consumed,   UserGuideJsonContext.Default.ImmutableHashSetString));
			_store.Set("userguideUnreported", System.Text.Json.JsonSerializer.Serialize(effect.State.Unreported, UserGuideJsonContext.Default.ImmutableHashSetString));
		}
	}
	[AutoRegister(LifestyleType.Transient)]
	public sealed class SaveUserGuideEffectHandler : IApplicationStateEffectHandler<SaveUserGuideEffect>
	{
		private readonly IKeyValueStore _store;

		public SaveUserGuideEffectHandler(IKeyValueStore store)
		{
			_store = store ?? throw new ArgumentNullException(nameof(store));
		}

		public async Task Handle(SaveUserGuideEffect effect, Action<IApplicationMessage> messagePipe)
		{
			var guide = effect.State;

			// Items are saved as a plain array of Items.Values, in the order Values enumerates
			// them; on load, GetItems reads this array back and UserGuideState.Create rebuilds the
			// state.
			_store.Set("userguideItems",      System.Text.Json.JsonSerializer.Serialize(guide.Items.Values.ToArray(),  UserGuideJsonContext.Default.UserGuideItemArray));
			_store.Set("userguideConsumed",   System.Text.Json.JsonSerializer.Serialize(guide.Consumed,               UserGuideJsonContext.Default.ImmutableHashSetString));
			_store.Set("userguideUnreported", System.Text.Json.JsonSerializer.Serialize(guide.Unreported,             UserGuideJsonContext.Default.ImmutableHashSetString));
		}
	}

	[AutoRegister(LifestyleType.Transient)]
	public sealed class SetReleaseTrackEffectHandler : IApplicationStateEffectHandler<SetReleaseTrackEffect>
	{
		private readonly WebApi.IWebApiClient _client;
		private readonly IEnvironment _environment;

		public SetReleaseTrackEffectHandler(WebApi.IWebApiClient client, IEnvironment environment)
		{
			_client = client ?? throw new ArgumentNullException(nameof(client));
			_environment = environment ?? throw new ArgumentNullException(nameof(environment));
		}

		public async Task Handle(SetReleaseTrackEffect effect, Action<IApplicationMessage> messagePipe)
		{
			try
			{
				// The track is stored locally only after the server call succeeds. When the server
				// is unreachable, neither side changes and no message is sent.
				await _client.SetReleaseTrack(effect.Email, effect.Fingerprint, effect.Track);
				// Persist locally.
				_environment.SetReleaseTrack(effect.Track);
			}
			catch (WebApi.Exceptions.ServerConnectionException)
			{
				// Server unreachable.
			}
		}
	}

	[AutoRegister(LifestyleType.Transient)]
	public sealed class ShowNotificationEffectHandler : IApplicationStateEffectHandler<ShowNotificationEffect>
	{
		private readonly IAppNotificationSource _notificationSource;

		public ShowNotificationEffectHandler(IAppNotificationSource notificationSource)
		{
			_notificationSource = notificationSource;
		}

		AppNotification GenerateNotification(ShowNotificationEffect effect)
		{
			// Update offers a restart, and UpdateAvailable opens settings in DownloadCenter mode.
			// Every other type, including any added later, falls to the default branch as an error
			// notification with a License settings button.
			switch (effect.Type)
			{
				case ShowNotificationEffect.NotificationType.Update: return new AppNotification(
					effect.Text,
					AppNotificationType.Information,
					FunctionalList.Create<IAppNotificationCommand>(
						AppNotificationCommand.Create("Restart now", new RestartCommand())),
					"state-notification");
				case ShowNotificationEffect.NotificationType.UpdateAvailable: return new AppNotification(
					effect.Text,
					AppNotificationType.Information,
					FunctionalList.Create<IAppNotificationCommand>(
						AppNotificationCommand.Create("Update", new ShowSettingsCommand(GruntSettingsMode.DownloadCenter))),
					"update-notification");
				default: return new AppNotification(
					effect.Text,
					AppNotificationType.Error,
					FunctionalList.Create<IAppNotificationCommand>(
						AppNotificationCommand.Create("License", new ShowSettingsCommand())),
					"license-notification");
			}
		}

		public async Task Handle(ShowNotificationEffect effect, Action<IApplicationMessage> messagePipe)
		{
			_notificationSource.Push(GenerateNotification(effect));
		}
	}
	[AutoRegister(LifestyleType.Transient)]
	public sealed class ShowUserGuideNotificationEffectHandler : IApplicationStateEffectHandler<ShowUserGuideNotificationEffect>
	{
		private readonly IAppNotificationSource _notificationSource;

		public ShowUserGuideNotificationEffectHandler(IAppNotificationSource notificationSource)
		{
			_notificationSource = notificationSource;
		}

		/// <summary>
		/// Builds a single informational notification whose only command opens effect.ActionUrl
		/// under the label effect.ActionText.
		/// </summary>
		static AppNotification GenerateNotification(ShowUserGuideNotificationEffect effect)
		{
			return new AppNotification(
				effect.Message,
				AppNotificationType.Information,
				FunctionalList.Create<IAppNotificationCommand>(
					AppNotificationCommand.Create(effect.ActionText, new Grunt.OutputAdapters.PowerPoint.Commands.OpenUrlCommand(effect.ActionUrl))),
				"user-guide-notification");
		}

		public async Task Handle(ShowUserGuideNotificationEffect effect, Action<IApplicationMessage> messagePipe)
		{
			_notificationSource.Push(GenerateNotification(effect));
		}
	}

	[AutoRegister(LifestyleType.Transient)]
	public sealed class SignUpForToolsEffectHandler : IApplicationStateEffectHandler<SignUpForToolsEffect>
	{
		private readonly WebApi.IWebApiClient _client;

		public SignUpForToolsEffectHandler(WebApi.IWebApiClient client)
		{
			_client = client ?? throw new ArgumentNullException(nameof(client));
		}

		public async Task Handle(SignUpForToolsEffect effect, Action<IApplicationMessage> messagePipe)
		{
			try
			{
				// A null result becomes an InvalidOperationException, which the bare catch below
				// turns into ErrorLicenseMessage and rethrows. On success, sign-up reuses
				// EmailLoginResponseMessage, so it continues exactly like an email login request.
				var partialToken = await _client.CreateToolsLicense(effect.EmailAddress)
					?? throw new InvalidOperationException("CreateToolsLicense returned no token.");
				messagePipe(new EmailLoginResponseMessage(effect.EmailAddress, partialToken.Token));
			}
			catch (WebApi.Exceptions.ServerConnectionException)
			{
				messagePipe(new ErrorLicenseMessage());
			}
			catch
			{
				messagePipe(new ErrorLicenseMessage());
				throw; // genuine crash (programming bug) — let it surface
			}
		}
	}
}
