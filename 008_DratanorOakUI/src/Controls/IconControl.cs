/*
 * Shows the icon chosen by Icon. A vector geometry from the geometry library is preferred and is
 * drawn in a Viewbox with Fill. If there is none, the icon falls back to an SVG file shown through
 * SvgViewbox, and otherwise there is no child. Both libraries are resolved in the constructor
 * through DependencyResolver, so they must be registered before any instance is created. Fill
 * changes repaint only the geometry Path, so SVG icons ignore Fill.
 */
using Dratanor.Oak.UI.Icons;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using AbstractIcons = Dratanor.Library.Meta.AbstractIcons;

namespace Dratanor.Oak.UI.Controls {
    public sealed class IconControl : Decorator {
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register(
            "Fill",
            typeof(Brush),
            typeof(IconControl),
            new PropertyMetadata(Brushes.Black, OnFillChanged));

        /// <summary>
        /// The default is None, and the callback runs only when the value changes. A control left
        /// at its default never builds a child.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
            "Icon",
            typeof(AbstractIcons),
            typeof(IconControl),
            new PropertyMetadata(AbstractIcons.None, OnIconChanged));

        private readonly IIconGeometryLibrary _iconLibrary;
        private readonly IIconLibrary _iconRenderer;

        public IconControl() {
            _iconRenderer = DependencyResolver.Resolve<IIconLibrary>();
            _iconLibrary = DependencyResolver.Resolve<IIconGeometryLibrary>();
        }

        public Brush Fill {
            get => (Brush) GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }

        public AbstractIcons Icon {
            get => (AbstractIcons) GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        private static void OnFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((IconControl) d).UpdateFill();
        }

        private static void OnIconChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((IconControl) d).UpdateControl();
        }

        /// <summary>
        /// The child is rebuilt on every Icon change. The Path has a fixed 24×24 size and is scaled
        /// by the Viewbox to the available space.
        /// </summary>
        private void UpdateControl() {
            if (_iconLibrary.TryGetGeometry(Icon, out var geometry)) {
                Child = new Viewbox {
                    Child = new Path {
                        Width = 24,
                        Height = 24,
                        Fill = Fill,
                        Data = geometry
                    }
                };
            } else if (_iconRenderer.GetSvgFilePath(Icon) is { } svgFilePath) {
                Child = new SharpVectors.Converters.SvgViewbox {
                    Source = new Uri(svgFilePath),
                    IsHitTestVisible = false
                };
            } else {
                Child = null;
            }
        }

        /// <summary>
        /// Does nothing for SVG or empty children, since only the geometry form has a Path to
        /// recolour.
        /// </summary>
        private void UpdateFill() {
            if (Child is Viewbox viewbox && viewbox.Child is Path path) {
                path.Fill = Fill;
            }
        }
    }
}
