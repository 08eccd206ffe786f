/*
 * Extension methods that navigate a syntax tree through ISyntaxNodePath, where each path holds the
 * current node (annotation plus children), its Parent path and its Index. Most lookups walk upward
 * through Parent until an annotation of the wanted kind answers, so the nearest ancestor wins.
 * Downward helpers build child paths with Traverse(i) and yield them lazily. The chart helpers
 * combine a plot's ChartDirection with the row or column keys and indexes of enclosing cells to
 * decide which table dimension is the category and which is the vector. NodePathIsSame builds on
 * these upward lookups to decide whether two paths, possibly from different trees, denote the same
 * logical element.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.SyntaxStructure {

    /// <summary>
    /// Stateless helpers; every method takes the path it works on as its first argument and changes
    /// nothing in the tree it reads.
    /// </summary>
    public static class SyntaxNodePathExtensions {

        /// <summary>
        /// Returns the cell path whose span covers the given column and row, or null if no cell
        /// covers it. Table objects use the indexed lookup below. Any other node is searched
        /// depth-first up to three levels down, and the first covering cell in child order is
        /// returned.
        /// </summary>
        public static ISyntaxNodePath GetCellChildAtIndex(this ISyntaxNodePath self, int columnIndex, int rowIndex) {
            if (self.Current.Annotation is TableObjectSyntaxAnnotation tableObjectAnnotation) {
                return GetCellChildAtIndexFromTable(self, tableObjectAnnotation, columnIndex, rowIndex);
            }
            // Depth 3 takes in children, grandchildren and great-grandchildren of self; deeper
            // cells are not found.
            foreach (SyntaxNodePath<CellSyntaxAnnotation> nodePath in self.GetDescendents<CellSyntaxAnnotation>(3)) {
                var cellAnnotation = (CellSyntaxAnnotation)nodePath.Current.Annotation;
                // Spans are half-open: a cell at ColumnIndex 2 with ColumnSpan 2 covers columns 2
                // and 3 but not 4, and rows work the same way.
                if (columnIndex >= cellAnnotation.ColumnIndex && columnIndex < cellAnnotation.ColumnIndex + cellAnnotation.ColumnSpan &&
                    rowIndex >= cellAnnotation.RowIndex && rowIndex < cellAnnotation.RowIndex + cellAnnotation.RowSpan) {
                    return nodePath;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the direction from the nearest plot or chart annotation, checking self first, then
        /// each ancestor recursively. Returns null if the root is passed without finding one.
        /// </summary>
        public static ChartDirection? GetChartDirection(this ISyntaxNodePath self) {
            return self.Current.Annotation switch {
                IPlotSyntaxAnnotation plotAnnotation        => plotAnnotation.ChartDirection,
                ChartAnnotation chartAnnotation             => chartAnnotation.ChartDirection,
                _ when self.Parent is not null              => self.Parent.GetChartDirection(),
                _                                           => null
            };
        }

        /// <summary>
        /// Tests self first, then each ancestor, with no depth limit. Returns the annotation
        /// itself, not a path, so callers that need a node path use GetClosest instead.
        /// </summary>
        public static T GetClosestAnnotationOfType<T>(this ISyntaxNodePath self) where T : class {
            if (self.Current.Annotation is T result) return result;
            if (self.Parent is null) return null;
            return self.Parent.GetClosestAnnotationOfType<T>();
        }

        /// <summary>
        /// Depth-limited variant: levels counts the nodes examined, self included. With levels 1
        /// only self is tested; with levels 2, self and its parent. Levels 0 returns null at once.
        /// </summary>
        public static T GetClosestAnnotationOfType<T>(this ISyntaxNodePath self, int levels) where T : class {
            if (levels == 0) return null;
            if (self.Current.Annotation is T result) return result;
            if (self.Parent is null) return null;
            return self.Parent.GetClosestAnnotationOfType<T>(levels - 1);
        }

        /// <summary>
        /// Like GetClosestAnnotationOfType, but wraps the matching node in a typed SyntaxNodePath
        /// so that the caller keeps its position in the tree.
        /// </summary>
        public static SyntaxNodePath<TAnnotation> GetClosest<TAnnotation>(this ISyntaxNodePath self) where TAnnotation : class, ISyntaxNodeAnnotation {
            if (self.Current.Annotation is TAnnotation annotation) {
                return new SyntaxNodePath<TAnnotation>(self, annotation);
            }
            var node = self.Parent;
            if (node is null)
                return null;
            return node.GetClosest<TAnnotation>();
        }

        /// <summary>
        /// Checks only the immediate parent; it does not search further up.
        /// </summary>
        public static SyntaxNodePath<TAnnotation> GetParent<TAnnotation>(this ISyntaxNodePath self) where TAnnotation : class, ISyntaxNodeAnnotation {
            if (self.Parent is not null && self.Parent.Current.Annotation is TAnnotation ret) {
                return new SyntaxNodePath<TAnnotation>(self.Parent, ret);
            }
            return null;
        }
        /// <summary>
        /// Here levels counts ancestors beyond self, because the stop is at -1: levels 0 tests only
        /// self, and levels 1 tests self and its parent. This is one more node than the levels
        /// overload of GetClosestAnnotationOfType examines for the same value.
        /// </summary>
        public static SyntaxNodePath<TAnnotation> GetClosest<TAnnotation>(this ISyntaxNodePath self, int levels) where TAnnotation : class, ISyntaxNodeAnnotation {
            if (levels == -1)
                return null;
            if (self.Current.Annotation is TAnnotation annotation)
                return new SyntaxNodePath<TAnnotation>(self, annotation);
            var node = self.Parent;
            if (node is null)
                return null;
            return node.GetClosest<TAnnotation>(levels - 1);
        }

        /// <summary>
        /// Walks upward until a cell or a plot cross annotation answers. A cell gives its column
        /// key. A cross answers only in a vertical chart and otherwise stops the search with null
        /// rather than looking further up.
        /// </summary>
        public static StructureDimensionKey? GetColumnKey(this ISyntaxNodePath self) {
            if (self.Current.Annotation is CellSyntaxAnnotation cellSyntaxAnnotation) {
                return cellSyntaxAnnotation.StructureKey.ColumnKey;
            }
            else if (self.Current.Annotation is PlotCrossAnnotation crossAnnotation) {
                if (crossAnnotation.ChartDirection != ChartDirection.Vertical) {
                    return null;
                }
                return crossAnnotation.VectorKey;
            }
            if (self.Parent is null)
                return null;
            return self.Parent.GetColumnKey();
        }

        /// <summary>
        /// Yields matching descendants in pre-order, each match before its own subtree. A negative
        /// levels means no limit, since levels - 1 never reaches 0 while counting down. Levels 1
        /// means children only. Matching nodes are still descended into, so nested matches are
        /// returned too.
        /// </summary>
        public static IEnumerable<SyntaxNodePath<TAnnotation>> GetDescendents<TAnnotation>(this ISyntaxNodePath self, int levels = -1) where TAnnotation : class, ISyntaxNodeAnnotation {
            if (levels == 0) yield break;
            for (int i = 0; i < self.Current.Children.Count; i++) {
                var childPath = self.Traverse(i);
                if (childPath.Current.Annotation is TAnnotation typedAnnotation) {
                    yield return new SyntaxNodePath<TAnnotation>(childPath, typedAnnotation);
                }
                // levels - 1 is the depth left for the child's subtree; at 0 the child has already
                // been tested and recursion stops there.
                if (levels - 1 != 0) {
                    foreach (var subItem in childPath.GetDescendents<TAnnotation>(levels - 1)) {
                        yield return subItem;
                    }
                }
            }
        }

        /// <summary>
        /// Yields a fresh path for each immediate child, created by Traverse when enumerated.
        /// </summary>
        public static IEnumerable<ISyntaxNodePath> GetDirectDescendents(this ISyntaxNodePath self) {
            for (int i = 0; i < self.Current.Children.Count; i++) {
                yield return self.Traverse(i);
            }
        }

        /// <summary>
        /// Filters immediate children by annotation type without descending further.
        /// </summary>
        public static IEnumerable<SyntaxNodePath<TAnnotation>> GetDirectDescendents<TAnnotation>(this ISyntaxNodePath self) where TAnnotation : class, ISyntaxNodeAnnotation {
            for (int i = 0; i < self.Current.Children.Count; i++) {
                var childPath = self.Traverse(i);
                if (childPath.Current.Annotation is TAnnotation typedAnnotation) {
                    yield return new SyntaxNodePath<TAnnotation>(childPath, typedAnnotation);
                }
            }
        }
        /// <summary>
        /// Returns the topmost matches on each branch: a matching child is yielded and its subtree
        /// skipped, while a non-matching child is searched recursively without a depth limit.
        /// </summary>
        public static IEnumerable<SyntaxNodePath<TAnnotation>> GetFirstDescendents<TAnnotation>(this ISyntaxNodePath self) where TAnnotation : class, ISyntaxNodeAnnotation {
            for (int i = 0; i < self.Current.Children.Count; i++) {
                var childPath = self.Traverse(i);
                if (childPath.Current.Annotation is TAnnotation typedAnnotation) {
                    yield return new SyntaxNodePath<TAnnotation>(childPath, typedAnnotation);
                }
                else {
                    foreach (var subItem in childPath.GetFirstDescendents<TAnnotation>()) {
                        yield return subItem;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the nearest plot annotation at or above self; null when there is none.
        /// </summary>
        public static ValueAxisKey? GetLogicalValueAxisKey(this ISyntaxNodePath self) {
            var plotOwnerAnnotation = self.GetClosestAnnotationOfType<IPlotSyntaxAnnotation>();
            return plotOwnerAnnotation?.Pipe(x => x.ValueAxisConfiguration.ValueAxisKey);
        }

        /// <summary>
        /// Walks upward and returns how many table lines one plot category occupies. A
        /// PlotCategoryAnnotation means 1. A cell counts only if a plot annotation was passed lower
        /// in the walk, because only then is the direction known. A cell reached before any plot
        /// annotation is skipped, and 1 is the result if nothing decides.
        /// </summary>
        public static int GetPlotCategoryChartDirectionDimensionSpan(this ISyntaxNodePath self) {
            ISyntaxNodePath currentNodePath = self;
            ChartDirection? chartDirection = null;
            while (currentNodePath is not null) {
                switch (currentNodePath.Current.Annotation) {
                    case IPlotSyntaxAnnotation chart:
                        chartDirection = chart.ChartDirection;
                        break;

                    case PlotCategoryAnnotation:
                        return 1;

                    case CellSyntaxAnnotation cell:
                        if (chartDirection.HasValue) {
                            // Vertical charts lay categories along rows, so a cell with RowSpan 2
                            // gives 2; otherwise the cell's ColumnSpan is used.
                            return chartDirection == ChartDirection.Vertical ? cell.RowSpan : cell.ColumnSpan;
                        }
                        break;
                }
                currentNodePath = currentNodePath.Parent;
            }
            return 1;
        }

        /// <summary>
        /// An explicit PlotCategoryAnnotation index wins. Without one, the nearest cell's index
        /// along the category dimension is used: ColumnIndex for horizontal charts, RowIndex
        /// otherwise. Returns null when the chart direction is unknown.
        /// </summary>
        public static int? GetPlotCategoryIndex(this ISyntaxNodePath self) {
            var categoryIndex = (GetClosest<PlotCategoryAnnotation>(self))?.Pipe(x => x?.Index);
            if (categoryIndex.HasValue)
                return categoryIndex.Value;
            var chartDirection = GetChartDirection(self);
            if (!chartDirection.HasValue)
                return null;
            return GetClosestAnnotationOfType<CellSyntaxAnnotation>(self)?.Pipe(x => chartDirection == ChartDirection.Horizontal ? x.ColumnIndex : x.RowIndex);
        }

        /// <summary>
        /// Same upward walk as the span method: an explicit category key wins. A cell yields its
        /// row key in vertical charts and its column key otherwise, but only once a plot annotation
        /// below it has set the direction.
        /// </summary>
        public static StructureDimensionKey? GetPlotCategoryKey(this ISyntaxNodePath self) {
            var currentNodePath = self;
            ChartDirection? chartDirection = null;
            while (currentNodePath is not null) {
                switch (currentNodePath.Current.Annotation) {
                    case IPlotSyntaxAnnotation chart:
                        chartDirection = chart.ChartDirection;
                        break;

                    case PlotCategoryAnnotation category:
                        return category.StructureDimensionKey;

                    case CellSyntaxAnnotation cell:
                        if (chartDirection.HasValue)
                            return chartDirection == ChartDirection.Vertical ? cell.StructureKey.RowKey : cell.StructureKey.ColumnKey;
                        break;
                }
                currentNodePath = currentNodePath.Parent;
            }
            return null;
        }

        /// <summary>
        /// Returns the key of the nearest series annotation at or above self.
        /// </summary>
        public static SeriesKey? GetSeriesKey(this ISyntaxNodePath self) {
            var current = self;
            while (current is not null) {
                if (current.Current.Annotation is IPlotSeriesAnnotation annotation) {
                    return annotation.Key;
                }
                current = current.Parent;
            }
            return null;
        }

        /// <summary>
        /// Unlike the other lookups, this one tests each node's Producer rather than the annotation
        /// itself, returning the key of the first producer that is a page object.
        /// </summary>
        public static PageObjectKey? GetPageObjectKey(this ISyntaxNodePath self) {
            var current = self;
            while (current is not null) {
                if (current.Current.Annotation.Producer is IPageObject annotation) {
                    return annotation.Key;
                }
                current = current.Parent;
            }
            return null;
        }

        /// <summary>
        /// Merges GetPlotCategoryKey and GetSeriesKey into one upward walk. Each key keeps the
        /// first value found, as the when guards show, and the walk stops as soon as both are
        /// known. Either item may be null if the root is reached first.
        /// </summary>
        public static (StructureDimensionKey? PlotCategoryKey, SeriesKey? SeriesKey) GetPlotCategoryAndSeriesKey(this ISyntaxNodePath self) {
            StructureDimensionKey? plotCategoryKey = null;
            SeriesKey? seriesKey = null;
            ISyntaxNodePath currentNodePath = self;
            ChartDirection? chartDirection = null;
            while (currentNodePath is not null) {
                switch (currentNodePath.Current.Annotation) {
                    case IPlotSyntaxAnnotation chart:
                        chartDirection = chart.ChartDirection;
                        break;

                    case PlotCategoryAnnotation category when plotCategoryKey is null:
                        plotCategoryKey = category.StructureDimensionKey;
                        break;

                    case IPlotSeriesAnnotation series when seriesKey is null:
                        seriesKey = series.Key;
                        break;

                    // As in GetPlotCategoryKey, a cell gives a category key only after a plot
                    // annotation lower on the path has supplied the direction.
                    case CellSyntaxAnnotation cell when chartDirection.HasValue && plotCategoryKey is null:
                        plotCategoryKey = chartDirection == ChartDirection.Vertical ? cell.StructureKey.RowKey : cell.StructureKey.ColumnKey;
                        break;
                }
                if (plotCategoryKey.HasValue && seriesKey.HasValue)
                    break;
                currentNodePath = currentNodePath.Parent;
            }
            return (plotCategoryKey, seriesKey);
        }

        /// <summary>
        /// Nearest plot or cross annotation decides the kind, searching self and then its
        /// ancestors.
        /// </summary>
        public static PlotKind? GetPlotKind(this ISyntaxNodePath nodePath) {
            return nodePath.Current.Annotation switch {
                IPlotSyntaxAnnotation chart  => chart.PlotKind,
                PlotCrossAnnotation cross    => cross.PlotKind,
                _ when nodePath.Parent is not null => nodePath.Parent.GetPlotKind(),
                _                            => null
            };
        }

        /// <summary>
        /// Returns the position along the vector dimension, which is the opposite of the category
        /// dimension: RowIndex for horizontal charts, ColumnIndex otherwise. If any
        /// PlotCategoryAnnotation is at or above self, the result is 0.
        /// </summary>
        public static int? GetPlotVectorIndex(this ISyntaxNodePath self) {
            var chartDirection = GetChartDirection(self);
            if (!chartDirection.HasValue)
                return null;
            // Maps any found category annotation to the constant 0, so only its presence matters.
            var plotCategory = GetClosestAnnotationOfType<PlotCategoryAnnotation>(self)?.Pipe(x => 0);
            if (plotCategory.HasValue)
                return plotCategory.Value;
            return GetClosestAnnotationOfType<CellSyntaxAnnotation>(self)?.Pipe(x => chartDirection == ChartDirection.Horizontal ? x.RowIndex : x.ColumnIndex);
        }

        /// <summary>
        /// Vector key of the nearest cell: row key in horizontal charts, column key otherwise. Null
        /// if the direction or the cell is missing.
        /// </summary>
        public static StructureDimensionKey? GetPlotVectorKey(this ISyntaxNodePath self) {
            var chartDirection = GetChartDirection(self);
            if (!chartDirection.HasValue)
                return null;
            return GetClosestAnnotationOfType<CellSyntaxAnnotation>(self)?.Pipe(x => chartDirection == ChartDirection.Horizontal ? x.StructureKey.RowKey : x.StructureKey.ColumnKey);
        }

        /// <summary>
        /// Follows Parent recursively until a path without a parent is reached.
        /// </summary>
        public static ISyntaxNodePath GetRoot(this ISyntaxNodePath self) {
            if (self.Parent is null)
                return self;
            return self.Parent.GetRoot();
        }

        /// <summary>
        /// Mirror of GetColumnKey: cells give their row key, and a cross annotation answers only in
        /// a horizontal chart.
        /// </summary>
        public static StructureDimensionKey? GetRowKey(this ISyntaxNodePath self) {
            if (self.Current.Annotation is CellSyntaxAnnotation cellSyntaxAnnotation) {
                return cellSyntaxAnnotation.StructureKey.RowKey;
            }
            else if (self.Current.Annotation is PlotCrossAnnotation crossAnnotation) {
                if (crossAnnotation.ChartDirection != ChartDirection.Horizontal) {
                    return null;
                }
                return crossAnnotation.VectorKey;
            }
            if (self.Parent is null)
                return null;
            return self.Parent.GetRowKey();
        }

        /// <summary>
        /// Lists the parent's children of the given annotation type, leaving out any entry for
        /// which Equals reports it equal to self. Empty for a root.
        /// </summary>
        public static IEnumerable<SyntaxNodePath<TAnnotation>> GetSiblings<TAnnotation>(this ISyntaxNodePath self) where TAnnotation : class, ISyntaxNodeAnnotation {
            if (self.Parent is not null) {
                foreach (var descendent in self.Parent.GetDirectDescendents<TAnnotation>()) {
                    if (!descendent.Equals(self)) {
                        yield return descendent;
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether two paths denote the same logical element by comparing keys found on or
        /// above each node, rather than comparing node identity. Null on either side gives false.
        /// </summary>
        public static bool NodePathIsSame(this ISyntaxNodePath self, ISyntaxNodePath other) {
            if (self is null || other is null) return false;
            if (self is null && other is null) return true;
            // Runtime annotation types must match exactly. The one exception is that the bar, pie
            // and donut gauge annotations count as compatible with one another.
            if (self.Current.Annotation.GetType() != other.Current.Annotation.GetType()
                && !(
                    self.Current.Annotation is (BarGaugeSyntaxAnnotation or PieGaugeSyntaxAnnotation or DonutGaugeSyntaxAnnotation)
                    && other.Current.Annotation is (BarGaugeSyntaxAnnotation or PieGaugeSyntaxAnnotation or DonutGaugeSyntaxAnnotation)
                )) {
                return false;
            }
            // Cases are tried in order, so an annotation that fits several patterns, such as a
            // class implementing more than one of these interfaces, is handled by the first one
            // listed.
            switch (self.Current.Annotation) {
                case SeriesLabelAnnotation series1:
                    {
                        if (other.Current.Annotation is not SeriesLabelAnnotation series2) {
                            return false;
                        }
                        if (series1.Type != series2.Type)
                            return false;

                        // Scatter point labels are matched by their nearest data point key. When
                        // neither side has one, nullable Equals would report them equal, so the
                        // HasValue test turns that case into false.
                        if (series1.Type == SeriesLabelType.ScatterPoint) {
                            var dp1 = self.GetClosestAnnotationOfType<ScatterDataPointAnnotation>()?.DataPointKey;
                            var dp2 = other.GetClosestAnnotationOfType<ScatterDataPointAnnotation>()?.DataPointKey;
                            return dp1.HasValue || dp2.HasValue ? dp1.Equals(dp2) : false;
                        }
                        var seriesKey1 = self.GetClosestAnnotationOfType<IPlotSeriesAnnotation>()?.Key;
                        var seriesKey2 = other.GetClosestAnnotationOfType<IPlotSeriesAnnotation>()?.Key;
                        // Labels with no series on either side are never the same; labels with one
                        // series key missing differ at the next test.
                        if (!seriesKey1.HasValue && !seriesKey2.HasValue)
                            return false;

                        if (!seriesKey1.Equals(seriesKey2))
                            return false;
                        var plotAnnotation1 = self.GetClosestAnnotationOfType<IPlotSyntaxAnnotation>();
                        var plotAnnotation2 = other.GetClosestAnnotationOfType<IPlotSyntaxAnnotation>();

                        // Plot kinds are compared only when both sides have a plot annotation.
                        if (plotAnnotation1 is not null && plotAnnotation2 is not null && plotAnnotation1.PlotKind != plotAnnotation2.PlotKind)
                            return false;

                        var owner1 = plotAnnotation1?.Owner.PlotDefinitionKey;
                        var owner2 = plotAnnotation2?.Owner.PlotDefinitionKey;
                        // With no owning plot definition on either side, matching series keys and
                        // plot kinds are enough, and the category is not compared.
                        if (!owner1.HasValue && !owner2.HasValue) {
                            return true;
                        }
                        if (!owner1.Equals(owner2))
                            return false;

                        var plotCategoryKey1 = self.GetPlotCategoryKey();
                        var plotCategoryKey2 = other.GetPlotCategoryKey();
                        // Two labels outside any category are treated as different, so for example
                        // two series labels with equal series and owner but no category keys
                        // return false.
                        if (!plotCategoryKey1.HasValue && !plotCategoryKey2.HasValue) {
                            return false;
                        }
                        return plotCategoryKey1.Equals(plotCategoryKey2);
                    }
                case AxisTitleLabelAnnotation axisTitle1: {
                    if (other.Current.Annotation is not AxisTitleLabelAnnotation axisTitle2) {
                        return false;
                    }
                    // Value axis titles are matched by axis key when both sides have one.
                    // Otherwise the titles fall through to the category axis test, which compares
                    // the owning plot definitions.
                    var valueAxis1 = self.GetClosestAnnotationOfType<ValueAxisAnnotation>();
                    var valueAxis2 = other.GetClosestAnnotationOfType<ValueAxisAnnotation>();
                    var valueAxis1Key = valueAxis1?.ValueAxisKey;
                    var valueAxis2Key = valueAxis2?.ValueAxisKey;
                    if (valueAxis1Key.HasValue && valueAxis2Key.HasValue) {
                        return valueAxis1Key.Equals(valueAxis2Key);
                    }
                    var categoryAxis1 = self.GetClosestAnnotationOfType<CategoryAxisAnnotation>();
                    var categoryAxis2 = other.GetClosestAnnotationOfType<CategoryAxisAnnotation>();
                    var plotDefinition1 = categoryAxis1?.Producer as PlotDefinitionProducer;
                    var plotDefinition2 = categoryAxis2?.Producer as PlotDefinitionProducer;
                    if (plotDefinition1 is not null && plotDefinition2 is not null) {
                        return plotDefinition1.PlotDefinitionKey == plotDefinition2.PlotDefinitionKey;
                    }
                    return false;
                }
                case AuxiliaryLabelAnnotation label1: {
                    if (other.Current.Annotation is not AuxiliaryLabelAnnotation label2) {
                        return false;
                    }
                    var auxiliaryKey1 = self.GetClosestAnnotationOfType<IAuxiliarySyntaxAnnotation>()?.AuxiliaryKey;
                    var auxiliaryKey2 = other.GetClosestAnnotationOfType<IAuxiliarySyntaxAnnotation>()?.AuxiliaryKey;
                    // At least one key is present past this point. If only the first is present,
                    // Equals against null is false; if only the second is, !HasValue is false. So
                    // the result is true only for two equal keys.
                    if (!auxiliaryKey1.HasValue && !auxiliaryKey2.HasValue)
                        return false;

                    return auxiliaryKey1.HasValue ? auxiliaryKey1.Equals(auxiliaryKey2) : !auxiliaryKey2.HasValue;
                }
                case ValueAxisAnnotation axis1:
                    if (other.Current.Annotation is not ValueAxisAnnotation axis2)
                        return false;
                    return axis1.ValueAxisKey == axis2.ValueAxisKey;
                // Total labels must share their Type and then belong to the same plot, decided
                // recursively with this method on the nearest plot paths.
                case TotalLabelSyntaxAnnotation totalLabel1: {
                    if (other.Current.Annotation is not TotalLabelSyntaxAnnotation totalLabel2) {
                        return false;
                    }
                    if (totalLabel1.Type != totalLabel2.Type)
                        return false;
                    var plotAnnotation1 = self.GetClosest<IPlotSyntaxAnnotation>();
                    var plotAnnotation2 = other.GetClosest<IPlotSyntaxAnnotation>();
                    return NodePathIsSame(plotAnnotation1, plotAnnotation2);
                }
                case IAuxiliaryShapeSyntaxAnnotation shape1:
                    if (other.Current.Annotation is not IAuxiliaryShapeSyntaxAnnotation shape2)
                        return false;
                    // Both operands are typed as an interface, so == compares references here and
                    // two shapes match only if they are the same instance.
                    return shape1 == shape2;
                case IPlotSyntaxAnnotation chart1: {
                    if (other.Current.Annotation is not IPlotSyntaxAnnotation chart2)
                        return false;
                    // Plots match on owner definition, value axis and category key. The category
                    // keys are found by walking up from each node, and two missing keys compare
                    // equal through nullable Equals.
                    if (chart1.Owner.PlotDefinitionKey != chart2.Owner.PlotDefinitionKey)
                        return false;
                    if (chart1.ValueAxisConfiguration.ValueAxisKey != chart2.ValueAxisConfiguration.ValueAxisKey)
                        return false;
                    var plotCategoryKey1 = self.GetPlotCategoryKey();
                    var plotCategoryKey2 = other.GetPlotCategoryKey();
                    return plotCategoryKey1.Equals(plotCategoryKey2);
                }
                // Series match on key plus the identity of their enclosing plots, which is decided
                // recursively through the plot case above.
                case IPlotSeriesAnnotation series1: {
                    if (other.Current.Annotation is not IPlotSeriesAnnotation series2) {
                        return false;
                    }
                    if (series1.Key != series2.Key)
                        return false;
                    var plotAnnotation1 = self.GetClosest<IPlotSyntaxAnnotation>();
                    var plotAnnotation2 = other.GetClosest<IPlotSyntaxAnnotation>();
                    return NodePathIsSame(plotAnnotation1, plotAnnotation2);
                }
                case GanttMilestoneLabelAnnotation ganttMilestoneLabel1: {
                    if (other.Current.Annotation is not GanttMilestoneLabelAnnotation ganttMilestoneLabel2) {
                        return false;
                    }
                    var milestoneKey1 = self.GetClosestAnnotationOfType<GanttMilestoneAnnotation>()?.MilestoneKey;
                    var milestoneKey2 = other.GetClosestAnnotationOfType<GanttMilestoneAnnotation>()?.MilestoneKey;
                    if (!milestoneKey1.HasValue && !milestoneKey2.HasValue) {
                        return false;
                    }
                    // object.Equals boxes both nullable keys, so the earlier test is what rejects
                    // two missing milestone keys.
                    return object.Equals(milestoneKey1, milestoneKey2);
                }
                case GanttBarLabelAnnotation ganttBarLabel1: {
                    if (other.Current.Annotation is not GanttBarLabelAnnotation ganttBarLabel2) {
                        return false;
                    }
                    var barKey1 = self.GetClosestAnnotationOfType<GanttBarAnnotation>()?.Key;
                    var barKey2 = other.GetClosestAnnotationOfType<GanttBarAnnotation>()?.Key;
                    if (!barKey1.HasValue && !barKey2.HasValue) {
                        return false;
                    }
                    return object.Equals(barKey1, barKey2);
                }
                case GanttBracketLabelAnnotation ganttBracketLabel1: {
                    if (other.Current.Annotation is not GanttBracketLabelAnnotation ganttBracketLabel2) {
                        return false;
                    }
                    var bracketKey1 = self.GetClosestAnnotationOfType<GanttBracketAnnotation>();
                    var bracketKey2 = other.GetClosestAnnotationOfType<GanttBracketAnnotation>();
                    if (bracketKey1 is not null && bracketKey2 is not null) {
                        return bracketKey1.BracketKey.Equals(bracketKey2.BracketKey);
                    }
                    return false;
                }
                case CategoryLabelAnnotation categoryLabel1: {
                    if (other.Current.Annotation is not CategoryLabelAnnotation categoryLabel2) {
                        return false;
                    }
                    if (!categoryLabel1.Level.Equals(categoryLabel2.Level))
                        return false;
                    // Only the direct parent is checked for a category. If neither side has one,
                    // equal levels alone make the labels the same.
                    var key1 = (self.Parent?.Current.Annotation as PlotCategoryAnnotation)?.StructureDimensionKey;
                    var key2 = (other.Parent?.Current.Annotation as PlotCategoryAnnotation)?.StructureDimensionKey;
                    if (key1.HasValue || key2.HasValue)
                        return key1.Equals(key2);

                    return true;
                }
                case CellLabelAnnotation cellLabel1: {
                    if (other.Current.Annotation is not CellLabelAnnotation cellLabel2) {
                        return false;
                    }
                    // Cell labels carry their own structure key, so no ancestor lookup is needed.
                    var key2 = cellLabel2.StructureKey;
                    return cellLabel1.StructureKey.Equals(key2);
                }
                case GraphicsLabelAnnotation graphics1: {
                    if (other.Current.Annotation is not GraphicsLabelAnnotation graphics2) {
                        return false;
                    }
                    // Graphics, icon, fraction, rating, shape and chevron cases identify an
                    // element by the structure key of its nearest enclosing cell, and need a cell
                    // on both sides.
                    var key1 = self.GetClosestAnnotationOfType<CellSyntaxAnnotation>();
                    var key2 = other.GetClosestAnnotationOfType<CellSyntaxAnnotation>();
                    return key1 is not null && key2 is not null ? key1.StructureKey.Equals(key2.StructureKey) : false;
                }
                case GanttCellLabelAnnotation gantt1: {
                    if (other.Current.Annotation is not GanttCellLabelAnnotation gantt2) {
                        return false;
                    }
                    // Gantt cell labels are matched on their own row and column keys, both of
                    // which must be equal.
                    return gantt1.RowKey.Equals(gantt2.RowKey) && gantt1.ColumnKey.Equals(gantt2.ColumnKey);
                }
                case GanttProcessLabelAnnotation gantt1: {
                    if (other.Current.Annotation is not GanttProcessLabelAnnotation gantt2) {
                        return false;
                    }
                    var key1 = self.GetClosestAnnotationOfType<GanttProcessAnnotation>();
                    var key2 = other.GetClosestAnnotationOfType<GanttProcessAnnotation>();
                    return key1 is not null && key2 is not null ? key1.Key.Equals(key2.Key) : false;
                }
                case CellSyntaxAnnotation cell1: {
                    if (other.Current.Annotation is not CellSyntaxAnnotation cell2) {
                        return false;
                    }
                    return cell1.StructureKey.Equals(cell2.StructureKey);
                }
                case AgendaLabelSyntaxAnnotation agendaLabel1: {
                    if (other.Current.Annotation is not AgendaLabelSyntaxAnnotation agendaLabel2) {
                        return false;
                    }
                    // Agenda labels need the same Target and the same nearest chapter key.
                    if (!agendaLabel1.Target.Equals(agendaLabel2.Target))
                        return false;

                    var chapter1 = self.GetClosestAnnotationOfType<AgendaChapterAnnotation>();
                    var chapter2 = other.GetClosestAnnotationOfType<AgendaChapterAnnotation>();
                    return chapter1 is not null && chapter2 is not null ? chapter1.AgendaChapterKey == chapter2.AgendaChapterKey : false;
                }
                case GanttActivityAnnotation ganttActivity1: {
                    if (other.Current.Annotation is not GanttActivityAnnotation ganttActivity2)
                        return false;

                    return ganttActivity1.ActivityKey == ganttActivity2.ActivityKey;
                }
                case AuxiliaryShapeLabelAnnotation auxiliaryShapeLabel2 when other.Current.Annotation is AuxiliaryShapeLabelAnnotation auxiliaryShapeLabel1: {
                    return auxiliaryShapeLabel1 == auxiliaryShapeLabel2;
                }
                case IconSyntaxAnnotation icon1: {
                    if (other.Current.Annotation is not IconSyntaxAnnotation icon2) {
                        return false;
                    }
                    var key1 = self.GetClosestAnnotationOfType<CellSyntaxAnnotation>();
                    var key2 = other.GetClosestAnnotationOfType<CellSyntaxAnnotation>();
                    return key1 is not null && key2 is not null ? key1.StructureKey.Equals(key2.StructureKey) : false;
                }
                case IFractionGraphicsSyntaxAnnotation barGraphics1: {
                    if (other.Current.Annotation is not IFractionGraphicsSyntaxAnnotation barGraphics2) {
                        return false;
                    }
                    var key1 = self.GetClosestAnnotationOfType<CellSyntaxAnnotation>();
                    var key2 = other.GetClosestAnnotationOfType<CellSyntaxAnnotation>();
                    return key1 is not null && key2 is not null ? key1.StructureKey.Equals(key2.StructureKey) : false;
                }
                // These three annotation types share one body, which first requires both runtime
                // types to be identical.
                case RatingGaugeSyntaxAnnotation:
                case ShapeSyntaxAnnotation:
                case ChevronSyntaxAnnotation: {
                    if (other.Current.Annotation.GetType() != self.Current.Annotation.GetType()) {
                        return false;
                    }
                    var key1 = self.GetClosestAnnotationOfType<CellSyntaxAnnotation>();
                    var key2 = other.GetClosestAnnotationOfType<CellSyntaxAnnotation>();
                    return key1 is not null && key2 is not null ? key1.StructureKey.Equals(key2.StructureKey) : false;
                }
                default:
                    // Any annotation type not listed above falls back to the path's own Equals.
                    return self.Equals(other);
            }
        }

        public static ISyntaxNodePath ReplaceHeadAnnotation(this ISyntaxNodePath self, ISyntaxNodeAnnotation annotation) {
            // Keeps the children, parent and index of self, so the returned path sits at the same
            // position in the tree and only the head annotation differs.
            return new SyntaxNodePath(new SyntaxNode(annotation, self.Current.Children), self.Parent, self.Index);
        }

        /// <summary>
        /// Indexed lookup for table objects. Out-of-range column or row indexes return null before
        /// any child is read.
        /// </summary>
        private static ISyntaxNodePath GetCellChildAtIndexFromTable(ISyntaxNodePath self, ITableStructuredObjectAnnotation tableObjectAnnotation, int columnIndex, int rowIndex) {
            if (columnIndex < 0)
                return null;
            if (columnIndex >= tableObjectAnnotation.Columns.Length)
                return null;
            if (rowIndex < 0)
                return null;
            if (rowIndex >= tableObjectAnnotation.Rows.Length)
                return null;

            var children = self.Current.Children;
            // For 3 rows, column 2 and row 1, the estimate is 1 + 2 * 3 = 7, which assumes the
            // children are ordered column by column.
            int startIndex = rowIndex + columnIndex * tableObjectAnnotation.Rows.Length; // Guess at the index
            // Clamping keeps the start inside the child list. For example, with 5 children the
            // estimate 7 becomes 4, and with no children it becomes -1, so the loop does not run.
            startIndex = Math.Min(startIndex, children.Count - 1);

            // Scans backwards from the estimate, so only children at or before it are examined,
            // and the first covering cell found going down is returned.
            for (int i = startIndex; i >= 0; i--) {
                if (children[i].Annotation is not CellSyntaxAnnotation cellAnnotation)
                    continue;

                // Same half-open span test as in GetCellChildAtIndex, split into a lower-bound
                // check and an upper-bound check.
                if (columnIndex < cellAnnotation.ColumnIndex || rowIndex < cellAnnotation.RowIndex)
                    continue;

                if (columnIndex >= cellAnnotation.ColumnIndex + cellAnnotation.ColumnSpan || rowIndex >= cellAnnotation.RowIndex + cellAnnotation.RowSpan)
                    continue;

                return self.Traverse(i);
            }
            return null;
        }

        // This extension method returns the ModifierKey associated with the annotation at the given path,
        // either directly or via its owning PlotDefinitionProducer.
        public static ModifierKey? GetModifierKey(this ISyntaxNodePath path) {
            if (path.Current.Annotation.Producer is ModifierContextOwner modifierContextOwner)
                return modifierContextOwner.ModifierKey;
            // The parent producer is consulted only when the annotation's own producer is not a
            // modifier context owner.
            if (path.Current.Annotation.Producer is PlotDefinitionProducer plotDefinition && plotDefinition.Parent is ModifierContextOwner parentModifier)
                return parentModifier.ModifierKey;
            return null;
        }

    }

}
