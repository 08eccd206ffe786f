/*
 * Immutable records describe a V1 API payload: a name, an optional creation time, named value
 * series, rules with settings and targets, and jagged number format rows.
 */
using System;
using System.Collections.Immutable;
using System.Text.Json.Serialization;

namespace Dratanor.Data.Api.V1;

public sealed record ApiData(
    string ApiVersion,
    string Name,
    DateTime? Created,
    ApiDataSeries[] Data,
    ApiRule[] Rules,
    string[][] NumberFormat
);

/// <summary>
/// System.Text.Json serializes series, and rules below, through the named converter types instead
/// of default record binding.
/// </summary>
[JsonConverter(typeof(ApiDataSeriesConverter))]
public sealed record ApiDataSeries(
    string Name,
    object[] Values
);

[JsonConverter(typeof(ApiRuleConverter))]
public sealed record ApiRule(
    string Identifier,
    ImmutableDictionary<string, object> Settings,
    ApiRuleTargets Targets
);

public sealed record ApiRuleSetting(
    string Key,
    object Value
);

public sealed record ApiRuleTargets(string[] Included, string[] Excluded, string[] Domains);
