/*
 * Wraps a core character run, forwarding its count and wrapping its font.
 */
namespace Dratanor.Excel.Augmentation
{
    public sealed class Characters : ICharacters
    {
        private readonly Excel.ICharacters _coreCharacters;

        public Characters(Excel.ICharacters coreCharacters)
        {
            _coreCharacters = coreCharacters;
        }

        public int Count
        {
            get
            {
                return _coreCharacters.Count;
            }
        }

        /// <summary>
        /// Each read builds a new Font wrapper around the core font, so two reads give two distinct
        /// objects.
        /// </summary>
        public IFont Font
        {
            get
            {
                return new Font(_coreCharacters.Font);
            }
        }
    }
}
