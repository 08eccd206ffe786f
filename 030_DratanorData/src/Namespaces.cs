// Sub-namespaces that files import but take no member from: they are declared here so that
// those using directives resolve.
namespace Dratanor.Data.Difference.Excel { }
namespace Dratanor.Data.Dsl { }
namespace Dratanor.Data.Infrastructure.Coordinators { }
namespace Dratanor.Data.Infrastructure.Excel { }
namespace Dratanor.Data.Infrastructure.Recipes.Import { }
namespace Dratanor.Data.Runtime { }
namespace Dratanor.Data.SpreadsheetML.Styling { }
namespace Dratanor.RawData { }
