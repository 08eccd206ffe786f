/*
 * Rekeys styling customizations when a Gantt bar, bracket, milestone, process or value axis is
 * duplicated, giving a customization that styles the target key the same way it styled the source
 * key. Each public method takes one StaticCustomization with a source key and a target key. It
 * passes the customization's Target to a matching private recursive method, or, for value axes,
 * matches it inline. It then builds a new customization around the returned target, carrying over
 * the unchanged Value. A null result means the customization does not concern the source element,
 * so nothing is copied; the class holds no state, so calls are independent.
 */
namespace Dratanor.Oak.Core.Duplication;

using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Foundation;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Implements ICustomizationDuplication. The four Gantt kinds share one recursion shape and differ
/// only in which leaf target types and key property they compare.
/// </summary>
public sealed class CustomizationDuplication : ICustomizationDuplication
{
  /// <summary>
  /// Builds the part of a target that refers to sourceKey, rekeyed to targetKey, or returns null
  /// when no part does. A composite is rebuilt from its children's results with nulls dropped. If
  /// none are left, the result is null; if ExclusiveOrDefault yields a target, that target is
  /// returned without a composite wrapper; otherwise a new composite holds the survivors. The
  /// memoized sequence is read by Any, ExclusiveOrDefault and ToImmutableArray. For example, a
  /// composite of a bar target for sourceKey and a bar label for another key yields just a bar
  /// target for targetKey, because children that refer to other keys are left out rather than
  /// copied.
  /// </summary>
  private IStaticCustomizationTarget? DuplicateGanttBar(IStaticCustomizationTarget target, GanttBarKey sourceKey, GanttBarKey targetKey) => target switch
  {
    CompositeCustomizationTarget composite =>
      composite.Targets
      .Select(x => this.DuplicateGanttBar(x, sourceKey, targetKey))
      .ExceptNulls()
      .Memoize()
      .Pipe(x => new
      {
        Enumerable = x,
        Empty = x.Any() is false,
        Exclusive = x.ExclusiveOrDefault()
      })
      .Pipe(x => x switch
      {
        { Empty: true } => default(IStaticCustomizationTarget),
        { Exclusive: IStaticCustomizationTarget val } => val,
        _ => new CompositeCustomizationTarget(x.Enumerable.ToImmutableArray<IStaticCustomizationTarget>()),
      }),
    GanttBarCustomizationTarget bar and not null when bar.BarKey == sourceKey => new GanttBarCustomizationTarget(targetKey),
    GanttBarLabelCustomizationTarget label and not null when label.BarKey == sourceKey => new GanttBarLabelCustomizationTarget(targetKey),
    _ => null,
  };

  /// <summary>
  /// Same recursion as the bar overload, but brackets have three leaf kinds: the bracket, its label
  /// and its shade, each compared on Key.
  /// </summary>
  private IStaticCustomizationTarget? DuplicateGanttBracket(IStaticCustomizationTarget target, GanttBracketKey sourcekey, GanttBracketKey targetKey) => target switch
  {
    CompositeCustomizationTarget composite =>
      composite.Targets
      .Select(x => this.DuplicateGanttBracket(x, sourcekey, targetKey))
      .ExceptNulls()
      .Memoize()
      .Pipe(x => new
      {
        Enumerable = x,
        Empty = x.Any() is false,
        Exclusive = x.ExclusiveOrDefault()
      })
      .Pipe(x => x switch
      {
        { Empty: true } => default(IStaticCustomizationTarget),
        { Exclusive: IStaticCustomizationTarget val } => val,
        _ => new CompositeCustomizationTarget(x.Enumerable.ToImmutableArray<IStaticCustomizationTarget>()),
      }),
    GanttBracketCustomizationTarget bracket and not null when bracket.Key == sourcekey => new GanttBracketCustomizationTarget(targetKey),
    GanttBracketLabelCustomizationTarget label and not null when label.Key == sourcekey => new GanttBracketLabelCustomizationTarget(targetKey),
    GanttBracketShadeCustomizationTarget shade and not null when shade.Key == sourcekey => new GanttBracketShadeCustomizationTarget(targetKey),
    _ => null,
  };

  /// <summary>
  /// Same recursion for milestones, matching the milestone target and its label on MilestoneKey;
  /// any other leaf type yields null.
  /// </summary>
  private IStaticCustomizationTarget? DuplicateGanttMilestone(IStaticCustomizationTarget target, GanttMilestoneKey sourcekey, GanttMilestoneKey targetKey) => target switch
  {
    CompositeCustomizationTarget composite =>
      composite.Targets
      .Select(x => this.DuplicateGanttMilestone(x, sourcekey, targetKey))
      .ExceptNulls()
      .Memoize()
      .Pipe(x => new
      {
        Enumerable = x,
        Empty = x.Any() is false,
        Exclusive = x.ExclusiveOrDefault()
      })
      .Pipe(x => x switch
      {
        { Empty: true } => default(IStaticCustomizationTarget),
        { Exclusive: IStaticCustomizationTarget val } => val,
        _ => new CompositeCustomizationTarget(x.Enumerable.ToImmutableArray<IStaticCustomizationTarget>()),
      }),
    GanttMilestoneCustomizationTarget milestone and not null when milestone.MilestoneKey == sourcekey => new GanttMilestoneCustomizationTarget(targetKey),
    GanttMilestoneLabelCustomizationTarget label and not null when label.MilestoneKey == sourcekey => new GanttMilestoneLabelCustomizationTarget(targetKey),
    _ => null,
  };

