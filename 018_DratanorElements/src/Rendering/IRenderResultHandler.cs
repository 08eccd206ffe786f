/*
 * Receives a finished render result through a single Handle call.
 */
using Dratanor.Elements.Results;

namespace Dratanor.Elements.Rendering
{
    public interface IRenderResultHandler
    {
        void Handle(IRenderResult renderResult);
    }
}
