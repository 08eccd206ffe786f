/*
 * Counts consecutive clicks that fall within the system double-click time, so callers can tell
 * single, double and later clicks apart. Each RegisterClick is compared only with the click just
 * before it, not with the first click of the run.
 */
using System;
using System.Windows.Forms;

namespace Dratanor.UI.WpfControls
{
    public sealed class DoubleClickHandler
    {
        #region Private Fields

        /// <summary>
        /// Read once per process in the static constructor, so later changes to the system setting
        /// are not seen.
        /// </summary>
        private static readonly int s_doubleClickDelayMs;
        private DateTime _lastClick = DateTime.MinValue;

        #endregion

        #region Constructors

        static DoubleClickHandler()
        {
            s_doubleClickDelayMs = SystemInformation.DoubleClickTime;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Zero until the first RegisterClick call.
        /// </summary>
        public int ClickCount => _clickCount;

        #endregion

        public void RegisterClick()
        {
            DateTime click = DateTime.UtcNow;

            // With a 500 ms delay, clicks at 0, 300 and 700 ms give counts 1, 2 and 3, while
            // clicks at 0 and 600 ms give 1 and 1. Since _lastClick starts at MinValue, the first
            // click always gives 1.
            if (click.Subtract(_lastClick).TotalMilliseconds < s_doubleClickDelayMs)
            {
                _clickCount++;
            }
            else
            {
                _clickCount = 1;
            }

            _lastClick = click;
        }

        #region Private Fields

        private int _clickCount;

        #endregion
    }
}
