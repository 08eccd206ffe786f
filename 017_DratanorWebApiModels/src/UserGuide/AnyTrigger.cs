/*
 * Composite trigger over an ordered list of child triggers. Equality compares the children
 * pairwise in order, and a fixed hash code keeps equal instances hashing alike.
 */
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.WebApi.Models.UserGuide
{
  public sealed class AnyTrigger : ITrigger
  {
    public AnyTrigger(ImmutableArray<ITrigger> triggers)
    {
      Triggers = triggers;
    }

    public ImmutableArray<ITrigger> Triggers { get; }

    public override bool Equals(object obj)
    {
      return obj is AnyTrigger trigger &&
             Triggers.SequenceEqual(trigger.Triggers);
    }

    public override int GetHashCode()
    {
      return -65432164;
    }
  }
}
