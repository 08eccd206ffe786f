// Sub-namespaces that files import but take no member from: they are declared here so that
// those using directives resolve.
namespace Dratanor.Foundation.Algorithms { }
namespace Dratanor.Foundation.Arc { }
namespace Dratanor.Foundation.Automation { }
namespace Dratanor.Foundation.Coding { }
namespace Dratanor.Foundation.Collections { }
namespace Dratanor.Foundation.Comparisons { }
namespace Dratanor.Foundation.Ensure { }
namespace Dratanor.Foundation.Extension { }
namespace Dratanor.Foundation.Extensions { }
namespace Dratanor.Foundation.Extensions.ReactiveX { }
namespace Dratanor.Foundation.Fields.Strings { }
namespace Dratanor.Foundation.Hashing { }
namespace Dratanor.Foundation.Infrastructure { }
namespace Dratanor.Foundation.Linq { }
namespace Dratanor.Foundation.Mathematics { }
namespace Dratanor.Foundation.Memory { }
namespace Dratanor.Foundation.ObjectPopulation.FixpointTree { }
namespace Dratanor.Foundation.Observables { }
namespace Dratanor.Foundation.Primitives { }
namespace Dratanor.Foundation.Protocol.Dependency { }
namespace Dratanor.Foundation.Ranges { }
namespace Dratanor.Foundation.Results { }
namespace Dratanor.Foundation.Structures.FixpointTree { }
namespace Dratanor.Foundation.System.Windows { }
