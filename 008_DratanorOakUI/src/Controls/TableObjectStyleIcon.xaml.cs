/*
 * Builds the vector artwork for a small table-style preview. Setting TableObjectStyle fires
 * OnTableObjectStyleChanged, which calls UpdatePaths. That method picks a set of filled or stroked
 * Path shapes by the style's runtime type and stores them in the Paths dependency property for the
 * markup to display. All shapes use coordinates inside a 0..110 by 0..60 box. Their colours come
 * from Brushes.White and five static frozen gray brushes, built once in the static constructor and
 * shared by every instance. A null style leaves Paths as it was, and a style type without a case
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.DocumentModel.Templating.TableObjectStyles;

namespace Dratanor.Oak.UI.Controls
{
    public partial class TableObjectStyleIcon
    {
        /// <summary>
        /// Output of the control: UpdatePaths writes a fresh array into it on each non-null style
        /// change. Its default is null, so until a style is assigned there is nothing to show.
        /// Nothing in this class reads it back; it only holds shapes for whatever binds to it.
        /// </summary>
        public static readonly DependencyProperty PathsProperty = DependencyProperty.Register(
            "Paths", typeof(IEnumerable<System.Windows.Shapes.Path>), typeof(TableObjectStyleIcon), new PropertyMetadata(default(IEnumerable<System.Windows.Shapes.Path>)));

        /// <summary>
        /// Lightest of the five shared gray fills; the static constructor assigns and freezes it,
        /// and the alternate-fill and column-band icons use it.
        /// </summary>
        private static SolidColorBrush s_gray100;
        /// <summary>
        /// Shared fill for the small placeholder bars that stand in for cell content; it appears in
        /// every icon except the empty one.
        /// </summary>
        private static SolidColorBrush s_gray200;
        /// <summary>
        /// Used only by the header-footer icon, for its single thin rule near the bottom.
        /// </summary>
        private static SolidColorBrush s_gray300;
        /// <summary>
        /// Fill for rules and for left-hand header blocks; it also strokes the dashed lines in the
        /// row-header icon.
        /// </summary>
        private static SolidColorBrush s_gray400;
        /// <summary>
        /// Darkest shared fill, used for the header bands of the chevron and box-header icons.
        /// </summary>
        private static SolidColorBrush s_gray500;

        /// <summary>
        /// Input of the control. WPF calls OnTableObjectStyleChanged only when the effective value
        /// actually changes, so assigning the same instance twice does not rebuild the paths.
        /// </summary>
        public static readonly DependencyProperty TableObjectStyleProperty = DependencyProperty.Register(
            "TableObjectStyle", typeof(ITableObjectStyle), typeof(TableObjectStyleIcon), new PropertyMetadata(default(ITableObjectStyle), OnTableObjectStyleChanged));

        /// <summary>
        /// Runs once per AppDomain, before the first instance is created or any static member is
        /// touched, so the five brushes are ready before any UpdatePaths call.
        /// </summary>
        static TableObjectStyleIcon()
        {
            // ColorConverter parses the hex text into a boxed Color, hence the cast; a malformed
            // string would throw here and make the type unusable.
            s_gray100 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F7FAFC"));
            // Freezing makes the brush read-only, so the one instance can be shared by every icon
            // and read from any thread without change tracking.
            s_gray100.Freeze();
            // Same parse-then-freeze pattern as the brush above, repeated for each of the five
            // grays.
            s_gray200 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#EDF2F7"));
            // Must stay frozen like the others, since every instance reuses this one object.
            s_gray200.Freeze();
            // Parsed the same way; without the cast the converter's object result could not be
            // passed to SolidColorBrush.
            s_gray300 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E2E8F0"));
            // Frozen so that no icon can alter a colour that all icons share.
            s_gray300.Freeze();
            // Also used as a Stroke in the row-header case; a frozen brush works there just as it
            // does for Fill.
            s_gray400 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CBD5E0"));
            // Freeze after assignment, before any instance can read the field.
            s_gray400.Freeze();
            // Last of the palette; no other field is set in this constructor.
            s_gray500 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A0AEC0"));
            // After this, all five static brushes are non-null and immutable.
            s_gray500.Freeze();
        }

        /// <summary>
        /// Only loads the markup. Paths stays null until TableObjectStyle is set, either directly
        /// or through a binding.
        /// </summary>
        public TableObjectStyleIcon()
        {
            // Generated markup loader; the partial class's visual tree exists only after this
            // call.
            InitializeComponent();
        }

        /// <summary>
        /// CLR wrapper over PathsProperty; the getter casts, so the stored value must be an
        /// IEnumerable&lt;Path&gt; or null.
        /// </summary>
        public IEnumerable<System.Windows.Shapes.Path> Paths
        {
            // Returns null before the first non-null style change.
            get { return (IEnumerable<System.Windows.Shapes.Path>)GetValue(PathsProperty); }
            // Writing here goes through the dependency system, so bindings on Paths see each new
            // array.
            set { SetValue(PathsProperty, value); }
        }

        /// <summary>
        /// CLR wrapper over TableObjectStyleProperty. Setting a value through it, a binding or a
        /// style all end in OnTableObjectStyleChanged.
        /// </summary>
        public ITableObjectStyle TableObjectStyle
        {
            // May be null; UpdatePaths treats null as "keep current shapes".
            get { return (ITableObjectStyle)GetValue(TableObjectStyleProperty); }
            // SetValue triggers the change callback synchronously when the value differs.
            set { SetValue(TableObjectStyleProperty, value); }
        }

        /// <summary>
        /// Static callback required by PropertyMetadata. The `as` cast plus `?.` ignores any object
        /// that is not this control type, so it never throws on an unexpected sender.
        /// </summary>
        private static void OnTableObjectStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TableObjectStyleIcon)?.UpdatePaths();
        }

        /// <summary>
        /// Maps the current style to a new array of Path objects and assigns it to Paths. Each call
        /// creates new Path instances, so no Path object is shared between controls or between two
        /// assignments. The array order is the order in which the shapes are handed to the markup,
        /// and each array starts with the white background.
        /// </summary>
        private void UpdatePaths()
        {
            // Null check comes before the switch so that the default branch never calls GetType on
            // null.
            if (TableObjectStyle == null)
            {
                // Returning early keeps whatever Paths held before; clearing the style does not
                // clear the icon.
                return;
            }

            // Type pattern switch: cases are tested top to bottom and the first matching type
            // wins. A style class derived from a listed one is therefore drawn as its base unless
            // a case for it is placed above.
            switch (TableObjectStyle)
            {
                // Discard pattern: only the type matters, no members of the style are read.
                case EmptyTableObjectStyle _:
                    // A single white rectangle, so the empty style shows a blank card.
                    Paths = new[]
                    {
                        new System.Windows.Shapes.Path
                        {
                            // Path markup "M0,0 109,0 109,60 0,60Z" moves to 0,0, draws lines to
                            // the other three corners and closes, giving a 109 by 60 rectangle.
                            Fill = Brushes.White,
                            Data = Geometry.Parse("M0,0 109,0 109,60 0,60Z")
                        }
                    };

                    // Each case ends with break; no case falls through.
                    break;
                // Header-footer icon: thin header rules, three left blocks, a rule near the
                // bottom, and a grid of small bars.
                case HeaderFooterTableObjectStyle _:
                    // Four shapes. The gray400 path holds three 23-wide, 1-tall rules at y
                    // 13.5..14.5 plus three 23 by 8 blocks at x 4..27. The gray300 path is one
                    // rule at y 47.5..48.5 from x 30 to 106. The gray200 path is fifteen 14 by 5
                    // rectangles in columns starting at x 34, 61 and 87, on rows at y 5, 17, 28,
                    // 39 and 50.
                    Paths = new[]
                    {
                        new System.Windows.Shapes.Path
                        {
                            // This background spans 0..110, one unit wider than the 109-wide
                            // rectangle in the other cases. The gray300 rule's data has no closing
                            // Z; the figure is still filled because fills treat open figures as
                            // closed.
                            Fill = Brushes.White,
                            Data = Geometry.Parse("M0,0 110,0 110,60 0,60Z")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray400,
                            Data = Geometry.Parse("M30 13.5 H53V14.5 H30Z M57 13.5 H80V14.5 H57Z M83 13.5H106V14.5 H83Z M4 15H27V23H4V15Z M4 26H27V34H4V26Z M4 37H27V45H4V37Z")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray300,
                            Data = Geometry.Parse("M30 47.5H106V48.5 H30")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray200,
                            Data = Geometry.Parse("M34 5H48V10H34V5ZM61 5H75V10H61V5ZM87 5H101V10H87V5ZM34 17H48V22H34V17ZM61 17H75V22H61V17ZM87 17H101V22H87V17ZM34 28H48V33H34V28ZM61 28H75V33H61V28ZM87 28H101V33H87V28ZM34 39H48V44H34V39ZM61 39H75V44H61V39ZM87 39H101V44H87V39ZM34 50H48V55H34V50ZM61 50H75V55H61V50ZM87 50H101V55H87V50Z")
                        }
                    };
                    // Leaves the switch after assigning Paths.
                    break;
                // Status icon: left column of blocks, rounded bars in three columns, and thin
                // rules along the top.
                case StatusTableObjectStyle _:
                    // The gray400 blocks are four 21 by 8 rectangles at x 5..26. The gray200 bars
                    // are pill shapes, such as x 35..47 and y 17..21. Control points 1.1046 from
                    // each end approximate a quarter circle of radius 2, so each end is a
                    // half-circle. The top row bars are wider, for example 33..49. The last path
                    // holds four 1-tall rules at y 12..13.
                    Paths = new[]
                    {
                        new System.Windows.Shapes.Path
                        {
                            // Same 109 by 60 white rectangle as the empty style.
                            Fill = Brushes.White,
                            Data = Geometry.Parse("M0,0 109,0 109,60 0,60Z")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray400,
                            Data = Geometry.Parse("M5 15H26V23H5V15Z M5 26H26V34H5V26Z M5 37H26V45H5V37Z M5 48H26V56H5V48Z")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray200,
                            Data = Geometry.Parse("M35 19C35 17.8954 35.8954 17 37 17H45C46.1046 17 47 17.8954 47 19C47 20.1046 46.1046 21 45 21H37C35.8954 21 35 20.1046 35 19Z M61 19C61 17.8954 61.8954 17 63 17H71C72.1046 17 73 17.8954 73 19C73 20.1046 72.1046 21 71 21H63C61.8954 21 61 20.1046 61 19Z M87 19C87 17.8954 87.8954 17 89 17H97C98.1046 17 99 17.8954 99 19C99 20.1046 98.1046 21 97 21H89C87.8954 21 87 20.1046 87 19Z M35 30C35 28.8954 35.8954 28 37 28H45C46.1046 28 47 28.8954 47 30C47 31.1046 46.1046 32 45 32H37C35.8954 32 35 31.1046 35 30Z M61 30C61 28.8954 61.8954 28 63 28H71C72.1046 28 73 28.8954 73 30C73 31.1046 72.1046 32 71 32H63C61.8954 32 61 31.1046 61 30Z M87 30C87 28.8954 87.8954 28 89 28H97C98.1046 28 99 28.8954 99 30C99 31.1046 98.1046 32 97 32H89C87.8954 32 87 31.1046 87 30Z M35 41C35 39.8954 35.8954 39 37 39H45C46.1046 39 47 39.8954 47 41C47 42.1046 46.1046 43 45 43H37C35.8954 43 35 42.1046 35 41Z M61 41C61 39.8954 61.8954 39 63 39H71C72.1046 39 73 39.8954 73 41C73 42.1046 72.1046 43 71 43H63C61.8954 43 61 42.1046 61 41Z M87 41C87 39.8954 87.8954 39 89 39H97C98.1046 39 99 39.8954 99 41C99 42.1046 98.1046 43 97 43H89C87.8954 43 87 42.1046 87 41Z M35 52C35 50.8954 35.8954 50 37 50H45C46.1046 50 47 50.8954 47 52C47 53.1046 46.1046 54 45 54H37C35.8954 54 35 53.1046 35 52Z M61 52C61 50.8954 61.8954 50 63 50H71C72.1046 50 73 50.8954 73 52C73 53.1046 72.1046 54 71 54H63C61.8954 54 61 53.1046 61 52Z M87 52C87 50.8954 87.8954 50 89 50H97C98.1046 50 99 50.8954 99 52C99 53.1046 98.1046 54 97 54H89C87.8954 54 87 53.1046 87 52Z M33 7C33 5.89543 33.8954 5 35 5H47C48.1046 5 49 5.89543 49 7C49 8.10457 48.1046 9 47 9H35C33.8954 9 33 8.10457 33 7Z M59 7C59 5.89543 59.8954 5 61 5H73C74.1046 5 75 5.89543 75 7C75 8.10457 74.1046 9 73 9H61C59.8954 9 59 8.10457 59 7Z M85 7C85 5.89543 85.8954 5 87 5H99C100.105 5 101 5.89543 101 7C101 8.10457 100.105 9 99 9H87C85.8954 9 85 8.10457 85 7Z ")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray400,
                            Data = Geometry.Parse("M5 12H26V13H5V12Z M31 12H52V13H31V12Z M57 12H78V13H57V12Z M83 12H104V13H83V12Z")
                        }
                    };
                    // End of the status case.
                    break;
                // Header with alternating fill: two pale horizontal bands behind rounded bars,
                // plus top rules.
                case HeaderAlternateFillTableObjectStyle _:
                    // The gray100 path holds two bands from x 3 to 106, at y 25..35 and 47..57, so
                    // every other content row is tinted. The gray200 path adds a fourth column of
                    // pills at x 9..21 beside the three columns used by the status icon. It ends
                    // with the same four gray400 rules at y 12..13.
                    Paths = new[]
                    {
                        new System.Windows.Shapes.Path
                        {
                            // White card, listed before the tinted bands.
                            Fill = Brushes.White,
                            Data = Geometry.Parse("M0,0 109,0 109,60 0,60Z")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray100,
                            Data = Geometry.Parse("M3 25H106V35H3V25Z M3 47H106V57H3V47Z")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray200,
                            Data = Geometry.Parse("M7 7C7 5.89543 7.89543 5 9 5H21C22.1046 5 23 5.89543 23 7C23 8.10457 22.1046 9 21 9H9C7.89543 9 7 8.10457 7 7Z M33 7C33 5.89543 33.8954 5 35 5H47C48.1046 5 49 5.89543 49 7C49 8.10457 48.1046 9 47 9H35C33.8954 9 33 8.10457 33 7Z M35 19C35 17.8954 35.8954 17 37 17H45C46.1046 17 47 17.8954 47 19C47 20.1046 46.1046 21 45 21H37C35.8954 21 35 20.1046 35 19Z M61 19C61 17.8954 61.8954 17 63 17H71C72.1046 17 73 17.8954 73 19C73 20.1046 72.1046 21 71 21H63C61.8954 21 61 20.1046 61 19Z M87 19C87 17.8954 87.8954 17 89 17H97C98.1046 17 99 17.8954 99 19C99 20.1046 98.1046 21 97 21H89C87.8954 21 87 20.1046 87 19Z M35 30C35 28.8954 35.8954 28 37 28H45C46.1046 28 47 28.8954 47 30C47 31.1046 46.1046 32 45 32H37C35.8954 32 35 31.1046 35 30Z M61 30C61 28.8954 61.8954 28 63 28H71C72.1046 28 73 28.8954 73 30C73 31.1046 72.1046 32 71 32H63C61.8954 32 61 31.1046 61 30Z M87 30C87 28.8954 87.8954 28 89 28H97C98.1046 28 99 28.8954 99 30C99 31.1046 98.1046 32 97 32H89C87.8954 32 87 31.1046 87 30Z M35 41C35 39.8954 35.8954 39 37 39H45C46.1046 39 47 39.8954 47 41C47 42.1046 46.1046 43 45 43H37C35.8954 43 35 42.1046 35 41Z M61 41C61 39.8954 61.8954 39 63 39H71C72.1046 39 73 39.8954 73 41C73 42.1046 72.1046 43 71 43H63C61.8954 43 61 42.1046 61 41Z M87 41C87 39.8954 87.8954 39 89 39H97C98.1046 39 99 39.8954 99 41C99 42.1046 98.1046 43 97 43H89C87.8954 43 87 42.1046 87 41Z M35 52C35 50.8954 35.8954 50 37 50H45C46.1046 50 47 50.8954 47 52C47 53.1046 46.1046 54 45 54H37C35.8954 54 35 53.1046 35 52Z M9 19C9 17.8954 9.89543 17 11 17H19C20.1046 17 21 17.8954 21 19C21 20.1046 20.1046 21 19 21H11C9.89543 21 9 20.1046 9 19Z M9 30C9 28.8954 9.89543 28 11 28H19C20.1046 28 21 28.8954 21 30C21 31.1046 20.1046 32 19 32H11C9.89543 32 9 31.1046 9 30Z M9 41C9 39.8954 9.89543 39 11 39H19C20.1046 39 21 39.8954 21 41C21 42.1046 20.1046 43 19 43H11C9.89543 43 9 42.1046 9 41Z M9 52C9 50.8954 9.89543 50 11 50H19C20.1046 50 21 50.8954 21 52C21 53.1046 20.1046 54 19 54H11C9.89543 54 9 53.1046 9 52Z M61 52C61 50.8954 61.8954 50 63 50H71C72.1046 50 73 50.8954 73 52C73 53.1046 72.1046 54 71 54H63C61.8954 54 61 53.1046 61 52Z M87 52C87 50.8954 87.8954 50 89 50H97C98.1046 50 99 50.8954 99 52C99 53.1046 98.1046 54 97 54H89C87.8954 54 87 53.1046 87 52Z M59 7C59 5.89543 59.8954 5 61 5H73C74.1046 5 75 5.89543 75 7C75 8.10457 74.1046 9 73 9H61C59.8954 9 59 8.10457 59 7Z M85 7C85 5.89543 85.8954 5 87 5H99C100.105 5 101 5.89543 101 7C101 8.10457 100.105 9 99 9H87C85.8954 9 85 8.10457 85 7Z ")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray400,
                            Data = Geometry.Parse("M5 12H26V13H5V12Z M31 12H52V13H31V12Z M57 12H78V13H57V12Z M83 12H104V13H83V12Z")
                        }
                    };
                    // End of the alternate-fill case.
                    break;
                // Row-header icon: left blocks and top rules in gray400, rounded bars in gray200,
                // and dashed row separators.
                case RowHeaderTableObjectStyle _:
                    // The last Path sets Stroke instead of Fill, so its open lines are drawn as
                    // outlines. The dash array {2, 2} alternates dashes and gaps of 2 stroke
                    // widths; with the default thickness of 1 these are 2 units each. Lines at y
                    // 24.5, 35.5 and 46.5 run from x 5 to 104. The half-unit y values centre a
                    // 1-wide stroke on a whole-unit row, e.g. 24..25.
                    Paths = new[]
                    {
                        new System.Windows.Shapes.Path
                        {
                            // Background first, as in every case.
                            Fill = Brushes.White,
                            Data = Geometry.Parse("M0,0 109,0 109,60 0,60Z")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray200,
                            Data = Geometry.Parse("M33 7C33 5.89543 33.8954 5 35 5H47C48.1046 5 49 5.89543 49 7C49 8.10457 48.1046 9 47 9H35C33.8954 9 33 8.10457 33 7Z M35 19C35 17.8954 35.8954 17 37 17H45C46.1046 17 47 17.8954 47 19C47 20.1046 46.1046 21 45 21H37C35.8954 21 35 20.1046 35 19Z M61 19C61 17.8954 61.8954 17 63 17H71C72.1046 17 73 17.8954 73 19C73 20.1046 72.1046 21 71 21H63C61.8954 21 61 20.1046 61 19Z M87 19C87 17.8954 87.8954 17 89 17H97C98.1046 17 99 17.8954 99 19C99 20.1046 98.1046 21 97 21H89C87.8954 21 87 20.1046 87 19Z M35 30C35 28.8954 35.8954 28 37 28H45C46.1046 28 47 28.8954 47 30C47 31.1046 46.1046 32 45 32H37C35.8954 32 35 31.1046 35 30Z M61 30C61 28.8954 61.8954 28 63 28H71C72.1046 28 73 28.8954 73 30C73 31.1046 72.1046 32 71 32H63C61.8954 32 61 31.1046 61 30Z M87 30C87 28.8954 87.8954 28 89 28H97C98.1046 28 99 28.8954 99 30C99 31.1046 98.1046 32 97 32H89C87.8954 32 87 31.1046 87 30Z M35 41C35 39.8954 35.8954 39 37 39H45C46.1046 39 47 39.8954 47 41C47 42.1046 46.1046 43 45 43H37C35.8954 43 35 42.1046 35 41Z M61 41C61 39.8954 61.8954 39 63 39H71C72.1046 39 73 39.8954 73 41C73 42.1046 72.1046 43 71 43H63C61.8954 43 61 42.1046 61 41Z M87 41C87 39.8954 87.8954 39 89 39H97C98.1046 39 99 39.8954 99 41C99 42.1046 98.1046 43 97 43H89C87.8954 43 87 42.1046 87 41Z M35 52C35 50.8954 35.8954 50 37 50H45C46.1046 50 47 50.8954 47 52C47 53.1046 46.1046 54 45 54H37C35.8954 54 35 53.1046 35 52Z M61 52C61 50.8954 61.8954 50 63 50H71C72.1046 50 73 50.8954 73 52C73 53.1046 72.1046 54 71 54H63C61.8954 54 61 53.1046 61 52Z M87 52C87 50.8954 87.8954 50 89 50H97C98.1046 50 99 50.8954 99 52C99 53.1046 98.1046 54 97 54H89C87.8954 54 87 53.1046 87 52Z M59 7C59 5.89543 59.8954 5 61 5H73C74.1046 5 75 5.89543 75 7C75 8.10457 74.1046 9 73 9H61C59.8954 9 59 8.10457 59 7Z M85 7C85 5.89543 85.8954 5 87 5H99C100.105 5 101 5.89543 101 7C101 8.10457 100.105 9 99 9H87C85.8954 9 85 8.10457 85 7Z")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray400,
                            Data = Geometry.Parse("M5 12H26V13H5V12Z M5 15H26V23H5V15Z M5 26H26V34H5V26Z M5 37H26V45H5V37Z M5 48H26V56H5V48Z M31 12H52V13H31V12Z M57 12H78V13H57V12Z M83 12H104V13H83V12Z")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Stroke = s_gray400,
                            StrokeDashArray = new DoubleCollection(new[] { 2d, 2d }),
                            Data = Geometry.Parse("M5 24.5H104M5 35.5H104M5 46.5H104")
                        }
                    };
                    // End of the row-header case.
                    break;
                // Chevron header: left blocks, three arrow-shaped header tags, and rounded bars.
                case ChevronHeaderTableObjectStyle _:
                    // Each gray500 tag is a six-point outline. For example, M31 5 H50 L52 8 L50 11
                    // H31 L33 8 Z makes a 6-tall band pointed at x 52 with a notch at x 33. The
                    // three tags start at x 31, 57 and 83. The gray400 blocks are the same four 21
                    // by 8 rectangles at x 5..26 used by the status icon.
                    Paths = new[]
                    {
                        new System.Windows.Shapes.Path
                        {
                            // White 109 by 60 card.
                            Fill = Brushes.White,
                            Data = Geometry.Parse("M0,0 109,0 109,60 0,60Z")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray400,
                            Data = Geometry.Parse("M5 15H26V23H5V15Z M5 26H26V34H5V26Z M5 37H26V45H5V37Z M5 48H26V56H5V48Z")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray500,
                            Data = Geometry.Parse("M31 5H50L52 8L50 11H31L33 8L31 5Z M57 5H76L78 8L76 11H57L59 8L57 5Z M83 5H102L104 8L102 11H83L85 8L83 5Z")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray200,
                            Data = Geometry.Parse("M35 19C35 17.8954 35.8954 17 37 17H45C46.1046 17 47 17.8954 47 19C47 20.1046 46.1046 21 45 21H37C35.8954 21 35 20.1046 35 19ZM61 19C61 17.8954 61.8954 17 63 17H71C72.1046 17 73 17.8954 73 19C73 20.1046 72.1046 21 71 21H63C61.8954 21 61 20.1046 61 19ZM87 19C87 17.8954 87.8954 17 89 17H97C98.1046 17 99 17.8954 99 19C99 20.1046 98.1046 21 97 21H89C87.8954 21 87 20.1046 87 19ZM35 30C35 28.8954 35.8954 28 37 28H45C46.1046 28 47 28.8954 47 30C47 31.1046 46.1046 32 45 32H37C35.8954 32 35 31.1046 35 30ZM61 30C61 28.8954 61.8954 28 63 28H71C72.1046 28 73 28.8954 73 30C73 31.1046 72.1046 32 71 32H63C61.8954 32 61 31.1046 61 30ZM87 30C87 28.8954 87.8954 28 89 28H97C98.1046 28 99 28.8954 99 30C99 31.1046 98.1046 32 97 32H89C87.8954 32 87 31.1046 87 30ZM35 41C35 39.8954 35.8954 39 37 39H45C46.1046 39 47 39.8954 47 41C47 42.1046 46.1046 43 45 43H37C35.8954 43 35 42.1046 35 41ZM61 41C61 39.8954 61.8954 39 63 39H71C72.1046 39 73 39.8954 73 41C73 42.1046 72.1046 43 71 43H63C61.8954 43 61 42.1046 61 41ZM87 41C87 39.8954 87.8954 39 89 39H97C98.1046 39 99 39.8954 99 41C99 42.1046 98.1046 43 97 43H89C87.8954 43 87 42.1046 87 41ZM35 52C35 50.8954 35.8954 50 37 50H45C46.1046 50 47 50.8954 47 52C47 53.1046 46.1046 54 45 54H37C35.8954 54 35 53.1046 35 52ZM61 52C61 50.8954 61.8954 50 63 50H71C72.1046 50 73 50.8954 73 52C73 53.1046 72.1046 54 71 54H63C61.8954 54 61 53.1046 61 52ZM87 52C87 50.8954 87.8954 50 89 50H97C98.1046 50 99 50.8954 99 52C99 53.1046 98.1046 54 97 54H89C87.8954 54 87 53.1046 87 52Z")
                        }
                    };
                    // End of the chevron case.
                    break;
                // Chevron header with footer: tinted columns, four header tags, bars, and two
                // footer rules.
                case ChevronHeaderWithFooterTableObjectStyle _:
                    // The gray100 path holds two column bands, x 31..52 and 83..104, from y 11 to
                    // 58. The first gray500 tag starts with a straight left edge at x 5; the other
                    // three have the notched left edge. The pills cover four columns, including x
                    // 9..21. The gray400 rules are 1 tall at y 46..47 and 57..58 across x 5..104.
                    Paths = new[]
                    {
                        new System.Windows.Shapes.Path
                        {
                            // White card again; the tinted column bands follow it in the array.
                            Fill = Brushes.White,
                            Data = Geometry.Parse("M0,0 109,0 109,60 0,60Z")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray100,
                            Data = Geometry.Parse("M83 11H104V58H83V11Z M31 11H52V58H31V11Z")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray500,
                            Data = Geometry.Parse("M31 5H52L54 8L52 11H31L33.1905 8L31 5Z M5 5H25.8095L28 8L25.8095 11H5V5Z M57 5H77.8095L80 8L77.8095 11H57L59.1905 8L57 5Z M83 5H103.81L106 8L103.81 11H83L85.1905 8L83 5Z")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray200,
                            Data = Geometry.Parse("M9 19C9 17.8954 9.89543 17 11 17H19C20.1046 17 21 17.8954 21 19C21 20.1046 20.1046 21 19 21H11C9.89543 21 9 20.1046 9 19Z M9 30C9 28.8954 9.89543 28 11 28H19C20.1046 28 21 28.8954 21 30C21 31.1046 20.1046 32 19 32H11C9.89543 32 9 31.1046 9 30Z M9 41C9 39.8954 9.89543 39 11 39H19C20.1046 39 21 39.8954 21 41C21 42.1046 20.1046 43 19 43H11C9.89543 43 9 42.1046 9 41Z M9 52C9 50.8954 9.89543 50 11 50H19C20.1046 50 21 50.8954 21 52C21 53.1046 20.1046 54 19 54H11C9.89543 54 9 53.1046 9 52Z M35 19C35 17.8954 35.8954 17 37 17H45C46.1046 17 47 17.8954 47 19C47 20.1046 46.1046 21 45 21H37C35.8954 21 35 20.1046 35 19Z M61 19C61 17.8954 61.8954 17 63 17H71C72.1046 17 73 17.8954 73 19C73 20.1046 72.1046 21 71 21H63C61.8954 21 61 20.1046 61 19Z M87 19C87 17.8954 87.8954 17 89 17H97C98.1046 17 99 17.8954 99 19C99 20.1046 98.1046 21 97 21H89C87.8954 21 87 20.1046 87 19Z M35 30C35 28.8954 35.8954 28 37 28H45C46.1046 28 47 28.8954 47 30C47 31.1046 46.1046 32 45 32H37C35.8954 32 35 31.1046 35 30Z M61 30C61 28.8954 61.8954 28 63 28H71C72.1046 28 73 28.8954 73 30C73 31.1046 72.1046 32 71 32H63C61.8954 32 61 31.1046 61 30Z M87 30C87 28.8954 87.8954 28 89 28H97C98.1046 28 99 28.8954 99 30C99 31.1046 98.1046 32 97 32H89C87.8954 32 87 31.1046 87 30Z M35 41C35 39.8954 35.8954 39 37 39H45C46.1046 39 47 39.8954 47 41C47 42.1046 46.1046 43 45 43H37C35.8954 43 35 42.1046 35 41Z M61 41C61 39.8954 61.8954 39 63 39H71C72.1046 39 73 39.8954 73 41C73 42.1046 72.1046 43 71 43H63C61.8954 43 61 42.1046 61 41Z M87 41C87 39.8954 87.8954 39 89 39H97C98.1046 39 99 39.8954 99 41C99 42.1046 98.1046 43 97 43H89C87.8954 43 87 42.1046 87 41Z M35 52C35 50.8954 35.8954 50 37 50H45C46.1046 50 47 50.8954 47 52C47 53.1046 46.1046 54 45 54H37C35.8954 54 35 53.1046 35 52Z M61 52C61 50.8954 61.8954 50 63 50H71C72.1046 50 73 50.8954 73 52C73 53.1046 72.1046 54 71 54H63C61.8954 54 61 53.1046 61 52Z M87 52C87 50.8954 87.8954 50 89 50H97C98.1046 50 99 50.8954 99 52C99 53.1046 98.1046 54 97 54H89C87.8954 54 87 53.1046 87 52Z")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray400,
                            Data = Geometry.Parse("M5 46H104V47H5V46Z M5 57H104V58H5V57Z")
                        }
                    };
                    // End of the chevron-with-footer case.
                    break;
                // Box header with alternating columns: same layout as the previous case, but with
                // plain rectangular header boxes.
                case BoxHeaderWithAlternatingColumnsTableObjectStyle _:
                    // Differs from the chevron-with-footer case only in the gray500 path: four 21
                    // by 6 rectangles at y 5..11, starting at x 5, 31, 57 and 83. The column
                    // bands, pills and footer rules are the same.
                    Paths = new[]
                    {
                        new System.Windows.Shapes.Path
                        {
                            // White card, first in the array like every other case.
                            Fill = Brushes.White,
                            Data = Geometry.Parse("M0,0 109,0 109,60 0,60Z")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray100,
                            Data = Geometry.Parse("M83 11H104V58H83V11Z M31 11H52V58H31V11Z")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray500,
                            Data = Geometry.Parse("M5 5H26V11H5V5Z M31 5H52V11H31V5Z M57 5H78V11H57V5Z M83 5H104V11H83V5Z")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray200,
                            Data = Geometry.Parse("M9 19C9 17.8954 9.89543 17 11 17H19C20.1046 17 21 17.8954 21 19C21 20.1046 20.1046 21 19 21H11C9.89543 21 9 20.1046 9 19Z M9 30C9 28.8954 9.89543 28 11 28H19C20.1046 28 21 28.8954 21 30C21 31.1046 20.1046 32 19 32H11C9.89543 32 9 31.1046 9 30Z M9 41C9 39.8954 9.89543 39 11 39H19C20.1046 39 21 39.8954 21 41C21 42.1046 20.1046 43 19 43H11C9.89543 43 9 42.1046 9 41Z M9 52C9 50.8954 9.89543 50 11 50H19C20.1046 50 21 50.8954 21 52C21 53.1046 20.1046 54 19 54H11C9.89543 54 9 53.1046 9 52Z M35 19C35 17.8954 35.8954 17 37 17H45C46.1046 17 47 17.8954 47 19C47 20.1046 46.1046 21 45 21H37C35.8954 21 35 20.1046 35 19Z M61 19C61 17.8954 61.8954 17 63 17H71C72.1046 17 73 17.8954 73 19C73 20.1046 72.1046 21 71 21H63C61.8954 21 61 20.1046 61 19Z M87 19C87 17.8954 87.8954 17 89 17H97C98.1046 17 99 17.8954 99 19C99 20.1046 98.1046 21 97 21H89C87.8954 21 87 20.1046 87 19Z M35 30C35 28.8954 35.8954 28 37 28H45C46.1046 28 47 28.8954 47 30C47 31.1046 46.1046 32 45 32H37C35.8954 32 35 31.1046 35 30Z M61 30C61 28.8954 61.8954 28 63 28H71C72.1046 28 73 28.8954 73 30C73 31.1046 72.1046 32 71 32H63C61.8954 32 61 31.1046 61 30Z M87 30C87 28.8954 87.8954 28 89 28H97C98.1046 28 99 28.8954 99 30C99 31.1046 98.1046 32 97 32H89C87.8954 32 87 31.1046 87 30Z M35 41C35 39.8954 35.8954 39 37 39H45C46.1046 39 47 39.8954 47 41C47 42.1046 46.1046 43 45 43H37C35.8954 43 35 42.1046 35 41Z M61 41C61 39.8954 61.8954 39 63 39H71C72.1046 39 73 39.8954 73 41C73 42.1046 72.1046 43 71 43H63C61.8954 43 61 42.1046 61 41Z M87 41C87 39.8954 87.8954 39 89 39H97C98.1046 39 99 39.8954 99 41C99 42.1046 98.1046 43 97 43H89C87.8954 43 87 42.1046 87 41Z M35 52C35 50.8954 35.8954 50 37 50H45C46.1046 50 47 50.8954 47 52C47 53.1046 46.1046 54 45 54H37C35.8954 54 35 53.1046 35 52Z M61 52C61 50.8954 61.8954 50 63 50H71C72.1046 50 73 50.8954 73 52C73 53.1046 72.1046 54 71 54H63C61.8954 54 61 53.1046 61 52Z M87 52C87 50.8954 87.8954 50 89 50H97C98.1046 50 99 50.8954 99 52C99 53.1046 98.1046 54 97 54H89C87.8954 54 87 53.1046 87 52Z")
                        },
                        new System.Windows.Shapes.Path
                        {
                            Fill = s_gray400,
                            Data = Geometry.Parse("M5 46H104V47H5V46Z M5 57H104V58H5V57Z")
                        }
                    };
                    // End of the last supported style.
                    break;
                // Reached for any non-null style whose runtime type matches none of the cases
                // above.
                default:
                    // Throws from inside the property-change callback, so the exception surfaces
                    // to whoever set TableObjectStyle. The message carries only the short type
                    // name, without the namespace.
                    throw new NotImplementedException(TableObjectStyle.GetType().Name + " is not implemented.");
            }
        }
    }
}
