/*
 * Design-time view models for the page object data panel, one per connection kind. Each pairs a
 * connection icon and name with the same status design model and a kind-specific data content: the
 * Excel tracker design model, an empty class or a static class. Both contents are created in the
 * constructor and exposed as getter-only properties.
 */
using Dratanor.Library.Meta;

namespace Dratanor.Oak.UI.Design
{
  internal sealed class PageObjectDataDVM
  {
    #region Constructors
    public PageObjectDataDVM()
    {
      StatusContent = new DataServiceTrackerStatusDVM();
      DataContent = new ExcelDataServiceTrackerDVM();
    }
    #endregion

    #region Properties
    public AbstractIcons ConnectionTypeIcon => AbstractIcons.Excel;
    public string ConnectionTypeName => "Excel";
    public ExcelDataServiceTrackerDVM DataContent { get; }
    public DataServiceTrackerStatusDVM StatusContent { get; }
    #endregion
  }

  internal sealed class PageObjectDataViewerDVM2
  {
    #region Constructors
    public PageObjectDataViewerDVM2()
    {
      StatusContent = new DataServiceTrackerStatusDVM();
      // Here the data content is the empty design class, paired with the unknown-document icon.
      DataContent = new EmptyDataServiceTrackerDVM();
    }
    #endregion

    #region Properties
    public AbstractIcons ConnectionTypeIcon => AbstractIcons.UnknownDocument;
    public string ConnectionTypeName => "PowerPoint";
    public EmptyDataServiceTrackerDVM DataContent { get; }
    public DataServiceTrackerStatusDVM StatusContent { get; }
    #endregion
  }

  internal sealed class PageObjectDataViewerDVM3
  {
    #region Constructors
    public PageObjectDataViewerDVM3()
    {
      StatusContent = new DataServiceTrackerStatusDVM();
      DataContent = new StaticDataServiceTrackerDVM();
    }
    #endregion

    #region Properties
    public AbstractIcons ConnectionTypeIcon => AbstractIcons.Table;
    public string ConnectionTypeName => "Static";
    public StaticDataServiceTrackerDVM DataContent { get; }
    public DataServiceTrackerStatusDVM StatusContent { get; }
    #endregion
  }
}
