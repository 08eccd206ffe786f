/*
 * Describes a text-domain, unfilled label for one Gantt table cell, identified by a column key and
 * a row key rather than by a data pointer.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class GanttCellLabelAnnotation : IStandardLabelAnnotation
{
  public GanttCellLabelAnnotation(ISyntaxNodeProducer producer, StructureDimensionKey columnKey, StructureDimensionKey rowKey)
  {
    Producer = producer;
    ColumnKey = columnKey;
    RowKey = rowKey;
  }

  public StructureDimensionKey ColumnKey { get; }

  public FilterDomain Domain
  {
    get { return FilterDomain.Text; }
  }

  public bool IsFilled { get; } = false;

  /// <summary>
  /// This return type is unusual as ILabelPlacement only conveys geometry, whereas this annotation contains additional information.
  /// </summary>
  public ILabelPlacement LabelPlacement
  {
    // A fresh placement is built on each read, yet comparisons still match because IsDataEqual
    // treats any two GanttCellLabelPlacement instances as equal.
    get { return new GanttCellLabelPlacement(); }
  }

  public ISyntaxNodeProducer Producer { get; }

  public StructureDimensionKey RowKey { get; }

  /// <summary>
  /// Carries no state, so its description is a fixed string and its equality depends only on the
  /// runtime type of the other placement.
  /// </summary>
  private class GanttCellLabelPlacement : ILabelPlacement
  {
    #region ILabelPlacement Members

    public string Description
    {
      get { return "GanttCellLabelPlacement"; }
    }
    #endregion

    #region IDataEquatable<ILabelPlacement> Members

    public bool IsDataEqual(ILabelPlacement other)
    {
      return other is GanttCellLabelPlacement;
    }
    #endregion
  }
}
