// ObjectExtensions (Pipe, PipeMaybe, As...) is joined with Dratanor.Foundation, where most of its
// callers look for it; the files that still import this namespace take nothing else from it.
namespace Dratanor.Library.Functional { }
