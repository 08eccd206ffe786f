/*
 * Draws a compact status icon button: a translucent disc with a severity icon scaled inside it,
 * plus a small badge showing a message count. Brushes, geometries and the button template are
 * built once in the static constructor, frozen, and shared by every instance. The instance
 * constructor builds the visual tree and keeps references to the parts that change. Update then
 * swaps icon geometry, fill colours, canvas margin and badge text and visibility in place. Mouse
 * enter and leave only change the disc's fill. The background colours come from
 * DataServiceStatusButtonContainer's public colour fields, so that type's static colours must be
 * initialised before this type's brushes are built.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.UI.Icons;

namespace Dratanor.Oak.UI.Controls
{
	/// <summary>A button representing the status of underlying data services.</summary>
	public class DataServiceStatusButton : Button
	{
		#region Fields

		/// <summary>
		/// One template style is shared by all instances; it replaces the standard button chrome
		/// with a bare border around the content.
		/// </summary>
		private static readonly Style s_buttonStyle;
		/// <summary>
		/// Both disc fills are white with partial alpha: 102/255 gives about 40% opacity normally
		/// and 153/255 gives 60% while the mouse is over the button.
		/// </summary>
		private static readonly SolidColorBrush s_ellipseDefaultBrush;
		private static readonly SolidColorBrush s_ellipseMouseOverBrush;
		private static readonly LinearGradientBrush s_errorBrush;
		private static readonly Geometry s_iconErrorGeometryBack;
		private static readonly Geometry s_iconErrorGeometryFront;
		private static readonly Geometry s_iconExclamationGeometryBack;
		private static readonly Geometry s_iconExclamationGeometryFront;
		private static readonly SolidColorBrush s_iconFrontBrush;
		private static readonly Geometry s_iconRemoteGeometryBack;
		private static readonly Geometry s_iconRemoteGeometryFront;
		private static readonly SolidColorBrush s_newDataAvailableBrush;
		private static readonly LinearGradientBrush s_remoteBrush;
		private static readonly LinearGradientBrush s_warningBrush;

		private readonly Canvas _buttonCanvas;
		private readonly Border _counterBorder;
		private readonly TextBlock _counterTextBlock;
		private readonly Ellipse _ellipse;
		private readonly Path _iconPathBack;
		private readonly Path _iconPathFront;
		private readonly Geometry _newDataAvailableGeometry;

		#endregion

		#region Constructors

		/// <summary>
		/// Each brush and geometry is frozen once built, which makes it read-only and lets every
		/// instance share it across threads without copying.
		/// </summary>
		static DataServiceStatusButton()
		{
			s_buttonStyle = CreateStyle();

			s_iconFrontBrush = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
			s_iconFrontBrush.Freeze();

			s_iconErrorGeometryBack = Geometry.Parse("M12,2A10,10 0 0,0 2,12A10,10 0 0,0 12,22A10,10 0 0,0 22,12A10,10 0 0,0 12,2Z");
			s_iconErrorGeometryFront = Geometry.Parse("M13 13H11V8H13V13ZM13 17H11V15H13V17Z");
			s_iconErrorGeometryBack.Freeze();
			s_iconErrorGeometryFront.Freeze();

			s_iconExclamationGeometryBack = Geometry.Parse("M1 21H23L12 2L1 21Z");
			s_iconExclamationGeometryFront = Geometry.Parse("M13 14H11V9H13M13 18H11V16H13Z");
			s_iconExclamationGeometryBack.Freeze();
			s_iconExclamationGeometryFront.Freeze();

			s_iconRemoteGeometryBack = Geometry.Parse("M19.35,10.03C18.67,6.59 15.64,4 12,4C9.11,4 6.6,5.64 5.35,8.03C2.34,8.36 0,10.9 0,14A6,6 0 0,0 6,20H19A5,5 0 0,0 24,15C24,12.36 21.95,10.22 19.35,10.03Z");
			s_iconRemoteGeometryFront = Geometry.Parse("M17,13L12,18L7,13H10V9H14V13Z");
			s_iconRemoteGeometryBack.Freeze();
			s_iconRemoteGeometryFront.Freeze();

			s_ellipseDefaultBrush = new SolidColorBrush(Color.FromArgb(102, 255, 255, 255));
			s_ellipseDefaultBrush.Freeze();

			s_ellipseMouseOverBrush = new SolidColorBrush(Color.FromArgb(153, 255, 255, 255));
			s_ellipseMouseOverBrush.Freeze();

			s_newDataAvailableBrush = new SolidColorBrush(Color.FromRgb(255, 193, 7));
			s_newDataAvailableBrush.Freeze();

			// Both colour arguments are the same, so each of these brushes paints a single flat
			// colour.
			s_warningBrush = CreateBackgroundBrush(DataServiceStatusButtonContainer.s_warningColor, DataServiceStatusButtonContainer.s_warningColor);
			s_errorBrush = CreateBackgroundBrush(DataServiceStatusButtonContainer.s_errorColor, DataServiceStatusButtonContainer.s_errorColor);
			s_remoteBrush = CreateBackgroundBrush(DataServiceStatusButtonContainer.s_remoteColor, DataServiceStatusButtonContainer.s_remoteColor);
		}

		/// <summary>Initializes the data service status button.</summary>
		/// <param name="geometryLibrary">The icon geometry library.</param>
		public DataServiceStatusButton(IIconGeometryLibrary geometryLibrary)
		{
			Cursor = Cursors.Hand;
			Background = Brushes.Transparent;
			BorderThickness = new Thickness(0);
			Padding = new Thickness(0);
			FocusVisualStyle = null;
			// With the default style overridden and the custom template applied, hover feedback
			// comes only from the disc fill changes in OnMouseEnter and OnMouseLeave.
			OverridesDefaultStyle = true;
			Style = s_buttonStyle;

			_newDataAvailableGeometry = geometryLibrary.GetGeometry(AbstractIcons.Sync);

			Grid buttonContent = new Grid { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Right };

			// The 18 by 18 disc area, less the viewbox's 2-unit margin on each side, leaves 14 by
			// 14, so the 24 by 24 icon canvas is drawn at 14/24 of its size.
			Grid backgroundGrid = new Grid { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(5), Height = 18, Width = 18 };
			_ellipse = new Ellipse { Fill = s_ellipseDefaultBrush };
			backgroundGrid.Children.Add(_ellipse);

			// This pairing of exclamation geometry and warning fill shows only until the first
			// Update, because no Update case sets the exclamation geometry.
			_iconPathBack = new Path { Fill = s_warningBrush, Data = s_iconExclamationGeometryBack };
			_iconPathFront = new Path { Fill = s_iconFrontBrush, Data = s_iconExclamationGeometryFront };

			// The negative top margin and matching bottom margin shift the icon up one canvas unit
			// without changing its size, as the remote-content case does.
			_buttonCanvas = new Canvas
			{
				Width = 24, Height = 24,
				Margin = new Thickness(0, -1, 0, 1),
				Children = { _iconPathBack, _iconPathFront }
			};

			backgroundGrid.Children.Add(new Viewbox { Child = _buttonCanvas, Margin = new Thickness(2) });

			_counterTextBlock = new TextBlock
			{
				FontSize = 7,
				Foreground = s_warningBrush,
				Margin = new Thickness(2, 0, 2, 0),
				VerticalAlignment = VerticalAlignment.Center,
				TextAlignment = TextAlignment.Center
			};

			// The badge sits in the top-right corner over the disc, and MinWidth 10 keeps a single
			// digit from producing a badge narrower than its 5-unit corner radius allows.
			_counterBorder = new Border
			{
				Background = Brushes.White,
				Child = _counterTextBlock,
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Right,
				Margin = new Thickness(0, 5, 4, 0),
				CornerRadius = new CornerRadius(5),
				BorderBrush = s_warningBrush,
				BorderThickness = new Thickness(0.5),
				MinWidth = 10
			};

			buttonContent.Children.Add(backgroundGrid);
			buttonContent.Children.Add(_counterBorder);

			Content = buttonContent;
		}

		#endregion

		#region Public Methods

		/// <summary>Updates the service status button.</summary>
		/// <param name="severity">The most severe message containied in the queue.</param>
		/// <param name="count">The amount of messages in the queue.</param>
		public void Update(NotificationSeverity severity, int count)
		{
			// The counter border is shown only while there are messages to count.
			_counterTextBlock.Text = count.ToString();
			_counterBorder.Visibility = count > 0 ? Visibility.Visible : Visibility.Collapsed;

			// Severities other than these three leave the icon and colours as they were, while the
			// count text and badge visibility still update.
			switch (severity)
			{
				case NotificationSeverity.Error:
					// Error and warning reset the one-unit upward shift that the remote icon uses.
					_buttonCanvas.Margin = new Thickness(0, 0, 0, 0);
					_iconPathBack.Data = s_iconErrorGeometryBack;
					_iconPathBack.Fill = s_errorBrush;
					_iconPathFront.Data = s_iconErrorGeometryFront;
					_counterTextBlock.Foreground = s_errorBrush;
					break;
				case NotificationSeverity.Warning:
					_buttonCanvas.Margin = new Thickness(0, 0, 0, 0);
					// For a warning, the back path shows the sync geometry from the icon library
					// and the front path is emptied, so only one shape is drawn.
					_iconPathBack.Data = _newDataAvailableGeometry;
					_iconPathBack.Fill = s_warningBrush;
					_iconPathFront.Data = Geometry.Empty;	// Transparent
					_counterTextBlock.Foreground = s_warningBrush;
					break;
				case NotificationSeverity.RemoteContent:
					_buttonCanvas.Margin = new Thickness(0, -1, 0, 1);
					_iconPathBack.Data = s_iconRemoteGeometryBack;
					_iconPathBack.Fill = s_remoteBrush;
					_iconPathFront.Data = s_iconRemoteGeometryFront;
					_counterTextBlock.Foreground = s_remoteBrush;
					break;
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// The base handler runs first so that normal mouse-enter processing still happens before
		/// the disc is brightened.
		/// </summary>
		protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
		{
			base.OnMouseEnter(e);
			_ellipse.Fill = s_ellipseMouseOverBrush;
		}

		protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
		{
			base.OnMouseLeave(e);
			_ellipse.Fill = s_ellipseDefaultBrush;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Both gradient stops sit at offset 0.5 on a horizontal axis, so the left half is painted
		/// in primaryColor and the right half in secondaryColor with a hard edge and no blend.
		/// </summary>
		private static LinearGradientBrush CreateBackgroundBrush(Color primaryColor, Color secondaryColor)
		{
			LinearGradientBrush brush = new LinearGradientBrush
			{
				StartPoint = new Point(0, 0.5),
				EndPoint = new Point(1, 0.5),
				GradientStops =
				{
					new GradientStop(primaryColor, 0.5),
					new GradientStop(secondaryColor, 0.5)
				}
			};

			brush.Freeze();

			return brush;
		}

		private static Style CreateStyle()
		{
			// On hover, this trigger sets Background to transparent rather than to a highlight
			// colour.
			System.Windows.Trigger mouseOverTrigger = new Trigger { Property = UIElement.IsMouseOverProperty, Value = true };
			mouseOverTrigger.Setters.Add(new Setter(BackgroundProperty, Brushes.Transparent));

			// The content presenter is centred inside a plain border, which is the whole template.
			FrameworkElementFactory contentPresenter = new FrameworkElementFactory(typeof(ContentPresenter));
			contentPresenter.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
			contentPresenter.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);

			FrameworkElementFactory border = new FrameworkElementFactory(typeof(Border));
			border.AppendChild(contentPresenter);

			ControlTemplate template = new ControlTemplate(typeof(Button)) { VisualTree = border };
			template.Triggers.Add(mouseOverTrigger);

			Setter templateSetter = new Setter(TemplateProperty, template);

			return new Style { Setters = { templateSetter } };
		}

		#endregion
	}
}
