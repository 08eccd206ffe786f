/*
 * Wizard content of type "compact-wizard" that holds an ordered list of steps, compared step by
 * step.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.WebApi.Models.UserGuide
{
  public sealed class CompactWizardContent : IContent
  {
    public const string TYPE = "compact-wizard";

    public CompactWizardContent(ImmutableArray<IWizardStep> steps)
    {
      Steps = steps;
    }

    public ImmutableArray<IWizardStep> Steps { get; }

    public override bool Equals(object obj)
    {
      return obj is CompactWizardContent content &&
             Steps.SequenceEqual(content.Steps);
    }

    public override int GetHashCode()
    {
      // Steps fold as h * 31 + stepHash from a seed of 17. Step hashes 1 then 2 give 528, then
      // 16370, and a default array adds 0.
      return -871708428 + (Steps.IsDefault ? 0 : Steps.Aggregate(17, (h, s) => h * 31 + EqualityComparer<IWizardStep>.Default.GetHashCode(s)));
    }
  }
}
