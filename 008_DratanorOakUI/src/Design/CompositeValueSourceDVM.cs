/*
 * Provides four sample series items held in a static collection shared by all instances, plus
 * fixed flags and colours. Each item starts from the base defaults, then the derived constructor
 * switches it to collapsed, with data and a teal preview. An object initializer can override that
 * afterwards.
 */
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Collections.Generic;
using Dratanor.Library.MVVM;
using Dratanor.Elements.Primitives;
using Dratanor.Data.Infrastructure;
using Dratanor.Data;
using Dratanor.Oak.UI.Design;
using System.Linq;
using System.Collections.Immutable;
using Label = Dratanor.Elements.Label;

namespace Dratanor.Oak.UI.Design
{
    internal sealed class CompositeValueSourceDVM
    {
        public ObservableCollection<CompositeValuesSourceItemDVM> Items => s_items;
        public Color SeriesColor => Colors.Aqua;

        static CompositeValueSourceDVM()
        {
            var dimensionDefinitions = new List<DataDimensionDefinition>() { new (DataDimensionKey.CreateUnique(), "Random column 1", default(DataDefinitionOrigin)), new (DataDimensionKey.CreateUnique(), "Random column 2", default(DataDefinitionOrigin)), new (DataDimensionKey.CreateUnique(), "Random column 3", default(DataDefinitionOrigin)), new (DataDimensionKey.CreateUnique(), "Random column 4 (long as hell)", default(DataDefinitionOrigin)) }.ToImmutableList();
            s_items = new ObservableCollection<CompositeValuesSourceItemDVM>();
            // Object initializers run after the constructor, so this first item ends expanded
            // while the other three stay collapsed.
            s_items.Add(new CompositeValuesSourceItemDVM2() { IsExpanded = true });
            s_items.Add(new CompositeValuesSourceItemDVM2());
            s_items.Add(new CompositeValuesSourceItemDVM2());
            s_items.Add(new CompositeValuesSourceItemDVM2());
        }

        public bool HasItems { get; } = true;
        public bool HasResult { get; } = true;
        /// <summary>
        /// Assigned by the static constructor, which runs before any instance reads Items.
        /// </summary>
        static ObservableCollection<CompositeValuesSourceItemDVM> s_items;
    }

    class CompositeValuesSourceItemDVM
    {
        public CompositeValuesSourceItemDVM()
        {

        }
        /// <summary>
        /// There is one option list per type, shared by all items, so every item's Options is the
        /// same collection.
        /// </summary>
        static ObservableCollection<DataOption> s_options;
        static CompositeValuesSourceItemDVM()
        {
            s_options = new ObservableCollection<DataOption>();
            s_options.Add(new DataOption(DataDimensionKey.CreateUnique(), "Random column 4 (long as hell)"));
        }

        public bool HasData { get; set; }
        public bool IsExpanded { get; set; } = true;
        public ObservableCollection<DataOption> Options => s_options;
        public Color PreviewColor { get; set; } = Colors.White;
        public string PreviewDataDimension => "Row 1";
        public string PreviewName => "Series 1";
        public Color SeriesColor => Colors.Aqua;
        /// <summary>
        /// Instance initializers run after the static constructor has filled s_options, so First()
        /// finds its single entry. SelectedDataOption and SelectedKey both point at that same
        /// option and its key.
        /// </summary>
        public DataOption SelectedDataOption { get; set; } = s_options.First();
        public DataDimensionKey SelectedKey { get; set; } = s_options.First().Key;
        public string SeriesName { get; set; } = "United States of Dratanor";
    }

    class CompositeValuesSourceItemDVM2 : CompositeValuesSourceItemDVM
    {
        public CompositeValuesSourceItemDVM2()
        {
            // Runs after the base initializers, replacing IsExpanded true, HasData false and
            // PreviewColor White.
            IsExpanded = false;
            HasData = true;
            PreviewColor = Colors.Teal;
        }
    }
}
