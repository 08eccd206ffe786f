/*
 * Holds AI preferences as plain strings plus a consent flag. Default builds a new instance on each
 * access, with fixed model and privacy strings and consent not given.
 */
namespace Dratanor.Oak.Core.StateMachine.Models;

public sealed class StoredAiSettings
{
    public static StoredAiSettings Default => new("grunt-ai-high-intelligence", "no-restrictions", false);

    public string Model { get; }

    public string DataPrivacyPreference { get; }

    public bool IsConsentGiven { get; }

    public StoredAiSettings(string model, string dataPrivacyPreference, bool isConsentGiven)
    {
        Model = model;
        DataPrivacyPreference = dataPrivacyPreference;
        IsConsentGiven = isConsentGiven;
    }
}
