// Callers import Dratanor.Events.Extensions but use none of its types: the namespace is declared so that
// their using directive resolves.
namespace Dratanor.Events.Extensions;
