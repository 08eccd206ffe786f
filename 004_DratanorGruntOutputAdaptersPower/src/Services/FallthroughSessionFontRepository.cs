/*
 * Acts as a session font repository by forwarding to one wrapped font repository. Its font list,
 * reference lookups and the repository itself are returned unchanged, and no fonts are added per
 * session.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Resources;
using IFontRepository = Dratanor.Oak.Core.Resources.IFontRepository;
using System.Collections.Immutable;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
	public class FallthroughSessionFontRepository : ISessionFontRepository
	{
		public FallthroughSessionFontRepository( IFontRepository fontRepository )
		{
			_fontRepository = fontRepository;
		}

		public ImmutableArray<SystemFontFamilyReference> Fonts => _fontRepository.Fonts;

		public IFontRepository SystemFonts => _fontRepository;

		public Dratanor.Foundation.Maybe<SystemFontFamilyReference> ResolveReference( FontFamilyKey key )
		=> _fontRepository.ResolveReference( key );

		private readonly IFontRepository _fontRepository;
	}
}
