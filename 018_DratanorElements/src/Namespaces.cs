// Sub-namespaces that files import but take no member from: they are declared here so that
// those using directives resolve.
namespace Dratanor.Elements.Visuals { }
