/*
 * Immutable store of user guide items that chooses the item to show for a trigger. Create keys
 * items by id and builds a reverse index from each leaf trigger to the ids it can fire;
 * TryGetUserGuideItem scans that index, skipping consumed items and those whose conditions fail.
 * ConsumeItem drops an item and marks it consumed and unreported until ReportItems clears it.
 */
#nullable enable
using Dratanor.Foundation;
using Dratanor.WebApi.Models.UserGuide;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.StateMachine.Models;

public sealed class UserGuideState
{
    public static UserGuideState Empty => new(ImmutableDictionary<string, UserGuideItem>.Empty, ImmutableDictionary<ITrigger, ImmutableArray<string>>.Empty, ImmutableHashSet<string>.Empty, ImmutableHashSet<string>.Empty);

    public static UserGuideState Create(ImmutableArray<UserGuideItem> items, ImmutableHashSet<string> consumed, ImmutableHashSet<string> unreported)
    {
        // ToImmutableDictionary throws on duplicate ids, so every Id must be unique.
        var dictionary = items.ToImmutableDictionary(x => x.Id);

        // An item with AnyTrigger(A, B) is listed under both A and B; ids keep item order within
        // each key.
        var triggerDictionary = items.SelectMany(item => GetPotentialTriggers(item.Trigger).Select(x => new { Trigger = x, item })).GroupBy(x => x.Trigger).ToImmutableDictionary(x => x.Key, x => x.Select(x => x.item.Id).ToImmutableArray());

        return new(dictionary, triggerDictionary, consumed, unreported);
    }

    public static UserGuideState Create(ImmutableArray<UserGuideItem> items) => Create(items, ImmutableHashSet<string>.Empty, ImmutableHashSet<string>.Empty);

    private UserGuideState(ImmutableDictionary<string, UserGuideItem> items, ImmutableDictionary<ITrigger, ImmutableArray<string>> triggers, ImmutableHashSet<string> consumed, ImmutableHashSet<string> unreported)
    {
        Items = items;
        Triggers = triggers;
        Consumed = consumed;
        Unreported = unreported;
    }

    public ImmutableHashSet<string> Consumed { get; }
    public ImmutableDictionary<string, UserGuideItem> Items { get; }
    public ImmutableDictionary<ITrigger, ImmutableArray<string>> Triggers { get; }
    public ImmutableHashSet<string> Unreported { get; }

    /// <summary>
    /// A missing key yields false rather than throwing; values compare by ordinal string equality.
    /// </summary>
    private static bool EvaluateMetadataValueCondition(IImmutableDictionary<string, string> triggerValues, MetadataValueCondition metadataValueCondition) => triggerValues.ContainsKey(metadataValueCondition.Key) && triggerValues[metadataValueCondition.Key] == metadataValueCondition.Value;

    /// <summary>
    /// Non-trial units and licenses without a LicenseUnitState fail. The test is strict: with
    /// DaysLeft 3, two days left passes but three does not.
    /// </summary>
    private bool EvaluateTrialDaysLeftCondition(ILicenseState license, DateTime timestamp, TrialDaysLeftCondition trialDaysLeft) => license switch
    {
        LicenseState { LicenseUnitState: LicenseUnitState { } licenseUnit } when licenseUnit.IsTrial() => licenseUnit.CalculateDaysLeft(timestamp) < trialDaysLeft.DaysLeft,
        _ => false
    };

    /// <summary>
    /// Unknown condition types evaluate to false, so an item carrying one is never offered.
    /// </summary>
    private bool EvaluateUserGuideCondition(ILicenseState license, ICondition condition, DateTime timestamp, IImmutableDictionary<string, string> triggerValues) => condition switch
    {
        TrialDaysLeftCondition trialDaysLeft => EvaluateTrialDaysLeftCondition(license, timestamp, trialDaysLeft),
        MetadataValueCondition metadataValueCondition => EvaluateMetadataValueCondition(triggerValues, metadataValueCondition),
        _ => false
    };

    /// <summary>
    /// Recursion flattens nested AnyTrigger trees down to their leaf triggers.
    /// </summary>
    private static IEnumerable<ITrigger> GetPotentialTriggers(ITrigger trigger) => trigger switch
    {
        AnyTrigger anyTrigger => anyTrigger.Triggers.SelectMany(GetPotentialTriggers),
        _ => [trigger],
    };

    public UserGuideState ConsumeItem(UserGuideItem item)
    {
        // Rebuilding through Create also drops the item's id from Triggers.
        var newItems = Items.Remove(item.Id).Values.ToImmutableArray();
        var newConsumed = Consumed.Add(item.Id);
        var newUnreported = Unreported.Add(item.Id);
        return Create(newItems, newConsumed, newUnreported);
    }

    public UserGuideState ReportItems(ImmutableHashSet<string> reported)
    {
        // Items and Triggers are reused; ids absent from Unreported are ignored.
        var newUnreported = Unreported.Except(reported);
        return new(Items, Triggers, Consumed, newUnreported);
    }

    public UserGuideItem? TryGetUserGuideItem(ITrigger trigger, ILicenseState licenseState, DateTime timestamp, IImmutableDictionary<string, string> triggerValues)
    {
        if (!Triggers.TryGetValue(trigger, out var ids))
        {
            return null;
        }

        foreach (var id in ids)
        {
            if (!Consumed.Contains(id))
            {
                if (Items.TryGetValue(id, out var item))
                {
                    // Every condition must hold, so an item with no conditions always matches; the
                    // first match in index order wins.
                    if (!item.Conditions.Any(condition => !EvaluateUserGuideCondition(licenseState, condition, timestamp, triggerValues)))
                    {
                        return item;
                    }
                }
            }
        }

        return null;
    }
}
