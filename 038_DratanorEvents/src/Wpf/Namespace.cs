// Callers import Dratanor.Events.Wpf but use none of its types: the namespace is declared so that
// their using directive resolves.
namespace Dratanor.Events.Wpf;
