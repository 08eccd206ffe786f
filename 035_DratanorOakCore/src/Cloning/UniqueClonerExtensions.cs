/*
 * Clones in one call by generating the key map first and then cloning with it, the order these
 * cloners expect.
 */
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Cloning;

public static class UniqueClonerExtensions
{
    public static T Clone<T>(this IUniqueCloner<T> self, T original)
    {
        var keyMap = self.GenerateKeyMap(original);
        return self.CloneWithKeyMap(original, keyMap);
    }
}
