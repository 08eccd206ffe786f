/*
 * Trigger identified by a single Guid for an action metric. Two triggers are equal when their
 * Guids match, and the hash is a fixed offset plus the Guid's hash.
 */
using System;
using System.Collections.Generic;

namespace Dratanor.WebApi.Models.UserGuide
{
  public sealed class ActionMetricTrigger : ITrigger
  {
    public ActionMetricTrigger(Guid actionMetricId)
    {
      ActionMetricId = actionMetricId;
    }

    public Guid ActionMetricId { get; }

    public override bool Equals(object obj)
    {
      return obj is ActionMetricTrigger trigger &&
             ActionMetricId.Equals(trigger.ActionMetricId);
    }

    public override int GetHashCode()
    {
      return 1930320990 + EqualityComparer<Guid>.Default.GetHashCode(ActionMetricId);
    }
  }
}
