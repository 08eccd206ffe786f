/*
 * Layers a diagonally striped, masked background behind a DataServiceStatusButton and sets the
 * stripe colour from the notification severity. Update sets the stripe colour, then passes the
 * same values to the inner button so that the background and the icon change together. A click
 * runs the button's command, which raises ButtonClicked with the container as sender. The public
 * colour fields are also read by the button's static constructor.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Dratanor.Events;
using Dratanor.Library.Commands;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.UI.Icons;

namespace Dratanor.Oak.UI.Controls
{
	/// <summary>A button representing the status of underlying data services, wrapped in a container with background graphics.</summary>
	public class DataServiceStatusButtonContainer : Grid
	{
		public static readonly Color s_errorColor = Color.FromArgb(255, 246, 57, 57);
		public static readonly Color s_remoteColor = Color.FromArgb(255, 83, 186, 208);
		public static readonly Color s_warningColor = Color.FromArgb(255, 255, 193, 7);
		/// <summary>
		/// Frozen in the static constructor and shared by every container.
		/// </summary>
		private static readonly LinearGradientBrush s_opacityBrush;
		private static readonly LinearGradientBrush s_stripedErrorBrush;
		private static readonly LinearGradientBrush s_stripedNeutralBrush;
		private static readonly LinearGradientBrush s_stripedRemoteBrush;
		private static readonly LinearGradientBrush s_stripedWarningBrush;

		private readonly DataServiceStatusButton _button;
		private readonly Border _stripedBackground;
		private EventSource<object, EventArgs> _buttonClicked;

		#region Constructors

		static DataServiceStatusButtonContainer()
		{
			s_opacityBrush = CreateOpacityBrush();
			// The neutral layer is white where the coloured layers are transparent, so stacking
			// them gives alternating colour and white stripes.
			s_stripedNeutralBrush = CreateStripedBrush(Colors.Transparent, Colors.White);
			s_stripedWarningBrush = CreateStripedBrush(s_warningColor, Colors.Transparent);
			s_stripedErrorBrush = CreateStripedBrush(s_errorColor, Colors.Transparent);
			s_stripedRemoteBrush = CreateStripedBrush(s_remoteColor, Colors.Transparent);
		}

		/// <summary>Initializes the data service status button.</summary>
		/// <param name="iconGeometryLibrary">The icon geometry library.</param>
		public DataServiceStatusButtonContainer(IIconGeometryLibrary iconGeometryLibrary)
		{
			Focusable = false;
			_button = new DataServiceStatusButton(iconGeometryLibrary) { VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Right, Focusable = false };
			// The automation id lets UI automation tools find the button.
			_button.SetValue(AutomationProperties.AutomationIdProperty, "DataServiceStatus");

			// The mask geometry's even-odd fill leaves a circular hole. Scaled to a 60 by 60
			// container, the hole is centred at (46,14) with radius 9, which is where the button's
			// 18-unit disc with its 5-unit margin lands (60-5-9=46, 5+9=14). Stripes are therefore
			// hidden behind the disc.
			Grid background = new Grid { OpacityMask = CreateOpacityMaskBrush() };
			// This is the only layer whose brush changes; it starts with warning stripes until
			// Update chooses another colour.
			_stripedBackground = new Border { OpacityMask = s_opacityBrush, Background = s_stripedWarningBrush, IsHitTestVisible = false };
			background.Children.Add(_stripedBackground);
			background.Children.Add(new Border { OpacityMask = s_opacityBrush, Background = s_stripedNeutralBrush, IsHitTestVisible = false });

			Children.Add(background);
			Children.Add(_button);

			// A click goes through the command and then OnButtonClicked, which raises
			// ButtonClicked.
			_button.Command = new RelayCommand(OnButtonClicked);
		}

		#endregion

		#region Properties

		/// <summary>The status button.</summary>
		public DataServiceStatusButton Button => _button;

		/// <summary>Occurs when the data status button is clicked.</summary>
		public IEvent<object, EventArgs> ButtonClicked => _buttonClicked.Get();

		#endregion

		#region Public Methods

		/// <summary>Updates the service status button.</summary>
		/// <param name="severity">The most severe message containied in the queue.</param>
		/// <param name="count">The amount of messages in the queue.</param>
		public void Update(NotificationSeverity severity, int count)
		{
			// Severities other than these three keep the current stripe colour.
			switch (severity)
			{
				case NotificationSeverity.Warning:
					_stripedBackground.Background = s_stripedWarningBrush;
					break;
				case NotificationSeverity.Error:
					_stripedBackground.Background = s_stripedErrorBrush;
					break;
				case NotificationSeverity.RemoteContent:
					_stripedBackground.Background = s_stripedRemoteBrush;
					break;
			}

			_button.Update(severity, count);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Along the diagonal from (0,2) to (2,0), the control's own box covers only offsets 0.25
		/// to 0.75. Everything below the top-left to bottom-right diagonal is fully transparent,
		/// and opacity then rises to about half at the top-right corner.
		/// </summary>
		private static LinearGradientBrush CreateOpacityBrush()
		{
			LinearGradientBrush brush = new LinearGradientBrush
			{
				StartPoint = new Point(0, 2),
				EndPoint = new Point(2, 0),
				GradientStops =
				{
					new GradientStop(Colors.Transparent, 0.5),
					new GradientStop(Colors.White, 1)
				}
			};

			brush.Freeze();

			return brush;
		}

		private static VisualBrush CreateOpacityMaskBrush()
		{
			Path path = new Path { Data = CreateOpacityMaskGeometry(), Fill = Brushes.Black };

			return new VisualBrush { Visual = path };
		}

		private static GeometryGroup CreateOpacityMaskGeometry()
		{
			GeometryGroup group = new GeometryGroup
			{
				Children =
				{
					new EllipseGeometry(new Point(46, 14), 9, 9),
					new RectangleGeometry(new Rect(0, 0, 60, 60))
				}
			};

			group.Freeze();

			return group;
		}

		/// <summary>
		/// Absolute mapping with Repeat tiles a 6 by 6 diagonal period, giving hard-edged bands
		/// about 4.24 units wide: half of 6√2.
		/// </summary>
		private static LinearGradientBrush CreateStripedBrush(Color primary, Color secondary)
		{
			LinearGradientBrush brush = new LinearGradientBrush
			{
				StartPoint = new Point(0, 0),
				EndPoint = new Point(6, 6),
				MappingMode = BrushMappingMode.Absolute,
				SpreadMethod = GradientSpreadMethod.Repeat,
				GradientStops =
				{
					new GradientStop(primary, 0.0),
					new GradientStop(primary, 0.5),
					new GradientStop(secondary, 0.5),
					new GradientStop(secondary, 1.0)
				}
			};

			brush.Freeze();

			return brush;
		}

		/// <summary>
		/// The container itself is passed as the event sender.
		/// </summary>
		private void OnButtonClicked()
		{
			_buttonClicked.Raise(this, EventArgs.Empty);
		}

		#endregion
	}
}
