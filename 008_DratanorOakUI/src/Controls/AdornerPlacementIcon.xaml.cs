/*
 * Draws a small preview of how an adorner is placed relative to its container, as a list of WPF
 * shapes built from a LayoutPlacementSettings. Assigning a non-null Container runs
 * OnContainerChanged, which calls UpdatePaths. UpdatePaths builds a fresh list in a fixed order
 * (background rectangle, object ellipse, then any text-placeholder bars) and stores it in Shapes.
 * The three builders read only Container and the shared frozen brushes, so they can run only after
 * Container is set. Changing values inside a settings object that is already assigned does not
 * rebuild the shapes; only a new Container value does.
 */
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.UI.Services;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Dratanor.Oak.UI.Controls
{
    public partial class AdornerPlacementIcon : UserControl
    {
        /// <summary>
        /// Gap in units between the edge of the icon area and the outermost shapes.
        /// </summary>
        private const double c_margin = 2;
        /// <summary>
        /// Edge length of the square icon area; used only to size the smaller background when an
        /// axis is StretchOutside or StretchInside.
        /// </summary>
        private const double c_size = 60;

        /// <summary>
        /// Changing this property rebuilds Shapes through OnContainerChanged; the default is null,
        /// so Shapes stays null until a settings object is assigned.
        /// </summary>
        public static readonly DependencyProperty ContainerProperty = DependencyProperty.Register("Container", typeof(LayoutPlacementSettings), typeof(AdornerPlacementIcon), new PropertyMetadata(OnContainerChanged));
        /// <summary>
        /// Holds the output of UpdatePaths; each rebuild replaces the whole list rather than
        /// changing it, so the property change is raised with a new list reference.
        /// </summary>
        public static readonly DependencyProperty ShapesProperty = DependencyProperty.Register("Shapes", typeof(System.Collections.Generic.List<System.Windows.Shapes.Shape>), typeof(AdornerPlacementIcon), new PropertyMetadata(null));

        /// <summary>
        /// Shared by every instance and frozen in the static constructor, so they cannot be
        /// modified and may be used from any thread.
        /// </summary>
        private static SolidColorBrush s_backgroundBrush;
        private static SolidColorBrush s_objectBrush;
        private static SolidColorBrush s_textBrush;

        /// <summary>
        /// Creates the three fills once: one for the background square, one for the object ellipse
        /// and one for the text bars.
        /// </summary>
        static AdornerPlacementIcon()
        {
            s_backgroundBrush = new SolidColorBrush(Color.FromArgb(255, 241, 245, 248));
            s_backgroundBrush.Freeze();

            s_objectBrush = new SolidColorBrush(Color.FromArgb(255, 96, 111, 123));
            s_objectBrush.Freeze();

            s_textBrush = new SolidColorBrush(Color.FromArgb(255, 184, 194, 204));
            s_textBrush.Freeze();
        }

        public AdornerPlacementIcon()
        {
            this.InitializeComponent();
        }

        public LayoutPlacementSettings Container
        {
            get => (LayoutPlacementSettings)(GetValue(ContainerProperty));
            set => SetValue(ContainerProperty, value);
        }

        public System.Collections.Generic.List<System.Windows.Shapes.Shape> Shapes
        {
            get => (System.Collections.Generic.List<System.Windows.Shapes.Shape>)GetValue(ShapesProperty);
            set => SetValue(ShapesProperty, value);
        }

        /// <summary>
        /// Returns the container square: 38 units wide at offset 11 when an axis stretches outside
        /// or inside, otherwise 56 units wide at offset 2, filling the area up to the 2-unit margin
        /// on each side.
        /// </summary>
        private Rectangle GetBackgroundPath()
        {
            // Plain Stretch does not count here. With either flag set, the side is 60 - 18 - 2 * 2
            // = 38, placed at 2 + 18 / 2 = 11, so the square spans 11 to 49 and an ellipse at the
            // 2-unit margin (2 to 19) crosses its edge.
            bool horizontalStretch = (Container.HorizontalPosition == AdornerHorizontalPosition.StretchOutside) || (Container.HorizontalPosition == AdornerHorizontalPosition.StretchInside);
            bool verticalStretch = (Container.VerticalPosition == AdornerVerticalPosition.StretchOutside) || (Container.VerticalPosition == AdornerVerticalPosition.StretchInside);

            var rectangle = new Rectangle();
            rectangle.Fill = s_backgroundBrush;

            // Position and size
            if (horizontalStretch || verticalStretch)
            {
                double wd = 18.0;
                double wd2 = c_size - wd - 2 * 2;

                rectangle.Width = wd2;
                rectangle.Height = wd2;

                Canvas.SetLeft(rectangle, c_margin + wd / 2);
                Canvas.SetTop(rectangle, c_margin + wd / 2);
            }
            else if (!horizontalStretch && !verticalStretch)
            {
                double width = 56;
                rectangle.Width = width;
                rectangle.Height = width;

                Canvas.SetLeft(rectangle, 2);
                Canvas.SetTop(rectangle, 2);
            }

            return rectangle;
        }

        /// <summary>
        /// Returns a 17-unit ellipse for the adorned object and positions each axis on its own.
        /// Stretch centres it at 30, half of c_size: 30 - 8.5 = 21.5. Left and Top sit 2 * 2 + 3 =
        /// 7 from the near edge, while Right and Bottom sit 7 from the far edge through SetRight
        /// and SetBottom. StretchOutside pins it to the near 2-unit margin and StretchInside to the
        /// far one. An enum value not listed here leaves that axis without a position.
        /// </summary>
        private Ellipse GetObjectPath()
        {
            double elipseSize = 17;
            var ellipse = new Ellipse { Width = elipseSize, Height = elipseSize, Fill = s_objectBrush };

            switch (this.Container.HorizontalPosition)
            {
                case AdornerHorizontalPosition.StretchOutside:  Canvas.SetLeft(ellipse, c_margin);                     break;
                case AdornerHorizontalPosition.Left:            Canvas.SetLeft(ellipse, 2 * c_margin +3);               break;
                case AdornerHorizontalPosition.Stretch:         Canvas.SetLeft(ellipse, 30 - elipseSize / 2);           break;
                case AdornerHorizontalPosition.Right:           Canvas.SetRight(ellipse, 2 * c_margin + 3);             break;
                case AdornerHorizontalPosition.StretchInside:   Canvas.SetRight(ellipse, c_margin);                     break;
            }

            switch (this.Container.VerticalPosition)
            {
                case AdornerVerticalPosition.StretchOutside:    Canvas.SetTop(ellipse, c_margin);                       break;
                case AdornerVerticalPosition.Top:               Canvas.SetTop(ellipse, 2 * c_margin + 3);               break;
                case AdornerVerticalPosition.Stretch:           Canvas.SetTop(ellipse, 30 - elipseSize / 2);            break;
                case AdornerVerticalPosition.Bottom:            Canvas.SetBottom(ellipse, 2 * c_margin + 3);            break;
                case AdornerVerticalPosition.StretchInside:     Canvas.SetBottom(ellipse, c_margin);                    break;
            }

            return ellipse;
        }

        /// <summary>
        /// Returns the text-placeholder bars, all 7 units tall with a corner radius of 2 and a line
        /// pitch of 10, or an empty list when UseAdorner is false. The bars go on the side away
        /// from the ellipse. An object at the top gets bars measured from the bottom, an object at
        /// the bottom gets bars measured from the top, and a vertically centred object gets a
        /// column beside it. Combinations with no case, such as horizontal StretchInside with
        /// vertical Top, produce no bars.
        /// </summary>
        private System.Collections.Generic.List<System.Windows.Shapes.Shape> GetSecondaryPath()
        {
            var paths = new System.Collections.Generic.List<System.Windows.Shapes.Shape>();
            // Returning here leaves UpdatePaths with only the background and the ellipse.
            if (!Container.UseAdorner)
                return paths;

            // Uses the same test as GetBackgroundPath. When it holds, the layouts below use left
            // offsets of 16 or 26 and widths up to 28, sized for the 38-unit background rather
            // than the 56-unit one.
            bool horizontalStretch = (Container.HorizontalPosition == AdornerHorizontalPosition.StretchOutside) || (Container.HorizontalPosition == AdornerHorizontalPosition.StretchInside);
            bool verticalStretch = (Container.VerticalPosition == AdornerVerticalPosition.StretchOutside) || (Container.VerticalPosition == AdornerVerticalPosition.StretchInside);

            // Text placeholder under?
            if (horizontalStretch || verticalStretch)
            {
                switch (Container.VerticalPosition)
                {
                    // Inside this case VerticalPosition is StretchOutside, so both ternaries take
                    // their second value. The 28-unit bar's bottom sits 25 units up and the
                    // 18-unit bar's bottom sits 15 units up.
                    case AdornerVerticalPosition.StretchOutside:
                        // Big
                        var rectangle1 = new Rectangle { Fill = s_textBrush, RadiusX = 2, RadiusY = 2, Height = 7, Width = 28 };
                        Canvas.SetLeft(rectangle1, 16);
                        Canvas.SetBottom(rectangle1, Container.VerticalPosition == AdornerVerticalPosition.StretchInside ? 15 : 25);
                        paths.Add(rectangle1);

                        // Small
                        var rectangle2 = new Rectangle { Fill = s_textBrush, RadiusX = 2, RadiusY = 2, Height = 7, Width = 18 };
                        Canvas.SetLeft(rectangle2, 16);
                        Canvas.SetBottom(rectangle2, Container.VerticalPosition == AdornerVerticalPosition.StretchInside ? 5 : 15);
                        paths.Add(rectangle2);
                        break;

                    case AdornerVerticalPosition.Stretch:
                        // Left or StretchOutside places the ellipse on the left (from 7 or from
                        // 2). The bars then start at 26, past its right edge at 7 + 17 = 24;
                        // otherwise they start at 16.
                        int x = Container.HorizontalPosition == AdornerHorizontalPosition.Left || Container.HorizontalPosition == AdornerHorizontalPosition.StretchOutside ? 26 : 16;
                        var rectangle3 = new Rectangle { Fill = s_textBrush, RadiusX = 2, RadiusY = 2, Height = 7, Width = 18 };
                        Canvas.SetLeft(rectangle3, x);
                        Canvas.SetTop(rectangle3, 17);
                        paths.Add(rectangle3);

                        var rectangle4 = new Rectangle { Fill = s_textBrush, RadiusX = 2, RadiusY = 2, Height = 7, Width = 18 };
                        Canvas.SetLeft(rectangle4, x);
                        Canvas.SetTop(rectangle4, 27);
                        paths.Add(rectangle4);

                        var rectangle5 = new Rectangle { Fill = s_textBrush, RadiusX = 2, RadiusY = 2, Height = 7, Width = 13 };
                        Canvas.SetLeft(rectangle5, x);
                        Canvas.SetTop(rectangle5, 37);
                        paths.Add(rectangle5);
                        break;

                    // The ellipse is pinned to the bottom margin here, so the two bars are
                    // measured from the top, at 15 and 25.
                    case AdornerVerticalPosition.StretchInside:
                        // Big
                        var rectangle6 = new Rectangle { Fill = s_textBrush, RadiusX = 2, RadiusY = 2, Height = 7, Width = 28 };
                        Canvas.SetLeft(rectangle6, 16);
                        Canvas.SetTop(rectangle6, 15);
                        paths.Add(rectangle6);

                        // Small
                        var rectangle7 = new Rectangle { Fill = s_textBrush, RadiusX = 2, RadiusY = 2, Height = 7, Width = 18 };
                        Canvas.SetLeft(rectangle7, 16);
                        Canvas.SetTop(rectangle7, 25);
                        paths.Add(rectangle7);
                        break;
                }
            }
            else
            {
                switch (Container.VerticalPosition)
                {
                    // Only Top reaches this case, so both ternaries take their second value: the
                    // 42-unit bar sits 20 up from the bottom and the 32-unit bar sits 10 up.
                    case AdornerVerticalPosition.Top:
                        // Big
                        var rectangle1 = new Rectangle { Fill = s_textBrush, RadiusX = 2, RadiusY = 2, Height = 7, Width = 42 };
                        Canvas.SetLeft(rectangle1, 7);
                        Canvas.SetBottom(rectangle1, Container.VerticalPosition == AdornerVerticalPosition.Bottom ? 15 : 20);
                        paths.Add(rectangle1);

                        // Small
                        var rectangle2 = new Rectangle { Fill = s_textBrush, RadiusX = 2, RadiusY = 2, Height = 7, Width = 32 };
                        Canvas.SetLeft(rectangle2, 7);
                        Canvas.SetBottom(rectangle2, Container.VerticalPosition == AdornerVerticalPosition.Bottom ? 5 : 10);
                        paths.Add(rectangle2);
                        break;

                    case AdornerVerticalPosition.Stretch:
                        // Left moves the column to 28, just right of the ellipse's edge at 7 + 17
                        // = 24; Right and Stretch start it at 7.
                        int x = Container.HorizontalPosition == AdornerHorizontalPosition.Left || Container.HorizontalPosition == AdornerHorizontalPosition.StretchOutside ? 28 : 7;

                        // Four bars alternating between 24 and 18 units wide, at tops 12, 22, 32
                        // and 42, run down the height of the 56-unit background.
                        var rectangle3 = new Rectangle { Fill = s_textBrush, RadiusX = 2, RadiusY = 2, Height = 7, Width = 24 };
                        Canvas.SetLeft(rectangle3, x);
                        Canvas.SetTop(rectangle3, 12);
                        paths.Add(rectangle3);

                        var rectangle4 = new Rectangle { Fill = s_textBrush, RadiusX = 2, RadiusY = 2, Height = 7, Width = 18 };
                        Canvas.SetLeft(rectangle4, x);
                        Canvas.SetTop(rectangle4, 22);
                        paths.Add(rectangle4);
                        var rectangle5 = new Rectangle { Fill = s_textBrush, RadiusX = 2, RadiusY = 2, Height = 7, Width = 24 };
                        Canvas.SetLeft(rectangle5, x);
                        Canvas.SetTop(rectangle5, 32);
                        paths.Add(rectangle5);

                        var rectangle6 = new Rectangle { Fill = s_textBrush, RadiusX = 2, RadiusY = 2, Height = 7, Width = 18 };
                        Canvas.SetLeft(rectangle6, x);
                        Canvas.SetTop(rectangle6, 42);
                        paths.Add(rectangle6);
                        break;

                    // The ellipse sits 7 from the bottom, so the two bars are measured from the
                    // top, at 10 and 20.
                    case AdornerVerticalPosition.Bottom:
                        // Big
                        var rectangle7 = new Rectangle { Fill = s_textBrush, RadiusX = 2, RadiusY = 2, Height = 7, Width = 42 };
                        Canvas.SetLeft(rectangle7, 7);
                        Canvas.SetTop(rectangle7, 10);
                        paths.Add(rectangle7);

                        // Small
                        var rectangle8 = new Rectangle { Fill = s_textBrush, RadiusX = 2, RadiusY = 2, Height = 7, Width = 32 };
                        Canvas.SetLeft(rectangle8, 7);
                        Canvas.SetTop(rectangle8, 20);
                        paths.Add(rectangle8);
                        break;
                }
            }

            return paths;
        }

        /// <summary>
        /// A null new value is ignored, which leaves the previous Shapes list in place.
        /// </summary>
        private static void OnContainerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AdornerPlacementIcon adornerPlacementIcon && e.NewValue != null)
            {
                adornerPlacementIcon.UpdatePaths();
            }
        }

        /// <summary>
        /// The list order is background, ellipse, then bars. Each call creates new shape objects,
        /// so shapes from earlier lists are never reused.
        /// </summary>
        private void UpdatePaths()
        {
            var shapes = new System.Collections.Generic.List<System.Windows.Shapes.Shape>();
            shapes.Add(this.GetBackgroundPath());
            shapes.Add(this.GetObjectPath());
            shapes.AddRange(this.GetSecondaryPath());
            this.Shapes = shapes;
        }
    }
}
