using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
/// Process för att ändra dataservice i ett projekt.
/// </summary>
public sealed class ChangeDataServiceProcess : IProcess<Project, Project>
{
    /// <summary>
    /// Untyped: every data service is visited, and a matching key alone decides whether it changes.
    /// </summary>
    private readonly DataServiceKey _dataServiceKey;
    private readonly IProcess<IDataService, IDataService> _process;
    
    /// <summary>
    /// Skapar en ny instans av ChangeDataServiceProcess med angiven nyckel och process.
    /// </summary>
    /// <param name="dataServiceKey">Nyckeln för dataservicen som ska ändras.</param>
    /// <param name="process">Processen för att ändra dataservicen.</param>
    public ChangeDataServiceProcess(DataServiceKey dataServiceKey, IProcess<IDataService, IDataService> process)
    {
        _dataServiceKey = dataServiceKey;
        _process = process;
    }
    
    /// <summary>
    /// Bearbetar projektet genom att ändra dataservicen med den angivna nyckeln.
    /// </summary>
    /// <param name="input">Projektet som ska bearbetas.</param>
    /// <returns>Det uppdaterade projektet med ändrad dataservice.</returns>
    public Project Resolve(Project input) =>
        input.VisitDataService(x => x.Key == _dataServiceKey ? _process.Resolve(x) : x);
}

/// <summary>
/// Process för att ändra dataservice med en specifik typ i ett projekt.
/// </summary>
/// <typeparam name="T">Typen av dataservice (måste implementera IDataService).</typeparam>
public sealed class ChangeDataServiceProcess<T> : IProcess<Project, Project>
    where T : IDataService
{
    /// <summary>
    /// Typed: services that are not T are skipped even when their key matches.
    /// </summary>
    private readonly DataServiceKey _dataServiceKey;
    private readonly IProcess<T, T> _process;
    
    /// <summary>
    /// Skapar en ny instans av ChangeDataServiceProcess med angiven nyckel och process.
    /// </summary>
    /// <param name="dataServiceKey">Nyckeln för dataservicen som ska ändras.</param>
    /// <param name="process">Processen för att ändra dataservicen.</param>
    public ChangeDataServiceProcess(DataServiceKey dataServiceKey, IProcess<T, T> process)
    {
        _dataServiceKey = dataServiceKey;
        _process = process;
    }
    
    /// <summary>
    /// Bearbetar projektet genom att ändra dataservicen med den angivna nyckeln och typen.
    /// </summary>
    /// <param name="input">Projektet som ska bearbetas.</param>
    /// <returns>Det uppdaterade projektet med ändrad dataservice.</returns>
    public Project Resolve(Project input) =>
        input.VisitDataService<T>(x => x.Key == _dataServiceKey ? _process.Resolve(x) : x);
}
