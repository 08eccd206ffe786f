/*
 * Holds a modifier logo's name, applied flag and pending resource load.
 */
using System.Threading.Tasks;
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.Services;

public record ModifierLogoEntry(string name, bool applied, Task<IResourceItem> resourceItemTask);
