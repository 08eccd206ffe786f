/*
 * A data service that carries editor data and can return a service with replaced editor data.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Data.DataServices;

public interface IDataServiceWithEditorData : IDataService, IDataEquatable<IDataService> {
  IDataServiceEditorData EditorData { get; }
  IDataService WithEditorData(IDataServiceEditorData editorData);
}
