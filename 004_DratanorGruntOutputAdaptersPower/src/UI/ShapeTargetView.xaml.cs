/*
 * Clickable target laid over a shape's bounds. The constructor copies the bounds and grows any
 * side under 6 to 6, keeping it centred on the shape. ClaimCommand runs the supplied action on the
 * shape and then tells the command host that the command has executed.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;
using Dratanor.Library.Commands;
using Dratanor.Oak.UI.Interfaces;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
	public partial class ShapeTargetView
	{
		/// <summary>
		/// Minimum width and height of the target, so very thin shapes stay clickable.
		/// </summary>
		private const int c_minSize = 6;

		private readonly Action<IPositionShape> _action;
		private readonly IDelegatedCommandHost _commandHandler;
		private readonly IPositionShape _shape;

		#region Public constructors

		public ShapeTargetView(IPositionShape shape, IDelegatedCommandHost commandHandler, Action<IPositionShape> action)
		{
			InitializeComponent();

			_shape = shape ?? throw new ArgumentNullException(nameof(shape));
			_commandHandler = commandHandler ?? throw new ArgumentNullException(nameof(commandHandler));
			_action = action ?? throw new ArgumentNullException(nameof(action));

			Width = shape.Width;
			Height = shape.Height;

			// The extra space is split evenly on both sides. For example, height 2 at top 50
			// becomes height 6 at top 48.
			if (Height < c_minSize)
			{
				Top = shape.Top - ((c_minSize - Height) / 2);
				Height = c_minSize;
			}
			else
			{
				Top = shape.Top;
			}

			if (Width < c_minSize)
			{
				Left = shape.Left - ((c_minSize - Width) / 2);
				Width = c_minSize;
			}
			else
			{
				Left = shape.Left;
			}

			IsSelected = shape.IsSelected;
		}

		#endregion


		#region Public properties

		/// <summary>
		/// Each read returns a new RelayCommand over ApplyTransformation.
		/// </summary>
		public ICommand ClaimCommand => new RelayCommand(ApplyTransformation);

		public bool IsSelected { get; }

		public double Left { get; }

		public double Top { get; }

		#endregion


		#region Private methods

		private void ApplyTransformation()
		{
			_action(_shape);

			_commandHandler.OnDelegatedCommandExecuted();
		}

		#endregion
	}
}
