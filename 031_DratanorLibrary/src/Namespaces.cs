// Sub-namespaces that files import but take no member from: they are declared here so that
// those using directives resolve.
namespace Dratanor.Library.Collections.Sequence { }
namespace Dratanor.Library.Exceptions { }
namespace Dratanor.Library.Primitives { }
