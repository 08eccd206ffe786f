/*
 * A border that marks a selected region of the grid and takes no input. It shades its whole area
 * with translucent black, except the rectangle given by SelectionAnchorMask. It draws a thin
 * translucent outline with a white inner line, and switches to a 2-unit opaque outline while
 * IsPrimary is true.
 */
using System;
using Dratanor.Library.WPF;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace Dratanor.Oak.UI.Controls
{
	internal class DataGridRegionSelectionControl : Border
	{
		public static readonly DependencyProperty IsPrimaryProperty = DependencyProperty.Register("IsPrimary", typeof(bool), typeof(DataGridRegionSelectionControl), new FrameworkPropertyMetadata(false, OnIsPrimaryChanged));

		/// <summary>
		/// Area left unshaded, in this control's own coordinates. AffectsRender makes any change
		/// redraw the shade. The default is a zero-size rect at the origin, which excludes nothing,
		/// so the whole area is shaded.
		/// </summary>
		public static readonly DependencyProperty SelectionAnchorMaskProperty = DependencyProperty.Register("SelectionAnchorMask", typeof(Rect), typeof(DataGridRegionSelectionControl), new FrameworkPropertyMetadata(default(Rect), FrameworkPropertyMetadataOptions.AffectsRender));

		private static readonly Brush s_backgroundBrush;

		private static readonly Brush s_primaryBrush;

		private static readonly Thickness s_primaryBrushThickness;

		private static readonly Brush s_secondaryBrush;

		private static readonly Thickness s_secondaryBrushThickness;

		public bool IsPrimary
		{
			get { return (bool)GetValue(IsPrimaryProperty); }
			set { SetValue(IsPrimaryProperty, value); }
		}

		public Rect SelectionAnchorMask
		{
			get { return (Rect)GetValue(SelectionAnchorMaskProperty); }
			set { SetValue(SelectionAnchorMaskProperty, value); }
		}

		/// <summary>
		/// Turning off focus and hit testing means the overlay never takes keyboard focus or mouse
		/// input from the cells beneath it. The brushes are frozen once and shared by every
		/// instance.
		/// </summary>
		static DataGridRegionSelectionControl()
		{
			Type typeFromHandle = typeof(DataGridRegionSelectionControl);
			UIElement.FocusableProperty.OverrideMetadata(typeFromHandle, new FrameworkPropertyMetadata(false));
			UIElement.IsHitTestVisibleProperty.OverrideMetadata(typeFromHandle, new FrameworkPropertyMetadata(false));
			s_backgroundBrush = new SolidColorBrush(Color.FromArgb(45, 0, 0, 0));
			s_backgroundBrush.Freeze();
			s_primaryBrush = new SolidColorBrush(Color.FromArgb(255, 33, 115, 70));
			s_primaryBrush.Freeze();
			s_secondaryBrush = new SolidColorBrush(Color.FromArgb(60, 0, 0, 0));
			s_secondaryBrush.Freeze();
			s_primaryBrushThickness = new Thickness(2.0);
			s_secondaryBrushThickness = new Thickness(1.0);
		}

		public DataGridRegionSelectionControl()
		{
			HorizontalAlignment = HorizontalAlignment.Stretch;
			VerticalAlignment = VerticalAlignment.Stretch;
			BorderBrush = s_secondaryBrush;
			BorderThickness = s_secondaryBrushThickness;
			SnapsToDevicePixels = true;
			// Draws above siblings in the same panel that have a lower ZIndex.
			Panel.SetZIndex(this, 2);
			// Inner white line, one unit wide, drawn inside the outer border.
			Border border = new Border();
			border.HorizontalAlignment = HorizontalAlignment.Stretch;
			border.VerticalAlignment = VerticalAlignment.Stretch;
			border.BorderBrush = Brushes.White;
			border.BorderThickness = new Thickness(1.0);
			border.Margin = new Thickness(0.0);
			border.SnapsToDevicePixels = true;
			Child = border;
		}

		private static void OnIsPrimaryChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			((DataGridRegionSelectionControl)sender).OnIsPrimaryChanged((bool)e.NewValue);
		}

		/// <summary>
		/// Brush and thickness are swapped together so the outline always matches the IsPrimary
		/// state.
		/// </summary>
		private void OnIsPrimaryChanged(bool isPrimary)
		{
			if (isPrimary)
			{
				BorderBrush = s_primaryBrush;
				BorderThickness = s_primaryBrushThickness;
				return;
			}
			BorderBrush = s_secondaryBrush;
			BorderThickness = s_secondaryBrushThickness;
		}

		/// <summary>
		/// The shade is drawn through a clip equal to the full bounds minus SelectionAnchorMask.
		/// The clip is popped before base.OnRender, so the border is drawn unclipped on top of the
		/// shade.
		/// </summary>
		protected override void OnRender(DrawingContext dc)
		{
			Rect rectangle = new Rect(0.0, 0.0, ActualWidth, ActualHeight);
			Geometry geometry = new RectangleGeometry(rectangle);
			Geometry geometry2 = new RectangleGeometry(SelectionAnchorMask);
			CombinedGeometry clipGeometry = new CombinedGeometry(GeometryCombineMode.Exclude, geometry, geometry2);
			dc.PushClip(clipGeometry);
			dc.DrawRectangle(s_backgroundBrush, null, rectangle);
			dc.Pop();
			base.OnRender(dc);
		}
	}
}
