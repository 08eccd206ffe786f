/*
 * Sets the given editor data on a data service that supports editor data; services of any other
 * kind are returned unchanged rather than causing a failure.
 */
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.Processes.DataServiceProcesses;

public class SetDataEditorDataProcess : IProcess<IDataService, IDataService>
{
    public SetDataEditorDataProcess(IDataServiceEditorData editorData)
    {
        EditorData = editorData;
    }

    public IDataServiceEditorData EditorData { get; }

    public IDataService Resolve(IDataService input)
    {
        if (input is IDataServiceWithEditorData withEditorData)
        {
            return withEditorData.WithEditorData(EditorData);
        }

        return input;
    }
}
