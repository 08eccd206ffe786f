/*
 * Scales its child by the display's DPI factors through one shared ScaleTransform, set when the
 * control loads and reset whenever the DPI changes later.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dratanor.UI.WpfControls.Controls
{
    public class DpiScalePanel : Decorator
    {
        private readonly ScaleTransform _scaleTransform;

        public DpiScalePanel()
        {
            _scaleTransform = new ScaleTransform(1, 1);
            // As a layout transform, the scale also changes the space layout reserves, e.g. at 144
            // DPI a 100-pixel child takes 150.
            LayoutTransform = _scaleTransform;
            Loaded += DpiScalePanelOnLoaded;
        }

        private void DpiScalePanelOnLoaded(object sender, RoutedEventArgs e)
        {
            var dpiScale = VisualTreeHelper.GetDpi(this);
            _scaleTransform.ScaleX = dpiScale.DpiScaleX;
            _scaleTransform.ScaleY = dpiScale.DpiScaleY;
        }

        protected override void OnDpiChanged(DpiScale oldDpi, DpiScale newDpi)
        {
            base.OnDpiChanged(oldDpi, newDpi);
            _scaleTransform.ScaleX = newDpi.DpiScaleX;
            _scaleTransform.ScaleY = newDpi.DpiScaleY;
        }
    }
}
