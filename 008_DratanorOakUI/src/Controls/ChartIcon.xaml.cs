/*
 * Draws a small chart-type icon from vector shapes and colors it from a theme. Setting PlotType
 * runs UpdatePaths, which replaces Paths with a new list of Path shapes that sketch that chart in
 * coordinates of roughly 2 to 22. Setting ColorConverter or ColorScheme runs UpdateColors, which
 * rewrites the Color of five brushes owned by the instance. The Path objects hold references to
 * those same brush objects, so a color change reaches the current icon without a rebuild, and a
 * rebuild picks up the latest colors; the two updates can therefore happen in either order. Two
 * static brushes for axes and connector marks are shared by every instance and never change after
 * type initialization.
 */
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Theming;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// User interaction logic for ChartIcon.xaml
    /// </summary>
    public partial class ChartIcon
    {
        /// <summary>
        /// Defaults to null. UpdateColors changes no brush until both this and ColorScheme are
        /// non-null.
        /// </summary>
        public static readonly DependencyProperty ColorConverterProperty = DependencyProperty.Register(
            nameof(ColorConverter), typeof(IColorPointerConverter), typeof(ChartIcon), new PropertyMetadata(OnColorConverterChanged));

        /// <summary>
        /// Each color the scheme returns goes through this converter and then through ToWpf before
        /// it is assigned to a brush.
        /// </summary>
        public IColorPointerConverter ColorConverter
        {
            get => (IColorPointerConverter)GetValue(ColorConverterProperty);
            set => SetValue(ColorConverterProperty, value);
        }

        /// <summary>
        /// Also null by default. Only assigning a different object reruns UpdateColors; within this
        /// class, changes made inside the same scheme object do not reach the brushes.
        /// </summary>
        public static readonly DependencyProperty ColorSchemeProperty = DependencyProperty.Register(
            nameof(ColorScheme), typeof(IColorScheme), typeof(ChartIcon), new PropertyMetadata(OnColorSchemeChanged));

        public IColorScheme ColorScheme
        {
            get => (IColorScheme)GetValue(ColorSchemeProperty);
            set => SetValue(ColorSchemeProperty, value);
        }

        /// <summary>
        /// Has no change callback. Within this class the value is set only by UpdatePaths, which
        /// always assigns a freshly built list and never edits the current one.
        /// </summary>
        public static readonly DependencyProperty PathsProperty = DependencyProperty.Register(
            nameof(Paths), typeof(List<Path>), typeof(ChartIcon), new PropertyMetadata(s_defaultPaths));

        /// <summary>
        /// Callers can set this directly, but any later PlotType change replaces whatever they set.
        /// </summary>
        public List<Path> Paths
        {
            get => (List<Path>)GetValue(PathsProperty);
            set => SetValue(PathsProperty, value);
        }

        /// <summary>
        /// The default Column does not fire OnPlotTypeChanged, because WPF invokes a change
        /// callback only when the effective value changes. The constructor therefore calls
        /// UpdatePaths itself to build the first icon.
        /// </summary>
        public static readonly DependencyProperty PlotTypeProperty = DependencyProperty.Register(
            nameof(PlotType), typeof(PlotType), typeof(ChartIcon), new PropertyMetadata(PlotType.Column, OnPlotTypeChanged));

        /// <summary>
        /// Changing this swaps the whole shape list. The five series brushes stay the same objects,
        /// so the current colors carry over to the new shapes.
        /// </summary>
        public PlotType PlotType
        {
            get => (PlotType)GetValue(PlotTypeProperty);
            set => SetValue(PlotTypeProperty, value);
        }

        /// <summary>
        /// Both color callbacks ignore the old and new values in e and recompute all five brushes
        /// from the current pair of properties. This is why the order in which converter and scheme
        /// are assigned does not matter.
        /// </summary>
        private static void OnColorConverterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The pattern test guards the cast before the instance method is called.
            if (d is ChartIcon chartIcon)
            {
                // Recolors the existing brushes in place; Paths is not rebuilt.
                chartIcon.UpdateColors();
            }
        }

        private static void OnColorSchemeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ChartIcon chartIcon)
            {
                chartIcon.UpdateColors();
            }
        }

        /// <summary>
        /// Rebuilds the shape list for the new chart type. Brush colors are left untouched.
        /// </summary>
        private static void OnPlotTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ChartIcon chartIcon)
            {
                chartIcon.UpdatePaths();
            }
        }

        /// <summary>
        /// Series brushes for the two-series palette, fed by GetColor with positions 0 and 1 and a
        /// count of 2.
        /// </summary>
        private readonly SolidColorBrush _brush2v1;
        private readonly SolidColorBrush _brush2v2;

        /// <summary>
        /// Series brushes for the three-series palette, fed by positions 0, 1 and 2 with a count of
        /// 3. All five fields are readonly, so every Path built by UpdatePaths keeps pointing at
        /// the same brush object for the control's lifetime; only their Color changes.
        /// </summary>
        private readonly SolidColorBrush _brush3v1;
        private readonly SolidColorBrush _brush3v2;
        private readonly SolidColorBrush _brush3v3;

        /// <summary>
        /// Shared by all instances. The auxiliary brush fills the small connector marks and the
        /// axis brush fills the axis strips.
        /// </summary>
        private static readonly SolidColorBrush s_auxiliaryBrush;
        private static readonly SolidColorBrush s_axisBrush;

        /// <summary>
        /// Runs before any instance exists, so both shared brushes are ready when the first
        /// constructor builds its paths.
        /// </summary>
        static ChartIcon()
        {
            // Fixed RGB values; the auxiliary color is the lighter of the two.
            s_auxiliaryBrush = new SolidColorBrush(Color.FromRgb(203, 213, 224));
            s_axisBrush = new SolidColorBrush(Color.FromRgb(113, 128, 150));
        }

        private static List<Path> s_defaultPaths = new List<Path>
            {
                new Path
                {
                    Fill = Brushes.LimeGreen,
                    Data = Geometry.Parse("M0 0 H24 V24 H24 Z")
                }
            };

        /// <summary>
        /// Creates the instance brushes first and then builds the icon for the default plot type.
        /// </summary>
        public ChartIcon()
        {
            // Loads the XAML part of this partial class.
            InitializeComponent();

            // All five series brushes start as Aqua. They keep that color until UpdateColors runs
            // with both ColorConverter and ColorScheme set.
            _brush2v1 = new SolidColorBrush(Colors.Aqua);
            _brush2v2 = new SolidColorBrush(Colors.Aqua);

            // The three-series brushes are separate objects from the two-series ones. A single
            // icon can therefore mix colors from both palettes, and several cases below do.
            _brush3v1 = new SolidColorBrush(Colors.Aqua);
            _brush3v2 = new SolidColorBrush(Colors.Aqua);
            _brush3v3 = new SolidColorBrush(Colors.Aqua);

            // Builds the shapes for the default PlotType, Column. The PlotTypeProperty note
            // explains why the callback does not do this.
            UpdatePaths();
        }

        /// <summary>
        /// Maps scheme colors to brushes by position and set size. For example, GetColor(1, 3)
        /// feeds _brush3v2 and GetColor(0, 2) feeds _brush2v1.
        /// </summary>
        private void UpdateColors()
        {
            // Reads each dependency property once into a local, so the null check and the five
            // conversions below use the same objects.
            var converter = ColorConverter;
            var scheme = ColorScheme;

            // If either piece is missing, the method leaves every brush as it was: Aqua at first,
            // or the last colors applied. It does not throw.
            if (converter is null || scheme is null)
            {
                return;
            }

            // The first argument is the position within the set and the second is the set size.
            // The two-series and three-series palettes are therefore requested separately, and
            // GetColor(0, 2) and GetColor(0, 3) are distinct calls.
            _brush2v1.Color = converter.Convert(scheme.GetColor(0, 2)).ToWpf();
            _brush2v2.Color = converter.Convert(scheme.GetColor(1, 2)).ToWpf();

            // Assigning Color on the existing brush, instead of creating a new brush, is what
            // recolors Paths already built.
            _brush3v1.Color = converter.Convert(scheme.GetColor(0, 3)).ToWpf();
            _brush3v2.Color = converter.Convert(scheme.GetColor(1, 3)).ToWpf();
            _brush3v3.Color = converter.Convert(scheme.GetColor(2, 3)).ToWpf();
        }

        /// <summary>
        /// Each branch assigns a new list of new Path objects. Every branch except Pie and Doughnut
        /// ends with an axis path filled by s_axisBrush.
        /// </summary>
        private void UpdatePaths()
        {
            // There is no default branch. A PlotType without a case leaves Paths unchanged, so the
            // previously built icon stays.
            switch (PlotType)
            {
                // Three columns at x 4–8, 10–14 and 16–20, each stacked from three series segments
                // above the horizontal axis strip at y 21–22.
                case PlotType.Column:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            // In the left column the series cover y 13–21, 9–13 and 7–9. Each
                            // segment's top edge is the bottom edge of the next, which makes the
                            // column read as one stack.
                            Fill = _brush3v1,
                            Data = Geometry.Parse("M4 13H8V21H4V13Z M10 16H14V21H10V16Z M16 11H20V21H16V11Z")
                        },
                        new Path
                        {
                            Fill = _brush3v2,
                            Data = Geometry.Parse("M4 9H8V13H4V9Z M10 11H14V16H10V11Z M16 6H20V11H16V6Z")
                        },
                        new Path
                        {
                            Fill = _brush3v3,
                            Data = Geometry.Parse("M4 7H8V9H4V7Z M10 8H14V11H10V8Z M16 2H20V6H16V2Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M2 21H22V22H2V21Z")
                        }
                    };
                    break;
                // Horizontal form of the Column layout: three rows at y 4–8, 10–14 and 16–20 grow
                // rightward from the vertical axis strip at x 2–3.
                case PlotType.Bar:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            // In the bottom row the series cover x 3–13, 13–18 and 18–22, each
                            // starting where the previous one ends.
                            Fill = _brush3v1,
                            Data = Geometry.Parse("M11 4V8L3 8L3 4L11 4Z M8 10V14H3L3 10H8Z M13 16V20H3L3 16H13Z")
                        },
                        new Path
                        {
                            Fill = _brush3v2,
                            Data = Geometry.Parse("M15 4V8H11L11 4L15 4Z M13 10V14H8L8 10H13Z M18 16V20H13L13 16H18Z")
                        },
                        new Path
                        {
                            Fill = _brush3v3,
                            Data = Geometry.Parse("M17 4V8H15L15 4L17 4Z M16 10L16 14H13L13 10H16Z M22 16V20H18L18 16H22Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M3 2L3 22H2L2 2L3 2Z")
                        }
                    };
                    break;
                // The two series sit side by side, not on top of each other. Bars at x 5–8 and
                // 8–11 form one pair, and bars at x 13–16 and 16–19 form the other; all start at
                // the baseline.
                case PlotType.StackedColumn2:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush2v1,
                            Data = Geometry.Parse("M5 16H8V21H5V16Z M13 12H16V21H13V12Z")
                        },
                        new Path
                        {
                            Fill = _brush2v2,
                            Data = Geometry.Parse("M8 10H11V21H8V10Z M16 2H19V22H16V2Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M2 21H22V22H2V21Z")
                        }
                    };
                    break;
                // Horizontal pairs: each first-series bar (y 5–8, 13–16) sits directly above a
                // second-series bar (y 8–11, 16–19). All bars start at x 3.
                case PlotType.StackedBar2:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush2v1,
                            Data = Geometry.Parse("M8 5L8 8L3 8L3 5L8 5Z M12 13L12 16L3 16L3 13L12 13Z")
                        },
                        new Path
                        {
                            Fill = _brush2v2,
                            Data = Geometry.Parse("M14 8L14 11L3 11L3 8L14 8Z M22 16L22 19L3 19L3 16L22 16Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M3 2L3 22L2 22L2 2L3 2Z")
                        }
                    };
                    break;
                // Two overlapping filled areas with jagged top edges that reach down to the
                // baseline at y 21. The _brush2v2 area comes first in the list and is higher,
                // rising from y 11.29 at x 4 to y 2.29 at x 20. The _brush2v1 area follows and is
                // lower, running from y 17.28 to y 10.46.
                case PlotType.ColumnPercentage2:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush2v2,
                            Data = Geometry.Parse("M20 2.29289V21H4V11.2929L9.37958 5.91331L14.3796 7.91331L20 2.29289Z")
                        },
                        new Path
                        {
                            Fill = _brush2v1,
                            Data = Geometry.Parse("M20 10.4597V21H4V17.2773L9.41881 12.4004L14.4375 14.9097L20 10.4597Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M2 21H22V22H2V21Z")
                        }
                    };
                    break;
                // Three columns plus two small auxiliary marks that bridge the gaps between
                // neighbouring columns. The mark at x 8–10, y 9–10 joins the column topped at y 9
                // to the column whose bottom is y 10. The mark at x 14–16, y 2–3 joins the tops at
                // y 2 of the last two columns.
                case PlotType.BarPercentage2:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush2v1,
                            Data = Geometry.Parse("M16 2H20V21H16V2Z")
                        },
                        new Path
                        {
                            Fill = _brush2v2,
                            Data = Geometry.Parse("M4 9H8V21H4V9Z M10 2H14V10H10V2Z")
                        },
                        new Path
                        {
                            Fill = s_auxiliaryBrush,
                            Data = Geometry.Parse("M14 2H16V3H14V2Z M8 9H10V10H8V9Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M2 21H22V22H2V21Z")
                        }
                    };
                    break;
                // Each line is a closed outline about one unit wide with curved ends. It is
                // painted by Fill like the solid shapes; no stroke is set.
                case PlotType.Line2:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            // The lower line runs roughly through (4, 21), (7.5, 16.5), (10,
                            // 18.5), (13.5, 11.5), (17, 16) and (19, 14). The upper line runs
                            // roughly through (4, 16.5), (7, 12.5), (9, 14), (13.5, 4.5), (16.5,
                            // 8.5) and (19, 6).
                            Fill = _brush2v1,
                            Data = Geometry.Parse("M13.3859 11.1103L17.0244 15.2685L18.6465 13.6464C18.8417 13.4512 19.1583 13.4512 19.3536 13.6464C19.5488 13.8417 19.5488 14.1583 19.3536 14.3536L16.9757 16.7315L13.6142 12.8897L10.1706 19.7768L7.56125 17.6893L4.3763 21.3293C4.19445 21.5371 3.87857 21.5581 3.67075 21.3763C3.46294 21.1944 3.44188 20.8786 3.62372 20.6707L7.43877 16.3107L9.82939 18.2232L13.3859 11.1103Z")
                        },
                        new Path
                        {
                            Fill = _brush2v2,
                            Data = Geometry.Parse("M13.4029 4.03712L16.5207 8.1942L18.6159 5.67991C18.7927 5.46777 19.108 5.43911 19.3201 5.61589C19.5322 5.79267 19.5609 6.10795 19.3841 6.32009L16.4794 9.8058L13.5972 5.96288L9.18979 15.2673L7.07477 13.6811L4.37964 16.8254C4.19993 17.0351 3.88428 17.0593 3.67461 16.8796C3.46495 16.6999 3.44067 16.3843 3.62038 16.1746L6.92525 12.3189L8.81023 13.7327L13.4029 4.03712Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M2 21H22V22H2V21Z")
                        }
                    };
                    break;
                // The upper line matches Line2 apart from rounding in the last digits. The lower
                // line's left end is reshaped so that it stops near (4, 16.5) instead of reaching
                // the baseline.
                case PlotType.SteppedLine2:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush2v1,
                            Data = Geometry.Parse("M13.3859 11.1103L17.0244 15.2685L18.6465 13.6464C18.8417 13.4512 19.1583 13.4512 19.3536 13.6464C19.5488 13.8417 19.5488 14.1583 19.3536 14.3536L16.9757 16.7315L13.6141 12.8897L10.1706 18.4435L7.33333 16L4 17C3.66666 16.6667 3.92152 16.8874 3.7137 16.7055C3.50588 16.5237 3.81816 16.2078 4 16L7.43876 14.9774L9.82938 16.8899L13.3859 11.1103Z")
                        },
                        new Path
                        {
                            Fill = _brush2v2,
                            Data = Geometry.Parse("M13.4028 4.03712L16.5206 8.1942L18.6159 5.67991C18.7927 5.46777 19.108 5.43911 19.3201 5.61589C19.5322 5.79267 19.5609 6.10796 19.3841 6.32009L16.4794 9.8058L13.5972 5.96288L9.18978 15.2673L7.07476 13.6811L4.37963 16.8254C4.19992 17.0351 3.88427 17.0593 3.67461 16.8796C3.46494 16.6999 3.44066 16.3843 3.62037 16.1746L6.92524 12.3189L8.81022 13.7327L13.4028 4.03712Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M2 21H22V22H2V21Z")
                        }
                    };
                    break;
                // Uses exactly the same two outline strings as the SteppedLine2 case, so these two
                // plot types produce identical icons.
                case PlotType.SteppedPercentageLine2:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush2v1,
                            Data = Geometry.Parse("M13.3859 11.1103L17.0244 15.2685L18.6465 13.6464C18.8417 13.4512 19.1583 13.4512 19.3536 13.6464C19.5488 13.8417 19.5488 14.1583 19.3536 14.3536L16.9757 16.7315L13.6141 12.8897L10.1706 18.4435L7.33333 16L4 17C3.66666 16.6667 3.92152 16.8874 3.7137 16.7055C3.50588 16.5237 3.81816 16.2078 4 16L7.43876 14.9774L9.82938 16.8899L13.3859 11.1103Z")
                        },
                        new Path
                        {
                            Fill = _brush2v2,
                            Data = Geometry.Parse("M13.4028 4.03712L16.5206 8.1942L18.6159 5.67991C18.7927 5.46777 19.108 5.43911 19.3201 5.61589C19.5322 5.79267 19.5609 6.10796 19.3841 6.32009L16.4794 9.8058L13.5972 5.96288L9.18978 15.2673L7.07476 13.6811L4.37963 16.8254C4.19992 17.0351 3.88427 17.0593 3.67461 16.8796C3.46494 16.6999 3.44066 16.3843 3.62037 16.1746L6.92524 12.3189L8.81022 13.7327L13.4028 4.03712Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M2 21H22V22H2V21Z")
                        }
                    };
                    break;
                // Three stacked columns at the same x positions as Column, but each column is
                // filled to the top at y 2. For example, the left column splits into y 13–21, 5–13
                // and 2–5.
                case PlotType.Line3:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush3v1,
                            Data = Geometry.Parse("M4 13H8V21H4V13Z M10 16H14V21H10V16Z M16 11H20V21H16V11Z")
                        },
                        new Path
                        {
                            Fill = _brush3v2,
                            Data = Geometry.Parse("M4 5H8V13H4V5Z M10 8H14V16H10V8Z M16 6H20V11H16V6Z")
                        },
                        new Path
                        {
                            Fill = _brush3v3,
                            Data = Geometry.Parse("M4 2H8V5H4V2Z M10 2H14V8H10V2Z M16 2H20V6H16V2Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M2 21H22V22H2V21Z")
                        }
                    };
                    break;
                // Stacked areas filling the whole plot. A full _brush3v3 rectangle (x 4–20, y
                // 2–21) comes first in the list. The two jagged area shapes from ColumnPercentage2
                // follow, filled by _brush3v2 and then _brush3v1.
                case PlotType.SteppedLine3:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush3v3,
                            Data = Geometry.Parse("M4 2H20V21H4V2Z")
                        },
                        new Path
                        {
                            Fill = _brush3v2,
                            Data = Geometry.Parse("M20 2.29289V21H4V11.2929L9.37958 5.91331L14.3796 7.91331L20 2.29289Z")
                        },
                        new Path
                        {
                            Fill = _brush3v1,
                            Data = Geometry.Parse("M20 10.4597V21H4V17.2773L9.41881 12.4004L14.4375 14.9097L20 10.4597Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M2 21H22V22H2V21Z")
                        }
                    };
                    break;
                // Horizontal counterpart of Line3: in every row the three segments end at x 22.
                // For example, the middle row splits into x 3–8, 8–16 and 16–22.
                case PlotType.Bar3:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush3v1,
                            Data = Geometry.Parse("M11 4L11 8L3 8L3 4L11 4Z M8 10L8 14L3 14L3 10L8 10Z M13 16L13 20L3 20L3 16L13 16Z")
                        },
                        new Path
                        {
                            Fill = _brush3v2,
                            Data = Geometry.Parse("M19 4L19 8L11 8L11 4L19 4Z M16 10L16 14L8 14L8 10L16 10Z M18 16L18 20L13 20L13 16L18 16Z")
                        },
                        new Path
                        {
                            Fill = _brush3v3,
                            Data = Geometry.Parse("M22 4L22 8L19 8L19 4L22 4Z M22 10L22 14L16 14L16 10L22 10Z M22 16L22 20L18 20L18 16L22 16Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M3 2L3 22L2 22L2 2L3 2Z")
                        }
                    };
                    break;
                // The ColumnPercentage2 areas turned to grow rightward from the vertical axis.
                // Each point (x, y) there appears here as (24 − y, x), so (9.38, 5.91) becomes
                // (18.09, 9.38) and (20, 2.29) becomes (21.71, 20).
                case PlotType.Area3:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush2v2,
                            Data = Geometry.Parse("M21.7071 20L2.99998 20L2.99998 4L12.7071 4L18.0867 9.37958L16.0867 14.3796L21.7071 20Z")
                        },
                        new Path
                        {
                            Fill = _brush2v1,
                            Data = Geometry.Parse("M13.5403 20L3 20L3 4L6.72268 4L11.5996 9.41881L9.09029 14.4375L13.5403 20Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M3 2L3 22L2 22L2 2L3 2Z")
                        }
                    };
                    break;
                // BarPercentage2 turned by the same (x, y) to (24 − y, x) mapping. Its column at x
                // 16–20, y 2–21 becomes the bottom bar at x 3–22, y 16–20, and its auxiliary marks
                // become one-by-two bridges at x 21–22 and x 14–15.
                case PlotType.Area2:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush2v1,
                            Data = Geometry.Parse("M22 16L22 20L3 20L3 16L22 16Z")
                        },
                        new Path
                        {
                            Fill = _brush2v2,
                            Data = Geometry.Parse("M15 4V8L3 8L3 4L15 4Z M22 10V14H14V10L22 10Z")
                        },
                        new Path
                        {
                            Fill = s_auxiliaryBrush,
                            Data = Geometry.Parse("M21 14H22V16H21V14Z M14 8H15V10H14V8Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M3 2L3 22L2 22L2 2L3 2Z")
                        }
                    };
                    break;
                // The two Line2 outlines mapped by (x, y) to (24 − y, x), so the lines run
                // downward from near the vertical axis. Line2's starting point (13.3859, 11.1103)
                // becomes (12.8897, 13.3859).
                case PlotType.StackedBarPercentage2:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush2v1,
                            Data = Geometry.Parse("M12.8897 13.3859L8.73146 17.0244L10.3535 18.6464C10.5488 18.8417 10.5488 19.1583 10.3535 19.3536C10.1583 19.5488 9.8417 19.5488 9.64644 19.3536L7.26853 16.9756L11.1102 13.6141L4.22319 10.1706L6.31069 7.56124L2.67074 4.37629C2.46292 4.19445 2.44186 3.87856 2.6237 3.67075C2.80555 3.46293 3.12143 3.44187 3.32925 3.62371L7.6893 7.43876L5.7768 9.82938L12.8897 13.3859Z")
                        },
                        new Path
                        {
                            Fill = _brush2v2,
                            Data = Geometry.Parse("M19.9629 13.4028L15.8058 16.5206L18.3201 18.6159C18.5322 18.7927 18.5609 19.108 18.3841 19.3201C18.2073 19.5322 17.8921 19.5609 17.6799 19.3841L14.1942 16.4794L18.0371 13.5972L8.73268 9.18978L10.3189 7.07476L7.17462 4.37963C6.96495 4.19992 6.94067 3.88427 7.12039 3.6746C7.3001 3.46494 7.61575 3.44066 7.82541 3.62037L11.6811 6.92524L10.2673 8.81022L19.9629 13.4028Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M3 2L3 22L2 22L2 2L3 2Z")
                        }
                    };
                    break;
                // SteppedLine3 turned by the same mapping. The full _brush3v3 rectangle x 4–20, y
                // 2–21 becomes x 3–22, y 4–20, and the two areas are the Area3 shapes filled with
                // three-series brushes.
                case PlotType.Spline2:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush3v3,
                            Data = Geometry.Parse("M22 4L22 20L3 20L3 4L22 4Z")
                        },
                        new Path
                        {
                            Fill = _brush3v2,
                            Data = Geometry.Parse("M21.7071 20L2.99998 20L2.99998 4L12.7071 4L18.0867 9.37958L16.0867 14.3796L21.7071 20Z")
                        },
                        new Path
                        {
                            Fill = _brush3v1,
                            Data = Geometry.Parse("M13.5403 20L3 20L3 4L6.72268 4L11.5996 9.41881L9.09029 14.4375L13.5403 20Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M3 2L3 22L2 22L2 2L3 2Z")
                        }
                    };
                    break;
                // The three stacked columns from the Column case plus a rising outlined line from
                // about (2, 21) to (22, 11). The line reuses _brush3v3, so it shares the third
                // series' color.
                case PlotType.SteppedColumn3:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush3v1,
                            Data = Geometry.Parse("M4 13H8V21H4V13Z M10 16H14V21H10V16Z M16 11H20V21H16V11Z")
                        },
                        new Path
                        {
                            Fill = _brush3v2,
                            Data = Geometry.Parse("M4 9H8V13H4V9Z M10 11H14V16H10V11Z M16 6H20V11H16V6Z")
                        },
                        new Path
                        {
                            Fill = _brush3v3,
                            Data = Geometry.Parse("M4 7H8V9H4V7Z M10 8H14V11H10V8Z M16 2H20V6H16V2Z")
                        },
                        new Path
                        {
                            Fill = _brush3v3,
                            Data = Geometry.Parse("M21.8726 10.6666C22.0568 10.8724 22.0392 11.1885 21.8334 11.3726L12.0986 20.0827L6.13956 17.5998L2.8763 21.3293C2.69445 21.5371 2.37857 21.5581 2.17075 21.3763C1.96294 21.1944 1.94188 20.8786 2.12372 20.6707L5.86046 16.4002L11.9014 18.9173L21.1666 10.6274C21.3724 10.4433 21.6885 10.4608 21.8726 10.6666Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M2 21H22V22H2V21Z")
                        }
                    };
                    break;
                // The Bar rectangles plus the SteppedColumn3 line mapped by (x, y) to (24 − y, x),
                // also in _brush3v3. Here the subpaths follow each other without spaces, which the
                // path markup syntax accepts.
                case PlotType.StackedBar3:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush3v1,
                            Data = Geometry.Parse("M11 4L11 8L3 8L3 4L11 4ZM8 10L8 14L3 14L3 10L8 10ZM13 16L13 20L3 20L3 16L13 16Z")
                        },
                        new Path
                        {
                            Fill = _brush3v2,
                            Data = Geometry.Parse("M15 4L15 8L11 8L11 4L15 4ZM13 10L13 14L8 14L8 10L13 10ZM18 16L18 20L13 20L13 16L18 16Z")
                        },
                        new Path
                        {
                            Fill = _brush3v3,
                            Data = Geometry.Parse("M17 4L17 8L15 8L15 4L17 4ZM16 10L16 14L13 14L13 10L16 10ZM22 16L22 20L18 20L18 16L22 16Z")
                        },
                        new Path
                        {
                            Fill = _brush3v3,
                            Data = Geometry.Parse("M13.3334 21.8726C13.1276 22.0568 12.8115 22.0392 12.6274 21.8334L3.91726 12.0986L6.40018 6.13955L2.67074 2.87629C2.46292 2.69445 2.44187 2.37856 2.62371 2.17075C2.80555 1.96293 3.12143 1.94187 3.32925 2.12371L7.59981 5.86045L5.08273 11.9014L13.3726 21.1666C13.5567 21.3724 13.5392 21.6885 13.3334 21.8726Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M3 2L3 22L2 22L2 2L3 2Z")
                        }
                    };
                    break;
                // The side-by-side pairs of StackedColumn2 in the two-series brushes, plus the
                // SteppedColumn3 line in _brush3v3, so this icon uses brushes from both palettes.
                case PlotType.StackedColumn3:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush2v1,
                            Data = Geometry.Parse("M5 16H8V21H5V16ZM13 12H16V21H13V12Z")
                        },
                        new Path
                        {
                            Fill = _brush2v2,
                            Data = Geometry.Parse("M8 10H11V21H8V10ZM16 2H19V21H16V2Z")
                        },
                        new Path
                        {
                            Fill = _brush3v3,
                            Data = Geometry.Parse("M21.8726 10.6666C22.0568 10.8724 22.0392 11.1885 21.8334 11.3726L12.0986 20.0827L6.13956 17.5998L2.8763 21.3293C2.69445 21.5371 2.37857 21.5581 2.17075 21.3763C1.96294 21.1944 1.94188 20.8786 2.12372 20.6707L5.86046 16.4002L11.9014 18.9173L21.1666 10.6274C21.3724 10.4433 21.6885 10.4608 21.8726 10.6666Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M2 21H22V22H2V21Z")
                        }
                    };
                    break;
                // The horizontal pairs of StackedBar2 plus the line from StackedBar3, again filled
                // with _brush3v3.
                case PlotType.StackedBarLine2:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush2v1,
                            Data = Geometry.Parse("M8 5L8 8L3 8L3 5L8 5ZM12 13L12 16L3 16L3 13L12 13Z")
                        },
                        new Path
                        {
                            Fill = _brush2v2,
                            Data = Geometry.Parse("M14 8L14 11L3 11L3 8L14 8ZM22 16L22 19L3 19L3 16L22 16Z")
                        },
                        new Path
                        {
                            Fill = _brush3v3,
                            Data = Geometry.Parse("M13.3334 21.8726C13.1276 22.0568 12.8115 22.0392 12.6274 21.8334L3.91726 12.0986L6.40018 6.13955L2.67074 2.87629C2.46292 2.69445 2.44187 2.37856 2.62371 2.17075C2.80555 1.96293 3.12143 1.94187 3.32925 2.12371L7.59981 5.86045L5.08273 11.9014L13.3726 21.1666C13.5567 21.3724 13.5392 21.6885 13.3334 21.8726Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M3 2L3 22L2 22L2 2L3 2Z")
                        }
                    };
                    break;
                // Two columns, x 4–14.5 and x 15–20, cut into segments separated by half-unit
                // gaps. The _brush3v1 path repeats exactly the two bottom rectangles of the
                // _brush3v3 path, and _brush3v2 fills the middle band, e.g. y 12–16 in the wide
                // column.
                case PlotType.SplineArea3:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush3v3,
                            Data = Geometry.Parse("M15 18H20V21H15V18Z M4 16.5H14.5V21H4V16.5Z M15 2H20V9.5H15V2Z M4 7H14.5V11.5H4V7Z")
                        },
                        new Path
                        {
                            Fill = _brush3v2,
                            Data = Geometry.Parse("M15 10H20V17.5H15V10Z M4 12H14.5V16H4V12Z")
                        },
                        new Path
                        {
                            Fill = _brush3v1,
                            Data = Geometry.Parse("M15 18H20V21H15V18Z M4 16.5H14.5V21H4V16.5Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M2 21H22V22H2V21Z")
                        }
                    };
                    break;
                // The same two columns, each split into three segments separated by half-unit
                // gaps. The wide column has y 14.5–21, 6–14 and 2–5.5; the narrow one has y 18–21,
                // 8–17.5 and 2–7.5.
                case PlotType.Spline3:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush3v1,
                            Data = Geometry.Parse("M15 18H20V21H15V18Z M4 14.5H14.5V21H4V14.5Z")
                        },
                        new Path
                        {
                            Fill = _brush3v2,
                            Data = Geometry.Parse("M15 8H20V17.5H15V8Z M4 6H14.5V14H4V6Z")
                        },
                        new Path
                        {
                            Fill = _brush3v3,
                            Data = Geometry.Parse("M15 2H20V7.5H15V2Z M4 2H14.5V5.5H4V2Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M2 21H22V22H2V21Z")
                        }
                    };
                    break;
                // Eight dots of radius 1, each drawn as four cubic curves whose control points sit
                // 0.5523 times the radius away, the usual Bézier approximation of a circle.
                case PlotType.Scatter:
                    // The axis path here holds both strips, x 2–22 along the bottom and y 2–22
                    // down the left side, forming an L.
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            // First-series centers are (19, 18), (15, 12), (10, 8) and (7, 18).
                            // Second-series centers are (8, 13), (6, 5), (18, 8) and (14, 17).
                            Fill = _brush2v1,
                            Data = Geometry.Parse("M20 18C20 18.5523 19.5523 19 19 19C18.4477 19 18 18.5523 18 18C18 17.4477 18.4477 17 19 17C19.5523 17 20 17.4477 20 18Z M16 12C16 12.5523 15.5523 13 15 13C14.4477 13 14 12.5523 14 12C14 11.4477 14.4477 11 15 11C15.5523 11 16 11.4477 16 12Z M11 8C11 8.55228 10.5523 9 10 9C9.44772 9 9 8.55228 9 8C9 7.44772 9.44772 7 10 7C10.5523 7 11 7.44772 11 8Z M8 18C8 18.5523 7.55228 19 7 19C6.44772 19 6 18.5523 6 18C6 17.4477 6.44772 17 7 17C7.55228 17 8 17.4477 8 18Z")
                        },
                        new Path
                        {
                            Fill = _brush2v2,
                            Data = Geometry.Parse("M9 13C9 13.5523 8.55228 14 8 14C7.44772 14 7 13.5523 7 13C7 12.4477 7.44772 12 8 12C8.55228 12 9 12.4477 9 13Z M7 5C7 5.55228 6.55228 6 6 6C5.44772 6 5 5.55228 5 5C5 4.44772 5.44772 4 6 4C6.55228 4 7 4.44772 7 5Z M19 8C19 8.55228 18.5523 9 18 9C17.4477 9 17 8.55228 17 8C17 7.44772 17.4477 7 18 7C18.5523 7 19 7.44772 19 8Z M15 17C15 17.5523 14.5523 18 14 18C13.4477 18 13 17.5523 13 17C13 16.4477 13.4477 16 14 16C14.5523 16 15 16.4477 15 17Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M2 21H22V22H2V21Z M2 2H3V22H2V2Z")
                        }
                    };
                    break;
                // Three circles of radius 4, 3 and 2, centered at (16, 11), (8, 16) and (9, 6).
                // The curve offsets scale with the radius, e.g. 4 × 0.5523 ≈ 2.209. The middle
                // circle uses _brush2v2, while the other two use three-series brushes.
                case PlotType.Bubble:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush3v1,
                            Data = Geometry.Parse("M20 11C20 13.2091 18.2091 15 16 15C13.7909 15 12 13.2091 12 11C12 8.79086 13.7909 7 16 7C18.2091 7 20 8.79086 20 11Z")
                        },
                        new Path
                        {
                            Fill = _brush2v2,
                            Data = Geometry.Parse("M11 16C11 17.6569 9.65685 19 8 19C6.34315 19 5 17.6569 5 16C5 14.3431 6.34315 13 8 13C9.65685 13 11 14.3431 11 16Z")
                        },
                        new Path
                        {
                            Fill = _brush3v3,
                            Data = Geometry.Parse("M11 6C11 7.10457 10.1046 8 9 8C7.89543 8 7 7.10457 7 6C7 4.89543 7.89543 4 9 4C10.1046 4 11 4.89543 11 6Z")
                        },
                        new Path
                        {
                            Fill = s_axisBrush,
                            Data = Geometry.Parse("M2 21H22V22H2V21Z M2 2H3V22H2V2Z")
                        }
                    };
                    break;
                // A circle of radius 9 around (12, 12) cut into three wedges, each outer arc built
                // from cubic curves. The cuts sit at the top (12, 3), at (17.29, 19.28) and at
                // (3.44, 14.78), which lie 144° and 252° clockwise from the top. The wedges
                // therefore take 40%, 30% and 30%. No axis path is added.
                case PlotType.Pie:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush3v1,
                            Data = Geometry.Parse("M12 3C13.9006 3 15.7524 3.60169 17.2901 4.71885C18.8277 5.836 19.9722 7.41126 20.5595 9.21885C21.1468 11.0264 21.1468 12.9736 20.5595 14.7812C19.9722 16.5887 18.8277 18.164 17.2901 19.2812L12 12V3Z")
                        },
                        new Path
                        {
                            Fill = _brush2v2,
                            Data = Geometry.Parse("M17.2901 19.2812C16.141 20.116 14.8107 20.667 13.4079 20.8892C12.0051 21.1114 10.5696 20.9984 9.21885 20.5595C7.86807 20.1206 6.64034 19.3683 5.63604 18.364C4.63174 17.3597 3.87939 16.1319 3.44049 14.7812L12 12L17.2901 19.2812Z")
                        },
                        new Path
                        {
                            Fill = _brush3v3,
                            Data = Geometry.Parse("M12 3C10.5797 3 9.17958 3.33614 7.91409 3.98094C6.64859 4.62574 5.55367 5.56089 4.71885 6.70993C3.88402 7.85897 3.33299 9.18928 3.1108 10.5921C2.88862 11.9949 3.0016 13.4304 3.44049 14.7812L12 12V3Z")
                        }
                    };
                    break;
                // The same 40/30/30 split as Pie, but each wedge also returns along an inner arc
                // of radius 4.5, passing through points such as (12, 7.5) and (14.645, 15.64).
                // This leaves a ring between radius 4.5 and 9, again with no axis.
                case PlotType.Doughnut:
                    Paths = new List<Path>
                    {
                        new Path
                        {
                            Fill = _brush3v1,
                            Data = Geometry.Parse("M12 3C13.9006 3 15.7524 3.60169 17.2901 4.71885C18.8277 5.836 19.9722 7.41126 20.5595 9.21885C21.1468 11.0264 21.1468 12.9736 20.5595 14.7812C19.9722 16.5887 18.8277 18.164 17.2901 19.2812L14.645 15.6406C15.4138 15.082 15.9861 14.2944 16.2798 13.3906C16.5734 12.4868 16.5734 11.5132 16.2798 10.6094C15.9861 9.70563 15.4138 8.918 14.645 8.35942C13.8762 7.80085 12.9503 7.5 12 7.5V3Z")
                        },
                        new Path
                        {
                            Fill = _brush2v2,
                            Data = Geometry.Parse("M17.2901 19.2812C16.141 20.116 14.8107 20.667 13.4079 20.8892C12.0051 21.1114 10.5696 20.9984 9.21885 20.5595C7.86807 20.1206 6.64034 19.3683 5.63604 18.364C4.63174 17.3597 3.87939 16.1319 3.44049 14.7812L7.72025 13.3906C7.93969 14.066 8.31587 14.6798 8.81802 15.182C9.32017 15.6841 9.93403 16.0603 10.6094 16.2798C11.2848 16.4992 12.0026 16.5557 12.704 16.4446C13.4054 16.3335 14.0705 16.058 14.645 15.6406L17.2901 19.2812Z")
                        },
                        new Path
                        {
                            Fill = _brush3v3,
                            Data = Geometry.Parse("M12 3C10.5797 3 9.17958 3.33614 7.91409 3.98094C6.64859 4.62574 5.55367 5.56089 4.71885 6.70993C3.88402 7.85897 3.33299 9.18928 3.1108 10.5921C2.88862 11.9949 3.0016 13.4304 3.44049 14.7812L7.72025 13.3906C7.5008 12.7152 7.44431 11.9974 7.5554 11.296C7.66649 10.5946 7.94201 9.92949 8.35942 9.35497C8.77684 8.78045 9.3243 8.31287 9.95704 7.99047C10.5898 7.66807 11.2899 7.5 12 7.5V3Z")
                        }
                    };
                    break;
            }
        }
    }
}
