/*
 * Shows user-viewable exceptions in a popup and takes no action for other exception types. The
 * exception's message is displayed in a view opened on the first active window the global UI
 * manager finds.
 */
#region Using Directives

using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.ErrorHandling;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.Positioning;

#endregion

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.ErrorHandling
{
    public sealed class UserViewableExceptionHandler :
        IExceptionHandler
    {
        #region Fields

        private readonly IGlobalUIManager _globalUIManager;

        #endregion

        #region Constructors

        public UserViewableExceptionHandler(IGlobalUIManager globalUIManager)
        {
            this._globalUIManager = globalUIManager;
        }

        #endregion

        #region Methods

        public void Handle(Exception e)
        {
            // Any other exception returns here without being shown.
            if (!(e is UserViewableException userViewableException))
            {
                return;
            }

            // The view is created by the factory, so it is built only when the operation runs.
            var uiOperation = new PopupWindowUiOperation(
                () => new UserViewableExceptionView
                {
                    ErrorMessage = userViewableException.Message
                });

            // The second callback argument is unused; the popup operation is run by the UI handler
            // of that window.
            this._globalUIManager.ExecuteOnFirstActiveWindow(
                (uiHandler, _) => uiHandler.Execute(uiOperation));
        }

        #endregion
    }
}
