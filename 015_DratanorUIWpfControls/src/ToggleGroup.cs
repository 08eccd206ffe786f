/*
 * Lays out a row of toggle items in grid columns, one per item, and places shadowed border islands
 * behind each run of adjacent Front items. Setting Items rebuilds the wrapping content controls
 * plus one island per item, and publishes both through OutputItems. Once the template's items
 * control has loaded, its inner grid gets one auto-width column per item. Whenever any item's
 * layer changes, UpdateStates gives every item its neighbours' layers, then moves the islands and
 * restacks the controls so Front items sit above the islands and Back items below them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Dratanor.Events;
using Dratanor.Events.Natives;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.MVVM;
using Dratanor.Library.Optimization;
using Dratanor.UI.WpfControls.Interfaces;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// Front items are stacked above the islands and grouped onto them; Back items are stacked
    /// below the islands.
    /// </summary>
    public enum ToggleGroupControlLayer
    {
        Back,
        Front
    }

    public class ToggleGroup : Control
    {
        public static readonly DependencyProperty ItemsProperty;
        public static readonly DependencyProperty OutputItemsProperty;

        /// <summary>
        /// Wrappers for the items, index-aligned with _originalItems; wrapper i sits in grid column
        /// i.
        /// </summary>
        private readonly List<ContentControl> _controls = new List<ContentControl>();
        /// <summary>
        /// One island per item, which always covers the number of Front runs, since runs are
        /// separated by at least one Back item; spare islands are hidden.
        /// </summary>
        private readonly List<Border> _islands = new List<Border>();
        /// <summary>
        /// Items accepted from Items, kept so their LayerChanged handlers can be removed on the
        /// next rebuild.
        /// </summary>
        private readonly List<IToggleGroupItem> _originalItems = new List<IToggleGroupItem>();
        private const string c_itemsControlName = "PART_ItemControl";

        protected readonly SuspendService SuspendService;
        private Grid _grid;
        private ItemsControl _itemsControl;
        private EventListener _listener;

        /// <summary>
        /// Every change to Items runs Initialize; the style key override lets the control pick up
        /// its own default style.
        /// </summary>
        static ToggleGroup()
        {
            // ItemsProperty
            ItemsProperty = DependencyProperty.Register(nameof(Items),
                                                        typeof(IEnumerable<object>),
                                                        typeof(ToggleGroup),
                                                        new FrameworkPropertyMetadata(OnItemsChanged)
                                                       );

            // OutputItemsProperty
            OutputItemsProperty = DependencyProperty.Register(nameof(OutputItems),
                                                              typeof(IEnumerable<object>),
                                                              typeof(ToggleGroup),
                                                              new PropertyMetadata(null)
                                                             );

            // DefaultStyleKeyProperty
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToggleGroup), new FrameworkPropertyMetadata(typeof(ToggleGroup)));
        }

        public ToggleGroup()
        {
            SuspendService = new SuspendService();
        }

        public IEnumerable<object> Items
        {
            get => (IEnumerable<object>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public IEnumerable<object> OutputItems
        {
            get => (IEnumerable<object>)GetValue(OutputItemsProperty);
            set => SetValue(OutputItemsProperty, value);
        }

        /// <summary>
        /// Builds a rounded light-grey card with a soft shadow cast straight down, placed at the
        /// given column and span.
        /// </summary>
        private Border CreateBorder(int col, int colSpan)
        {
            Border border = new Border
                            {
                                BorderThickness = new Thickness(0, 0, 0, 0),
                                CornerRadius = new CornerRadius(2, 2, 2, 2),
                                Margin = new Thickness(0, 0, 0, 0),
                                Padding = new Thickness(0, 0, 0, 0),
                                Background = new SolidColorBrush(Color.FromRgb(236, 236, 236))
                            };
            border.Effect = new DropShadowEffect
            {
                BlurRadius = 5,
                ShadowDepth = 1,
                Direction = 270,
                Opacity = 0.42,
                RenderingBias = RenderingBias.Performance
            };
            Grid.SetColumn(border, col);
            Grid.SetColumnSpan(border, colSpan);
            return border;
        }

        private void Initialize()
        {
            // Handlers on the previous items are removed before the list is cleared, because
            // afterwards those items could no longer be reached.
            int index = 0;
            foreach (IToggleGroupItem item in _originalItems)
                _listener.Unsubscribe<IToggleGroupItem, EventArgs>(item.LayerChanged, OnControlLayerChanged);
            _originalItems.Clear();
            _controls.Clear();
            _islands.Clear();
            // A null Items counts as empty, and entries that are not IToggleGroupItem are skipped,
            // so column numbers follow accepted items only.
            foreach (IToggleGroupItem item in (Items ?? Enumerable.Empty<object>()).OfType<IToggleGroupItem>())
            {
                _originalItems.Add(item);
                ContentControl control = new ContentControl {Content = item};
                _listener.SubscribeWeak<IToggleGroupItem, EventArgs>(item.LayerChanged, OnControlLayerChanged);
                Grid.SetColumn(control, index);
                _controls.Add(control);
                index++;
            }
            for (int i = 0; i < _originalItems.Count; i++)
            {
                // Islands start at column 0 with span 1 until UpdateIslands moves them; z-index 2
                // puts them between Back controls (1) and Front controls (3).
                Border island = CreateBorder(0, 1);
                Panel.SetZIndex(island, 2);
                _islands.Add(island);

            }
            UpdateStates();
            // Controls come first, then islands, in one list handed out through OutputItems.
            List<object> output = new List<object>(_controls);
            output.AddRange(_islands);
            OutputItems = output;
            // _grid is set only once the items control has loaded; if so, the columns are rebuilt
            // here to match the new item count.
            if (_grid != null)
            {
                ItemsControlOnLoaded(this, null);
            }
        }

        private void ItemsControlOnLoaded(object sender, RoutedEventArgs args)
        {
            _grid = _itemsControl.GetChildOfType<Grid>();
            // Old definitions are cleared first so that a shorter item list leaves no extra
            // columns behind.
            _grid.ColumnDefinitions.Clear();
            for (int i = 0; i < _originalItems.Count; i++)
            {
                _grid.ColumnDefinitions.Add(new ColumnDefinition{Width = GridLength.Auto});
            }
        }

        /// <summary>
        /// One item's layer change recomputes the whole group, because its neighbours' layers and
        /// the island spans depend on it.
        /// </summary>
        private void OnControlLayerChanged(IToggleGroupItem sender, EventArgs args)
        {
            UpdateStates();
        }

        private static void OnItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ToggleGroup)d).Initialize();
        }

        /// <summary>
        /// Front maps to 3 and Back to 1, either side of the islands' fixed z-index of 2.
        /// </summary>
        private void SetZIndex(ToggleGroupControlLayer layer, UIElement element)
        {
            int zIndex;
            if (layer == ToggleGroupControlLayer.Front)
            {
                zIndex = 3;
            }
            else
            {
                zIndex = 1;
            }
            Panel.SetZIndex(element, zIndex);
        }

        /// <summary>
        /// Finds each maximal run of consecutive Front items and fits one island over it. Example:
        /// layers Front, Front, Back, Front give island 0 at column 0 with span 2 and island 1 at
        /// column 3 with span 1; all other islands are hidden.
        /// </summary>
        private void UpdateIslands()
        {
            int islandIndex = 0;
            for (int i = 0; i < _originalItems.Count; i++)
            {
                IToggleGroupItem item = _originalItems[i];
                if (item.Layer == ToggleGroupControlLayer.Front)
                {
                    int j;
                    for (j = i + 1; j < _originalItems.Count; j++)
                    {
                        var toggleGroupControlLayer = _originalItems[j].Layer;
                        if (toggleGroupControlLayer == ToggleGroupControlLayer.Back)
                        {
                            break;
                        }
                    }
                    var island = _islands[islandIndex];
                    island.Visibility = Visibility.Visible;
                    Grid.SetColumn(island, i);
                    Grid.SetColumnSpan(island, j - i);
                    islandIndex++;
                    // Jumping to j skips the rest of the run; the loop's increment then also steps
                    // past j, which is either a Back item or the end.
                    i = j;
                }
            }
            // Islands not used by any run are hidden rather than removed, so they stay available
            // for the next update.
            for (int i = islandIndex; i < _islands.Count; i++)
            {
                _islands[i].Visibility = Visibility.Hidden;
            }
        }

        private void UpdateZIndices()
        {
            for (int i = 0; i < _originalItems.Count; i++)
            {
                SetZIndex(_originalItems[i].Layer, _controls[i]);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // If the template has no ItemsControl named PART_ItemControl, no Loaded handler is
            // attached and the grid never gets its columns.
            _itemsControl = GetTemplateChild(c_itemsControlName) as ItemsControl;
            if (_itemsControl != null)
            {
                _listener.SubscribeWeak(new NativeRoutedEvent(e => _itemsControl.Loaded += e,
                                                          e => _itemsControl.Loaded -= e),
                                    ItemsControlOnLoaded);
            }
        }

        /// <summary>
        /// The first item's PreviousItemLayer and the last item's NextItemLayer are never assigned
        /// here. Neighbour layers are written before the islands and z-indices are updated.
        /// </summary>
        protected void UpdateStates()
        {
            for (int i = 0; i < _originalItems.Count; i++)
            {
                if (i > 0)
                {
                    _originalItems[i].PreviousItemLayer = _originalItems[i - 1].Layer;
                }
                if (i + 1< _originalItems.Count)
                {
                    _originalItems[i].NextItemLayer = _originalItems[i + 1].Layer;
                }
            }

            UpdateIslands();
            UpdateZIndices();
        }
    }
}
