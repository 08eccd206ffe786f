using Dratanor.Foundation.Extensions;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using System.Collections.Immutable;
using System.Windows.Media;

namespace Dratanor.Oak.Core.Theming
{
    /// <summary>
    /// Provides a <see cref="Theme" /> for a given <see cref="PageKey" />.
    /// </summary>
    public interface IThemeProvider
    {
        /// <summary>
        /// Returns appropriate <see cref="Theme" /> for a given <see cref="PageKey" />.
        /// </summary>
        /// <remarks>The returned <see cref="Theme" /> may be different for the same <see cref="PageKey" />. Also the same <see cref="Color"/>s may exist in a returned <see cref="Theme"/>.</remarks>
        /// <param name="pageKey">Key of the page for which to return the theme.</param>
        /// <returns>Page's <see cref="Theme"/>.</returns>
        Theme GetTheme(PageKey pageKey);
    }
}
