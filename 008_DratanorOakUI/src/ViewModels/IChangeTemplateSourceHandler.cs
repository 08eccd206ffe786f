/*
 * Handles adding, removing and updating template source crates; only adding is asynchronous and
 * returns a Task.
 */
using Dratanor.Oak.Core.Templates;
using System.Threading.Tasks;

namespace Dratanor.Oak.UI.ViewModels
{
    public interface IChangeTemplateSourceHandler
    {
        Task AddSource(ITemplateSourceCrate crate);
        void RemoveSource(ITemplateSourceCrate crate);
        void UpdateSource(ITemplateSourceCrate crate);
    }
}
