/*
 * Loads the available resource color schemes as a sequence.
 */
using System.Collections.Generic;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.DocumentManagers;

public interface IColorSchemeLoader
{
    IEnumerable<IResourceColorScheme> Load();
}
