/*
 * Pure functions that move the application state forward on start-up and on triggers, each
 * returning a new state together with an effect for the caller to run. Start marks the state as
 * running. With no user license it shows the welcome view; otherwise it fires a startup trigger
 * through TriggerEvent. TriggerEvent asks the user guide for an item matching the trigger. A
 * matching item is consumed and turned into a wizard view or a notification, and its effect is
 * batched with effects that save the consumption and report unreported items. With no match,
 * startup, expiry and daily triggers fall back to a trial prompt or a license notification.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Oak.Core.StateMachine.Views;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models;
using Dratanor.WebApi.Models.UserGuide;

namespace Dratanor.Oak.Core.StateMachine
{
	public static class ApplicationStateFunctions
	{
		public static (ApplicationState state, IStateMachineEffect effect) Start(ApplicationState state, DateTime timestamp)
		{
			state = state.WithProgress(ApplicationStateProgress.Running);
			// A NoUserLicenseState gets the welcome view and no effects, and no startup trigger is
			// fired.
			if (state.LicenseState is NoUserLicenseState)
			{
				state = state
					.WithView(new Maybe<IApplicationView>(new WelcomeView()));
				return (state, StateMachineEffect.None);
			}

			return TriggerEvent(state, new StartupTrigger(), timestamp, ImmutableDictionary<string, string>.Empty);
		}
		
		public static (ApplicationState state, IStateMachineEffect effect) TriggerEvent(ApplicationState state, ITrigger trigger, DateTime timestamp, IImmutableDictionary<string, string> triggerValues)
		{
			// A license state that is not a LicenseState leaves the state unchanged, so no guide
			// item is consumed or reported.
			if (state.LicenseState is not LicenseState licenseState)
				return (state, StateMachineEffect.None);
			if (state.UserGuide.TryGetUserGuideItem(
				    trigger, 
				    state.LicenseState, 
				    timestamp, 
				    triggerValues) is {} userGuideItem)
			{
				// Consumption is recorded before the effects are built, so the save and report
				// effects below read the updated UserGuide, which already includes this item.
				state = ConsumeUserGuideItem(state, userGuideItem);
				var result = UserGuideForContent(state, userGuideItem.Content, timestamp);
				var newState = result.state;
				var effect = result.effect;
				return (newState, StateMachineEffect.Batch(
					effect,
					new SaveUserGuideConsumptionEffect(state.UserGuide),
					new ReportUserGuideEffect(licenseState.Account.Email, state.Fingerprint, state.UserGuide.Unreported)));
			}
			else if (trigger is StartupTrigger or LicenseExpiredTrigger or DailyLicenseTrigger)
			{
				// The fallback prompt is built only when Ui is empty, so an existing UI is not
				// replaced.
				if (state.Ui.IsEmpty)
					return UserGuideForTrialPrompt(state, timestamp);
				else
					return (state, StateMachineEffect.None);
			}
			else
			{
				return (state, StateMachineEffect.None);
			}
		}

		private static ApplicationState ConsumeUserGuideItem(ApplicationState state, UserGuideItem item)
		{
			var newConsumption = state.UserGuide.ConsumeItem(item);
			return state.WithUserGuide(newConsumption);
		}

		/// <summary>
		/// Both wizard kinds become a WizardView and differ only in the compact flag. A
		/// notification leaves the state unchanged and returns a show effect. Any other content
		/// does nothing.
		/// </summary>
		private static (ApplicationState state, IStateMachineEffect effect) UserGuideForContent(ApplicationState state, IContent content, DateTime timestamp) => content switch
		{
			WizardContent wizard => UserGuideForWizard(state, wizard.Steps, compact: false, timestamp),
			CompactWizardContent wizard => UserGuideForWizard(state, wizard.Steps, compact: true, timestamp),
			NotificationContent notification => (state, ShowUserGuideNotificationEffect.CreateFrom(notification)),
			_ => (state, StateMachineEffect.None),
		};
		private static (ApplicationState state, IStateMachineEffect effect) UserGuideForTrialPrompt(ApplicationState state, DateTime timestamp)
		{
			// Only a non-manual LicenseState with a LicenseUnitState gets a prompt. Trial units
			// get a TrialPromptView with a fixed length of 14. Only the personal prompt receives
			// hoursLeft. Other units get a license-error notification only when Expired or
			// OutOfDate.
			if (state.LicenseState is LicenseState licenseState &&
					licenseState.LicenseUnitState is LicenseUnitState unitState &&
					!licenseState.Manual)
			{
				var (daysLeft, hoursLeft) = unitState.CalculateTimeLeft(timestamp);
				return unitState.Information switch
				{
					PersonalTrialLicenseUnitInformation _ =>
						(state.WithView(new TrialPromptView(new PersonalTrialPrompt(daysLeft, 14, hoursLeft))), StateMachineEffect.None),
					BusinessTrialAdminLicenseUnitInformation trialAdmin =>
						(state.WithView(new TrialPromptView(new AdminTrialPrompt(daysLeft, 14, trialAdmin.Members, trialAdmin.MemberOverflow))), StateMachineEffect.None),
					BusinessTrialMemberLicenseUnitInformation trialMember =>
						(state.WithView(new TrialPromptView(new NonAdminTrialPrompt(daysLeft, 14, trialMember.AdminEmail))), StateMachineEffect.None),
					_ => unitState.ValidationState switch
					{
						LicenseValidationState.Expired =>
							(state, new ShowNotificationEffect("Grunt license has expired.", ShowNotificationEffect.NotificationType.LicenseError)),
						LicenseValidationState.OutOfDate =>
							(state, new ShowNotificationEffect("Grunt license must be updated. Internet connection is required.", ShowNotificationEffect.NotificationType.LicenseError)),
						_ => (state, StateMachineEffect.None)
					}
				};
			}
			else
			{
				return (state, StateMachineEffect.None);
			}
		}

		private static (ApplicationState state, IStateMachineEffect effect) UserGuideForWizard(ApplicationState state, ImmutableArray<IWizardStep> steps, bool compact, DateTime timestamp)
		{
			var wizardSteps = ViewsForWizardSteps(steps);
			// No wizard view is set when none of the steps maps to a view.
			if (wizardSteps.IsEmpty)
				return (state, StateMachineEffect.None);

			var wizardView = new WizardView(wizardSteps, compact);
			return (state.WithView(new Maybe<IApplicationView>(wizardView)), StateMachineEffect.None);
		}
		
		/// <summary>
		/// Each known step type becomes a view paired with the step's NextText. Unknown step types
		/// give null.
		/// </summary>
		private static WizardViewStep? ViewForWizardStep(IWizardStep step)
		{
			return step switch
			{
				ImageWizardStep s => new WizardViewStep(
					new TitleImageView(s.Text, s.ImageId),
					s.NextText),
				ImageDescriptionWizardStep s => new WizardViewStep(
					new TitleImageDescriptionView(s.Title, s.ImageId, s.Body),
					s.NextText),
				TitleDescriptionWizardStep s => new WizardViewStep(
					new TitleDescriptionView(s.Title, s.Body),
					s.NextText),
				FullImageWizardStep s => new WizardViewStep(
					new FullImageView(s.ImageId),
					s.NextText),
				YoutubeWizardStep s => new WizardViewStep(
					new YoutubeView(s.Text, s.YoutubeId),
					s.NextText),
				_ => null
			};
		}

		private static ImmutableArray<WizardViewStep> ViewsForWizardSteps(ImmutableArray<IWizardStep> steps)
		{
			// The nulls from unknown step types are removed by ExceptNulls.
			return steps.Select(ViewForWizardStep).ExceptNulls().ToImmutableArray();
		}
	}
}
