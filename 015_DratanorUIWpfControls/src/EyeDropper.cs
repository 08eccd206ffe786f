/*
 * Lets the user pick a colour from anywhere on screen. Pressing the left button focuses the panel
 * and captures the mouse; moves while captured update a preview swatch; releasing while captured
 * reads the pixel under the pointer and passes it to the owner's Select. Pixels are read through
 * the Win32 whole-screen device context with GetDC, GetPixel and ReleaseDC.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Dratanor.UI.WpfControls
{
   /// <summary>
   /// Takes a colour from the screen: press on the dropper, move anywhere and release; the colour
   /// of the screen pixel under the pointer is picked. Escape goes back to the colour groups.
   /// </summary>
   public sealed class EyeDropper : Border
   {
      private readonly ColorSelector _owner;
      private readonly Border _preview;

      internal EyeDropper(ColorSelector owner)
      {
         _owner = owner;
         _preview = new Border { Width = 32, Height = 32, Margin = new Thickness(2), BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) };
         Child = new StackPanel
         {
            Children =
            {
               new TextBlock { Text = "Press here, release over the color to pick", Margin = new Thickness(2) },
               _preview
            }
         };
         Background = Brushes.Transparent;
         // Focus is needed for OnKeyDown to receive Escape; the transparent background makes the
         // whole area hit-testable.
         Focusable = true;
      }

      protected override void OnKeyDown(KeyEventArgs e)
      {
         base.OnKeyDown(e);
         if (e.Key == Key.Escape)
         {
            // Releases a capture in progress, so later moves stop updating the preview.
            ReleaseMouseCapture();
            _owner.SetDefaultContent();
         }
      }

      protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
      {
         base.OnMouseLeftButtonDown(e);
         Focus();
         CaptureMouse();
      }

      protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
      {
         base.OnMouseLeftButtonUp(e);
         // A release without a press here first, or after Escape, has no capture and picks
         // nothing.
         if (IsMouseCaptured == false)
         {
            return;
         }

         ReleaseMouseCapture();
         _owner.Select(ColorUnderPointer(e));
      }

      protected override void OnMouseMove(MouseEventArgs e)
      {
         base.OnMouseMove(e);
         if (IsMouseCaptured)
         {
            _preview.Background = new SolidColorBrush(ColorUnderPointer(e));
         }
      }

      private Color ColorUnderPointer(MouseEventArgs e)
      {
         // While captured, moves and the release arrive even with the pointer outside the control.
         // PointToScreen turns the position into the screen coordinates that GetPixel takes for
         // the device context GetDC(IntPtr.Zero) returns.
         var point = PointToScreen(e.GetPosition(this));
         var screen = GetDC(IntPtr.Zero);
         try
         {
            // COLORREF is 0x00BBGGRR.
            var colorRef = GetPixel(screen, (int)point.X, (int)point.Y);
            // Example: 0x00336699 gives R 0x99, G 0x66, B 0x33.
            return Color.FromRgb((byte)(colorRef & 0xFF), (byte)((colorRef >> 8) & 0xFF), (byte)((colorRef >> 16) & 0xFF));
         }
         finally
         {
            ReleaseDC(IntPtr.Zero, screen);
         }
      }

      [DllImport("user32.dll")]
      private static extern IntPtr GetDC(IntPtr window);

      [DllImport("gdi32.dll")]
      private static extern uint GetPixel(IntPtr deviceContext, int x, int y);

      [DllImport("user32.dll")]
      private static extern int ReleaseDC(IntPtr window, IntPtr deviceContext);
   }
}
