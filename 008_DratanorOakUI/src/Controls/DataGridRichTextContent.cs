/*
 * A text cell content type for the grid. It shows values with a TextContentDisplay and edits them
 * with a TextContentEditor; each element's Value property is bound through ApplyBinding. The
 * default styles scale both elements by 1.333 on each axis. They are built once, sealed, and
 * installed as metadata defaults in the static constructor. The display style also shows a corner
 * marker while CellType is Edited. Typing any non-escape character starts an edit, and
 * PrepareCellForEdit then places the caret according to what started it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.UI.Controls.DataGridEditor;
namespace Dratanor.Oak.UI.Controls
{
	internal sealed class DataGridRichTextContent : DataGridContent
	{
		private static Style s_defaultEditingElementStyle;

		private static Style s_defaultElementStyle;

		/// <summary>
		/// Built lazily on first access and then cached. Sealing makes the shared style immutable.
		/// </summary>
		public static Style DefaultEditingElementStyle
		{
			get
			{
				if (s_defaultEditingElementStyle == null)
				{
					Style style = new Style(typeof(TextContentEditor));
					style.Setters.Add(new Setter(FrameworkElement.LayoutTransformProperty, new ScaleTransform(1.333, 1.333)));
					style.Seal();
					s_defaultEditingElementStyle = style;
				}
				return s_defaultEditingElementStyle;
			}
		}

		public static Style DefaultElementStyle
		{
			get
			{
				if (s_defaultElementStyle == null)
				{
					SolidColorBrush solidColorBrush = new SolidColorBrush(Color.FromArgb(255, 246, 153, 63));
					solidColorBrush.Freeze();
					Style style = new Style(typeof(TextContentDisplay));
					style.Setters.Add(new Setter(FrameworkElement.LayoutTransformProperty, new ScaleTransform(1.333, 1.333)));
					// Binds to CellType on the element's data context. Only
					// DataGridCellType.Edited sets the corner marker; other values leave it unset.
					DataTrigger dataTrigger = new DataTrigger();
					dataTrigger.Binding = new Binding("CellType");
					dataTrigger.Value = DataGridCellType.Edited;
					dataTrigger.Setters.Add(new Setter(TextContentDisplay.CornerMarkerProperty, solidColorBrush));
					style.Triggers.Add(dataTrigger);
					style.Seal();
					s_defaultElementStyle = style;
				}
				return s_defaultElementStyle;
			}
		}

		static DataGridRichTextContent()
		{
			// Overriding metadata makes these styles the defaults for this type only. Other
			// DataGridContent types keep their own defaults.
			DataGridContent.ElementStyleProperty.OverrideMetadata(typeof(DataGridRichTextContent), new FrameworkPropertyMetadata(DefaultElementStyle));
			DataGridContent.EditingElementStyleProperty.OverrideMetadata(typeof(DataGridRichTextContent), new FrameworkPropertyMetadata(DefaultEditingElementStyle));
		}

		public DataGridRichTextContent()
		{
		}

		/// <summary>
		/// A single backspace character becomes empty text. An edit begun by backspace therefore
		/// starts blank instead of holding that character.
		/// </summary>
		private string ConvertTextForEdit(string s)
		{
			if (s == "\b")
			{
				s = string.Empty;
			}
			return s;
		}

		/// <summary>
		/// Always returns true, so a mouse-started edit in PrepareCellForEdit never reaches the
		/// select-all branch.
		/// </summary>
		private static bool PlaceCaretOnTextBox(TextContentEditor textBox, Point position)
		{
			textBox.PlaceCaretOnPosition(position);
			return true;
		}

		private void SyncProperties(FrameworkElement e)
		{
		}

		public override FrameworkElement GenerateEditingElement(DataGridCell cell, IDataGridDataSource dataSource)
		{
			TextContentEditor textContentEditor = new TextContentEditor();
			SyncProperties(textContentEditor);
			textContentEditor.HotkeyListener = base.Owner.HotkeyListener;
			textContentEditor.AcceptsReturn = AcceptsReturnBehaviour.LineBreakOnShiftOrAltEnter;
			ApplyStyle(true, false, textContentEditor);
			ApplyBinding(textContentEditor, TextContentEditor.ValueProperty);
			return textContentEditor;
		}

		public override FrameworkElement GenerateElement(DataGridCell cell, IDataGridDataSource dataSource)
		{
			TextContentDisplay textContentDisplay = new TextContentDisplay();
			SyncProperties(textContentDisplay);
			ApplyStyle(false, false, textContentDisplay);
			ApplyBinding(textContentDisplay, TextContentDisplay.ValueProperty);
			return textContentDisplay;
		}

		public override void OnCellInput(InputEventArgs e)
		{
			if (DataGridHelper.HasNonEscapeCharacters(e as TextCompositionEventArgs))
			{
				BeginEdit(e, true);
			}
		}

		/// <summary>
		/// Handles three cases. Typed text replaces the value and puts the caret at its end. A
		/// mouse button event places the caret at the pointer. Any other start selects all text.
		/// Elements that are not a TextContentEditor are left alone, and focus is set before the
		/// caret is changed.
		/// </summary>
		public override void PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
		{
			TextContentEditor textContentEditor = editingElement as TextContentEditor;
			if (textContentEditor != null)
			{
				textContentEditor.Focus();
				TextCompositionEventArgs textCompositionEventArgs;
				if ((textCompositionEventArgs = (editingEventArgs as TextCompositionEventArgs)) != null)
				{
					string s = ConvertTextForEdit(textCompositionEventArgs.Text);
					textContentEditor.Value = Text.FromString(s);
					textContentEditor.SetCaretState(TextCaretState.AtEnd);
					return;
				}
				if (!(editingEventArgs is MouseButtonEventArgs) || !PlaceCaretOnTextBox(textContentEditor, Mouse.GetPosition(textContentEditor)))
				{
					textContentEditor.SetCaretState(TextCaretState.SelectAll);
				}
			}
		}
	}
}
