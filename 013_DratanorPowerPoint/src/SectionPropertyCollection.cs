/*
 * Forwards each call on a PowerPoint SectionProperties object with its arguments unchanged and
 * rethrows any failure through ExceptionWrapper. The constructor requires the COM object, and
 * Dispose releases it once after a dispatcher check. No other member checks the dispatcher.
 * Section and slide indexes are passed to COM as given, with no range checks here, so out-of-range
 * values surface as wrapped COM errors.
 */
using System;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using Dratanor.Foundation;

namespace Dratanor.PowerPoint
{
    internal sealed class SectionPropertyCollection : ISectionPropertyCollection, IDisposable
    {
        private readonly Microsoft.Office.Interop.PowerPoint.SectionProperties _com_sectionProperties;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;

        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        /// <summary>
        /// A null com_tags throws ArgumentNullException before any field is set; comRelease and
        /// dispatcherGuard are stored without checks.
        /// </summary>
        public SectionPropertyCollection(Microsoft.Office.Interop.PowerPoint.SectionProperties com_tags, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            _com_sectionProperties = com_tags ?? throw new ArgumentNullException(nameof(com_tags));
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public int Count
        {
            get
            {
                try
                {
                    return _com_sectionProperties.Count;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        /// <summary>
        /// Returns the int PowerPoint reports for the new section; SlideIndex selects the slide
        /// before which the section is inserted.
        /// </summary>
        public int AddBeforeSlide(int SlideIndex, string sectionName)
        {
            try
            {
                return _com_sectionProperties.AddBeforeSlide(SlideIndex, sectionName);
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }

        /// <summary>
        /// sectionName is typed object and passed through as is, so only PowerPoint checks its
        /// type.
        /// </summary>
        public int AddSection(int sectionIndex, object sectionName)
        {
            try
            {
                return _com_sectionProperties.AddSection(sectionIndex, sectionName);
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }

        /// <summary>
        /// deleteSlides is passed to PowerPoint, which decides from it whether the section's slides
        /// are removed along with the section.
        /// </summary>
        public void Delete(int sectionIndex, bool deleteSlides)
        {
            try
            {
                _com_sectionProperties.Delete(sectionIndex, deleteSlides);
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }

        /// <summary>
        /// dispose
        /// </summary>
        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();
            // Once the flag is set, later calls return before releasing again, so the COM object
            // is released at most once.
            if (_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_sectionProperties);
        }

        /// <summary>
        /// This and the query methods below read one value for the section at sectionIndex straight
        /// from COM with no caching, so each call reflects the current document.
        /// </summary>
        public int FirstSlide(int sectionIndex)
        {
            try
            {
                return _com_sectionProperties.FirstSlide(sectionIndex);
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }

        /// <summary>
        /// Both positions go to PowerPoint unchanged; no index adjustment is made here.
        /// </summary>
        public void Move(int sectionIndex, int toPos)
        {
            try
            {
                _com_sectionProperties.Move(sectionIndex, toPos);
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }

        public string Name(int sectionIndex)
        {
            try
            {
                return _com_sectionProperties.Name(sectionIndex);
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }

        /// <summary>
        /// The new name is passed unchanged, and any rejection by PowerPoint comes back wrapped.
        /// </summary>
        public void Rename(int sectionIndex, string name)
        {
            try
            {
                _com_sectionProperties.Rename(sectionIndex, name);
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }

        public string SectionID(int sectionIndex)
        {
            try
            {
                return _com_sectionProperties.SectionID(sectionIndex);
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }

        public int SlidesCount(int sectionIndex)
        {
            try
            {
                return _com_sectionProperties.SlidesCount(sectionIndex);
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }
    }
}
