using System;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.Oak.UI.Windows;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Handlers
{
    /// <summary>
    /// Shows the trial prompt in a modal popup owned by the overlay, and hands the user's answer to
    /// the operation: the window closes on the answer, and closing it unanswered closes the
    /// operation.
    /// </summary>
    public sealed class TrialPromptUIOperationHandler : IUIOperationHandler<TrialPromptUIOperation>
    {
        private readonly IOverlayUserInterface _overlayUserInterface;

        public TrialPromptUIOperationHandler(IOverlayUserInterface overlayUserInterface)
        {
            _overlayUserInterface = overlayUserInterface ?? throw new ArgumentNullException(nameof(overlayUserInterface));
        }

        public void Handle(TrialPromptUIOperation operation)
        {
            var prompt = new TrialPromptDialogVM(operation);
            var window = new PopUpWindow(prompt, "Grunt trial");
            prompt.PropertyChanged += (sender, e) =>
            {
                if (prompt.IsAnswered)
                {
                    window.Close();
                }
            };

            _overlayUserInterface.Overlay.SetAsOwner(window);
            window.ShowDialog();
            prompt.CloseUnanswered();
        }
    }
}
