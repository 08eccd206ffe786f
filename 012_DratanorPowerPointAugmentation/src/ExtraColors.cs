/*
 * Exposes the core extra colors list with zero-based indexes and converts between the core's BGR
 * integers and OfficeRGB in both directions.
 */
using System.Collections;
using System.Collections.Generic;
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Dratanor.Office.Augmentation.Types;


#pragma warning disable 1591


namespace Dratanor.PowerPoint.Augmentation
{
	public class ExtraColors : IExtraColors
    {
        private readonly Dratanor.PowerPoint.IExtraColors _coreExtraColors;

        internal ExtraColors(Dratanor.PowerPoint.IExtraColors coreExtraColors)
        {
            _coreExtraColors = coreExtraColors;
        }

        public int Count => _coreExtraColors.Count;

        /// <summary>
        /// The core list is one-based, so index 0 here reads core item 1.
        /// </summary>
        public OfficeRGB this[int zIndex] => OfficeRGB.FromBGR(_coreExtraColors[zIndex + 1]);

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region IExtraColors Members

        public void Add(OfficeRGB color)
        {
            _coreExtraColors.Add(color.Bgr);
        }

        public IEnumerator<OfficeRGB> GetEnumerator()
        {
            // Count is read once, so enumeration covers the colors that are present when it
            // starts.
            var count = Count;
            for (var i = 0; i < count; i++)
                yield return this[i];
        }

        #endregion
    }
}
