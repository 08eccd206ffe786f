/*
 * Read-only request that names the data service key to replace and the key that should take its
 * place across the project.
 */
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SwapAllDataServicesCommand
    {
        public SwapAllDataServicesCommand(DataServiceKey oldService, DataServiceKey newService)
        {
            OldService = oldService;
            NewService = newService;
        }

        public DataServiceKey NewService { get; }
        public DataServiceKey OldService { get; }
    }
}
