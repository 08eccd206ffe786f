/*
 * Wraps a COM Characters object and exposes its count and a Font wrapper built from its Font
 * property. Dispose disposes that Font wrapper and tells the owner, and only then releases the COM
 * characters.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.Excel
{
    using Excel = Microsoft.Office.Interop.Excel;

    internal class Characters : ICharacters, System.IDisposable
    {
        private readonly ICharactersOwner _charactersOwner;
        private readonly Excel.Characters _com_characters;
        private readonly IComRelease _comRelease;
        private readonly LazyDisposableComObject<Excel.Font, Font> _font;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public Characters(ICharactersOwner charactersOwner, Excel.Characters com_characters, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            _charactersOwner = charactersOwner;
            _com_characters = com_characters;
            _comRelease = comRelease;
            // The Font wrapper receives only the release helper, so the owned font is released by
            // its own Dispose, which this class triggers.
            _font = new LazyDisposableComObject<Excel.Font, Font>(
                () => _com_characters.Font, 
                x => new Font(x, comRelease), 
                dispatcherGuard);
        }

        public int Count
        {
            get
            {
                try
                {
                    return _com_characters.Count;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public IFont Font
        {
            get { return _font.GetValue(); }
        }

        public void Dispose()
        {
            // A repeated call returns here, so the owner is notified and the COM object released
            // only once.
            if (_isDisposed.CompareExchangeTo(true))
                return;

            _font.Dispose();

            // The owner is told before the COM object is released, so it can drop this wrapper
            // from any tracking it keeps.
            _charactersOwner.NotifyDisposed(this);
            _comRelease.IfComObjectThenRelease(_com_characters);
        }
    }
}
