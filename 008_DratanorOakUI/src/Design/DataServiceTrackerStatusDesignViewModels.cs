/*
 * Supplies fixed design-time data for the data service tracker status view, with one class per
 * state: up to date, fetching, new data available, missing data source and static connection. Each
 * class exposes the same property names with constant values, pairing a header, description and
 * state icon with an optional command's text and icon.
 */
using System.Windows.Input;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Design
{
  public sealed class DataServiceTrackerStatusDVM
  {
    #region Properties
    public AbstractIcons CommandIcon => AbstractIcons.Pencil;
    /// <summary>
    /// Command has only a getter and no initializer, so it stays null in every class here.
    /// </summary>
    public ICommand Command { get; }
    public string CommandText => "Check for updates";
    public string Description => "twenty minutes ago";
    public bool HasCommand => true;
    public string Header => "Updated";
    public AbstractIcons Icon => AbstractIcons.RefreshSolid;
    public DataViewState ViewState => DataViewState.UpToDate;
    #endregion
  }

  public sealed class DataServiceTrackerStatusDVM2
  {
    #region Properties
    public AbstractIcons CommandIcon => AbstractIcons.Close;
    public ICommand Command { get; }
    public string CommandText => "Cancel";
    public string Description => "Please wait...";
    public bool HasCommand => true;
    public string Header => "Fetching data";
    public AbstractIcons Icon => AbstractIcons.Pencil;
    public DataViewState ViewState => DataViewState.Fetching;
    #endregion
  }

  public sealed class DataServiceTrackerStatusDVM3
  {
    #region Properties
    public AbstractIcons CommandIcon => AbstractIcons.Pencil;
    public ICommand Command { get; }
    public string CommandText => "Update data";
    public string Description => "two minutes ago";
    public bool HasCommand => true;
    public string Header => "New data available";
    public AbstractIcons Icon => AbstractIcons.Warning;
    public DataViewState ViewState => DataViewState.NewDataAvailable;
    #endregion
  }

  public sealed class DataServiceTrackerStatusDVM4
  {
    #region Properties
    public AbstractIcons CommandIcon => AbstractIcons.ExcelSolid;
    public ICommand Command { get; }
    public string CommandText => "Resolve";
    public string Description => "must be resolved";
    public bool HasCommand => true;
    public string Header => "Missing data source";
    public AbstractIcons Icon => AbstractIcons.Error;
    public DataViewState ViewState => DataViewState.SourceNotFound;
    #endregion
  }

  public sealed class DataServiceTrackerStatusDVM5
  {
    #region Properties
    /// <summary>
    /// The static-connection case is the only one without a command: HasCommand is false, there is
    /// no command text and CommandIcon is Null.
    /// </summary>
    public AbstractIcons CommandIcon => AbstractIcons.Null;
    public ICommand Command { get; }
    public string CommandText => "";
    public string Description => "with no external connection";
    public bool HasCommand => false;
    public string Header => "Updated";
    public AbstractIcons Icon => AbstractIcons.RefreshSolid;
    public DataViewState ViewState => DataViewState.StaticConnection;
    #endregion
  }
}
