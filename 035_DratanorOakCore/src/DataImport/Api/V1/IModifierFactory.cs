/*
 * Converts between API rules and modifiers in both directions, working on whole sequences.
 */
using System.Collections.Generic;
using Dratanor.Data.Api.V1;
using Dratanor.Oak.Core.Modification;


namespace Dratanor.Oak.Core.DataImport.Api.V1;

public interface IModifierFactory
{
    IEnumerable<IModifier> FromApiRules(IEnumerable<ApiRule> rules);

    IEnumerable<ApiRule> ToApiRules(IEnumerable<IModifier> modifiers);
}
