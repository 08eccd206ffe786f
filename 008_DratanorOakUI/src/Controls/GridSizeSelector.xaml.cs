/*
 * Presents a grid of Rows × Columns clickable cells (10 × 10 by default) for picking a size,
 * highlighting the top-left rectangle that ends at the hovered cell. Changing Rows, Columns,
 * SelectedColumns or SelectedRows rebuilds the whole Cells collection through CreateCells, which
 * sets each cell's brushes from the current selection. Hovering a cell sets the selection to its
 * 1-based position. Clicking a cell passes a Size to OnSelectCommand. Leaving the control resets
 * the selection to -1, so nothing is highlighted and HasSelection turns false.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Dratanor.Library.Commands;

namespace Dratanor.Oak.UI.Controls
{
  public partial class GridSizeSelector : UserControl
  {
    /// <summary>
    /// Zero-based position of one cell and whether it lies inside the selection; it is stored both
    /// as the outer border's Tag and as the button's command parameter.
    /// </summary>
    public struct GridSizeSelectorCell
    {
      public GridSizeSelectorCell( int column, int row, bool isSelected )
      {
        Column = column;
        Row = row;
        IsSelected = isSelected;
      }

      public int Column { get; }

      public bool IsSelected { get; }

      public int Row { get; }
    }

    public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register( "Columns", typeof( int ), typeof( GridSizeSelector ), new PropertyMetadata( 10, OnColumnsChanged ) );

    public static readonly DependencyProperty HasSelectionProperty = DependencyProperty.Register( "HasSelection", typeof( bool ), typeof( GridSizeSelector ), new PropertyMetadata( false ) );

    /// <summary>
    /// Receives a System.Windows.Size whose Width is the column count and Height the row count.
    /// </summary>
    public static readonly DependencyProperty OnSelectCommandProperty = DependencyProperty.Register( "OnSelectCommand", typeof( ICommand ), typeof( GridSizeSelector ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty RowsProperty = DependencyProperty.Register( "Rows", typeof( int ), typeof( GridSizeSelector ), new PropertyMetadata( 10, OnRowsChanged ) );

    /// <summary>
    /// Frozen in the static constructor, so one immutable instance of each is shared by every cell
    /// of every selector.
    /// </summary>
    private static SolidColorBrush s_defaultBrush;
    private static SolidColorBrush s_selectedBackgroundBrush;
    private static SolidColorBrush s_selectedBrush;

    /// <summary>
    /// Counts of selected columns and rows, 1-based; zero or a negative value means nothing is
    /// selected.
    /// </summary>
    public static readonly DependencyProperty SelectedColumnsProperty = DependencyProperty.Register( "SelectedColumns", typeof( int ), typeof( GridSizeSelector ), new PropertyMetadata( 0, OnSelectedCellsChanged ) );

    public static readonly DependencyProperty SelectedRowsProperty = DependencyProperty.Register( "SelectedRows", typeof( int ), typeof( GridSizeSelector ), new PropertyMetadata( 0, OnSelectedCellsChanged ) );

    static GridSizeSelector()
    {
      s_selectedBackgroundBrush = new SolidColorBrush( Color.FromRgb( 0xFE, 0xEB, 0xC8 ) );
      s_selectedBackgroundBrush.Freeze();

      s_selectedBrush = new SolidColorBrush( Color.FromRgb( 0xED, 0x89, 0x36 ) );
      s_selectedBrush.Freeze();

      s_defaultBrush = new SolidColorBrush( Color.FromRgb( 0xA0, 0xAE, 0xC0 ) );
      s_defaultBrush.Freeze();
    }

    public GridSizeSelector()
    {
      InitializeComponent();

      // Cells must exist before CreateCells runs, and default metadata values raise no change
      // callback, so the initial grid is built here explicitly.
      Cells = new ObservableCollection<Button>();
      CreateCells();
    }

    public ObservableCollection<Button> Cells { get; }

    public int Columns
    {
      get => (int)GetValue( ColumnsProperty );
      set => SetValue( ColumnsProperty, value );
    }

    public bool HasSelection
    {
      get => (bool)GetValue( HasSelectionProperty );
      set => SetValue( HasSelectionProperty, value );
    }

    public ICommand MouseEnterCommand { get; }

    public ICommand OnSelectCommand
    {
      get => (ICommand)GetValue( OnSelectCommandProperty );
      set => SetValue( OnSelectCommandProperty, value );
    }

    public int Rows
    {
      get => (int)GetValue( RowsProperty );
      set => SetValue( RowsProperty, value );
    }

    public int SelectedColumns
    {
      get => (int)GetValue( SelectedColumnsProperty );
      set => SetValue( SelectedColumnsProperty, value );
    }

    public int SelectedRows
    {
      get => (int)GetValue( SelectedRowsProperty );
      set => SetValue( SelectedRowsProperty, value );
    }

    /// <summary>
    /// Hovering the cell at column 2, row 0 sets SelectedColumns to 3 and SelectedRows to 1,
    /// highlighting a 3 × 1 block; each assignment rebuilds the cells, replacing the border that
    /// raised this event.
    /// </summary>
    private void Border_MouseEnter( object sender, MouseEventArgs e )
    {
      Border border = sender as Border;
      if ( border is not null )
      {
        if ( border.Tag is GridSizeSelectorCell cell )
        {
          SelectedColumns = cell.Column + 1;
          SelectedRows = cell.Row + 1;
        }
      }
    }

    /// <summary>
    /// Wraps a 16 × 16 box in a padded outer border inside a flat button, colouring the box by the
    /// cell's selection state.
    /// </summary>
    private Button CreateBorder( GridSizeSelectorCell cell )
    {
      SolidColorBrush border = s_defaultBrush;
      SolidColorBrush background = Brushes.Transparent;
      if ( cell.IsSelected )
      {
        border = s_selectedBrush;
        background = s_selectedBackgroundBrush;
      }

      Border cellBorder = new Border();
      cellBorder.Padding = new Thickness( 1 );
      // A Transparent rather than null background makes the padding hit-testable, so MouseEnter
      // also fires in the gap around the box.
      cellBorder.Background = Brushes.Transparent;
      cellBorder.Tag = cell;

      Border cellBorder2 = new Border();
      cellBorder2.Width = 16;
      cellBorder2.Height = 16;
      cellBorder2.Background = background;
      cellBorder2.BorderThickness = new Thickness( 1 );
      cellBorder2.BorderBrush = border;

      cellBorder.Child = cellBorder2;
      // Row 0 shows column numbers and column 0 shows row numbers; the corner cell takes the first
      // branch and shows "1", which serves for both.
      if ( cell.Row == 0 )
      {
        cellBorder2.Child = new TextBlock
        {
          Text = ( cell.Column + 1 ).ToString(),
          Foreground = border,
          HorizontalAlignment = HorizontalAlignment.Center,
          VerticalAlignment = VerticalAlignment.Center,
          FontSize = 8
        };
      }
      else if ( cell.Column == 0 )
      {
        cellBorder2.Child = new TextBlock
        {
          Text = ( cell.Row + 1 ).ToString(),
          Foreground = border,
          HorizontalAlignment = HorizontalAlignment.Center,
          VerticalAlignment = VerticalAlignment.Center,
          FontSize = 8
        };
      }

      cellBorder.MouseEnter += Border_MouseEnter;

      Button button = new Button();
      button.Background = Brushes.Transparent;
      button.BorderThickness = new Thickness( 0 );
      button.Padding = new Thickness( 0 );
      button.Margin = new Thickness( 0 );
      button.Content = cellBorder;
      // Each button gets its own command bound to its cell, so a click reports that cell's
      // position.
      button.Command = new RelayCommand<GridSizeSelectorCell>( OnCellClicked );
      button.CommandParameter = cell;
      // The id uses zero-based indices, e.g. third column, first row gives
      // "CreateEmptyTableButton2x0".
      button.SetValue( AutomationProperties.AutomationIdProperty, string.Format( "CreateEmptyTableButton{0}x{1}", cell.Column, cell.Row ) );

      return button;
    }

    /// <summary>
    /// Cells are added row by row, so a cell's index is row × Columns + column; zero or negative
    /// Rows or Columns yields an empty collection.
    /// </summary>
    private void CreateCells()
    {
      Cells.Clear();
      for ( int i = 0; i < Rows; i++ )
      {
        for ( int j = 0; j < Columns; j++ )
        {
          // With SelectedColumns 3 and SelectedRows 2, the six cells with j < 3 and i < 2 are
          // highlighted.
          bool isSelected = j < SelectedColumns && i < SelectedRows;
          GridSizeSelectorCell cell = new GridSizeSelectorCell( j, i, isSelected );
          Cells.Add( CreateBorder( cell ) );
        }
      }
      HasSelection = SelectedColumns > 0 && SelectedRows > 0;
    }

    private void OnCellClicked( GridSizeSelectorCell cell )
    {
      // Cell (column 4, row 1) yields Size(5, 2); nothing happens when no command is bound.
      OnSelectCommand?.Execute( new Size( cell.Column + 1, cell.Row + 1 ) );
    }

    private static void OnColumnsChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      GridSizeSelector sizeSelector = d as GridSizeSelector;
      if ( sizeSelector is not null )
      {
        sizeSelector.CreateCells();
      }
    }

    private static void OnRowsChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      GridSizeSelector sizeSelector = d as GridSizeSelector;
      if ( sizeSelector is not null )
      {
        sizeSelector.CreateCells();
      }
    }

    /// <summary>
    /// Shared by both selection properties, so setting both in turn rebuilds the grid twice.
    /// </summary>
    private static void OnSelectedCellsChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      GridSizeSelector sizeSelector = d as GridSizeSelector;
      if ( sizeSelector is not null )
      {
        sizeSelector.CreateCells();
      }
    }

    protected override void OnMouseLeave( MouseEventArgs e )
    {
      // -1 rather than 0 keeps every cell unselected.
      SelectedColumns = -1;
      SelectedRows = -1;
      // When both values were already -1, no change callback fires, so this explicit rebuild still
      // refreshes the grid.
      CreateCells();
    }
  }
}