  /// <summary>
  /// Same recursion for processes, matching the process target and its label on ProcessKey.
  /// </summary>
  private IStaticCustomizationTarget? DuplicateGanttProcess(IStaticCustomizationTarget target, GanttProcessKey sourcekey, GanttProcessKey targetKey) => target switch
  {
    CompositeCustomizationTarget composite =>
      composite.Targets
      .Select(x => this.DuplicateGanttProcess(x, sourcekey, targetKey))
      .ExceptNulls()
      .Memoize()
      .Pipe(x => new
      {
        Enumerable = x,
        Empty = x.Any() is false,
        Exclusive = x.ExclusiveOrDefault()
      })
      .Pipe(x => x switch
      {
        { Empty: true } => default(IStaticCustomizationTarget),
        { Exclusive: IStaticCustomizationTarget val } => val,
        _ => new CompositeCustomizationTarget(x.Enumerable.ToImmutableArray<IStaticCustomizationTarget>()),
      }),
    GanttProcessCustomizationTarget process and not null when process.ProcessKey == sourcekey => new GanttProcessCustomizationTarget(targetKey),
    GanttProcessLabelCustomizationTarget label and not null when label.ProcessKey == sourcekey => new GanttProcessLabelCustomizationTarget(targetKey),
    _ => null,
  };
  /// <summary>
  /// Returns null when the bar recursion finds nothing that refers to source; otherwise it returns
  /// a new customization pairing the rekeyed target with the original Value. The
  /// DynamicallyAccessedMembers annotation keeps TValue's constructors, fields and properties when
  /// the app is trimmed.
  /// </summary>
  public StaticCustomization<TValue>? DuplicateGanttBar<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] TValue>(StaticCustomization<TValue> customization, GanttBarKey source, GanttBarKey target) =>
    this.DuplicateGanttBar(customization.Target, source, target)
    .PipeIfNotNull(x => StaticCustomization.Create(x, customization.Value));

  /// <summary>
  /// Bracket counterpart of the bar method: null when nothing in the target refers to source, else
  /// the rekeyed target with the same Value.
  /// </summary>
  public StaticCustomization<TValue>? DuplicateGanttBracket<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] TValue>(StaticCustomization<TValue> customization, GanttBracketKey source, GanttBracketKey target) =>
    this.DuplicateGanttBracket(customization.Target, source, target)
    .PipeIfNotNull(x => StaticCustomization.Create(x, customization.Value));

  /// <summary>
  /// Milestone counterpart: null when nothing in the target refers to source, else the rekeyed
  /// target with the same Value.
  /// </summary>
  public StaticCustomization<TValue>? DuplicateGanttMilestone<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] TValue>(StaticCustomization<TValue> customization, GanttMilestoneKey source, GanttMilestoneKey target) =>
    this.DuplicateGanttMilestone(customization.Target, source, target)
    .PipeIfNotNull(x => StaticCustomization.Create(x, customization.Value));

  /// <summary>
  /// Process counterpart: null when nothing in the target refers to source, else the rekeyed target
  /// with the same Value.
  /// </summary>
  public StaticCustomization<TValue>? DuplicateGanttProcess<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] TValue>(StaticCustomization<TValue> customization, GanttProcessKey source, GanttProcessKey target) =>
    this.DuplicateGanttProcess(customization.Target, source, target)
    .PipeIfNotNull(x => StaticCustomization.Create(x, customization.Value));
  
  /// <summary>
  /// Value axes are matched directly, without the composite recursion. A customization whose target
  /// is a CompositeCustomizationTarget, even one containing a matching axis, falls to the default
  /// arm and yields null. The axis itself, its label and its title label are rekeyed from source to
  /// target, and the Value is carried over as is.
  /// </summary>
  public StaticCustomization<TValue>? DuplicateValueAxis<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] TValue>(StaticCustomization<TValue> customization, ValueAxisKey source, ValueAxisKey target) => customization.Target switch
  {
    SingleValueAxisCustomizationTarget valueAxis and not null when valueAxis.ValueAxisKey == source => StaticCustomization.Create(new SingleValueAxisCustomizationTarget(target), customization.Value),
    ValueAxisLabelCustomizationTarget label and not null when label.ValueAxisKey == source => StaticCustomization.Create(new ValueAxisLabelCustomizationTarget(target), customization.Value),
    ValueAxisTitleLabelCustomizationTarget title and not null when title.ValueAxisKey == source => StaticCustomization.Create(new ValueAxisTitleLabelCustomizationTarget(target), customization.Value),
    _ => null,
  };
}
