/*
 * Carries the producer, data pointer and modable flag for a graphics-domain annotation that
 * reports itself as filled; every value is fixed at construction.
 */
using System;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Foundation.Infrastructure;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class FlagSyntaxAnnotation : IGraphicsSyntaxAnnotation, ISelectableAnnotation, IDataContainer
{
  /// <summary>
  /// Rejects a null producer, data pointer or flag with ArgumentNullException, so those three
  /// properties are never null afterwards; the text-on-no-match switch is stored as given.
  /// </summary>
  public FlagSyntaxAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer, ModableFlag modableFlag, bool showTextOnNoFlagMatch)
  {
    Producer = producer ?? throw new ArgumentNullException(nameof(producer));
    DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
    ModableFlag = modableFlag ?? throw new ArgumentNullException(nameof(modableFlag));
    ShowTextOnNoFlagMatch = showTextOnNoFlagMatch;
  }

  public IDataPointer DataPointer { get; }

  public FilterDomain Domain
  {
    get { return FilterDomain.Graphics; }
  }

  public bool IsFilled { get; } = true;

  public ModableFlag ModableFlag { get; }
  public ISyntaxNodeProducer Producer { get; }
  public bool ShowTextOnNoFlagMatch { get; }
}
