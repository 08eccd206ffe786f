// Callers import Dratanor.Events.Disposables but use none of its types: the namespace is declared so that
// their using directive resolves.
namespace Dratanor.Events.Disposables;
