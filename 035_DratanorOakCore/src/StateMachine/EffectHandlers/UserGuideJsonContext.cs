using Dratanor.WebApi.Models.UserGuide;
using System.Collections.Immutable;
using System.Text.Json.Serialization;

namespace Dratanor.Oak.Core.StateMachine.EffectHandlers
{
    [JsonSerializable(typeof(ActionMetricTrigger))]
    [JsonSerializable(typeof(AnyTrigger))]
    [JsonSerializable(typeof(CompactWizardContent))]
    [JsonSerializable(typeof(FullImageWizardStep))]
    [JsonSerializable(typeof(ICondition))]
    [JsonSerializable(typeof(IContent))]
    [JsonSerializable(typeof(ImageDescriptionWizardStep))]
    [JsonSerializable(typeof(ImageWizardStep))]
    [JsonSerializable(typeof(ITrigger))]
    [JsonSerializable(typeof(IWizardStep))]
    [JsonSerializable(typeof(MetadataValueCondition))]
    [JsonSerializable(typeof(NotificationContent))]
    [JsonSerializable(typeof(StartupTrigger))]
    [JsonSerializable(typeof(TitleDescriptionWizardStep))]
    [JsonSerializable(typeof(TrialDaysLeftCondition))]
    [JsonSerializable(typeof(UnknownCondition))]
    [JsonSerializable(typeof(UnknownContent))]
    [JsonSerializable(typeof(UnknownTrigger))]
    [JsonSerializable(typeof(UnknownWizardStep))]
    [JsonSerializable(typeof(UserGuideItem[]))]
    [JsonSerializable(typeof(WizardContent))]
    [JsonSerializable(typeof(YoutubeWizardStep))]
    [JsonSerializable(typeof(ImmutableHashSet<string>))]
    [JsonSerializable(typeof(string[]))]
    internal sealed partial class UserGuideJsonContext : JsonSerializerContext
    {
    }
}
