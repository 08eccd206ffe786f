/*
 * Pairs a logo name with a task that produces its resource item.
 */
using System.Threading.Tasks;
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.Services;

public record LogoSuggestion(string name, Task<IResourceItem> resourceItemTask);
