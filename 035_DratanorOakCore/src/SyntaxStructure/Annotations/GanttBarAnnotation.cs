/*
 * Holds the producer, key, start and end times and label text of a Gantt bar as a graphics-domain
 * annotation that is not filled; the values are stored as passed.
 */
using System;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Foundation.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class GanttBarAnnotation : ISyntaxNodeAnnotation, IDataContainer, ForwardFigureAnnotation
{
  public GanttBarAnnotation(ISyntaxNodeProducer producer, GanttBarKey key, DateTime start, DateTime end, Text labelData)
  {
    Producer = producer;
    Key = key;
    Start = start;
    End = end;
    LabelData = labelData;
  }

  /// <summary>
  /// Wraps LabelData in a new ConcreteDataPointer on every read, so two reads give distinct pointer
  /// objects over the same label text.
  /// </summary>
  public IDataPointer DataPointer
  {
    get { return new ConcreteDataPointer(LabelData); }
  }

  public FilterDomain Domain
  {
    get { return FilterDomain.Graphics; }
  }

  public DateTime End { get; }
  public bool IsFilled { get; } = false;
  public GanttBarKey Key { get; }
  public Text LabelData { get; }
  public ISyntaxNodeProducer Producer { get; }
  public DateTime Start { get; }
}
