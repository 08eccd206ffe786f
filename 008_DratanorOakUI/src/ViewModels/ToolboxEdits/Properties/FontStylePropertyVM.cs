/*
 * Groups bold and italic toggles for a label font and writes their combined state back as a single
 * font style. Both toggle view models share one relay command, so a change to either calls
 * BoldStateChanged. That method reads both states and bakes one SetLabelFontStyleCommand for the
 * target and plot definition. Update passes a project result to both toggles to refresh them from
 * the chart.
 */
using Dratanor.Library.MVVM;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Dynamic;
using System;
using System.Windows;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// Font property that is a combined font style group of bold and italic
    /// </summary>
    public sealed class FontStylePropertyVM : ViewModelBase
    {
        #region Fields

        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly PlotDefinitionKey _plotDefinitionKey;
        private readonly IStaticCustomizationTarget _target;

        #endregion

        /// <summary>
        /// pageObjectKey is only forwarded to the toggles. This class keeps the target, plot
        /// definition key and command container for writing the style back.
        /// </summary>
        public FontStylePropertyVM(IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey, PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands)
        {
            _target = target ?? throw new ArgumentNullException(nameof(target));
            _plotDefinitionKey = plotDefinitionKey;
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));

            var stateChangedCommand = new Dratanor.Library.Commands.RelayCommand(this.BoldStateChanged);

            this.BoldProperty = new BoldFontPropertyToggleVM(_target, pageObjectKey, stateChangedCommand);
            this.ItalicProperty = new ItalicFontPropertyToggleVM(_target, pageObjectKey, stateChangedCommand);
        }

        public BoldFontPropertyToggleVM BoldProperty { get; }

        public ItalicFontPropertyToggleVM ItalicProperty { get; }

        /// <summary>
        /// Despite its name, this handles changes from both toggles. A null state counts as off;
        /// for example, bold true with italic null produces Bold weight and Normal style.
        /// </summary>
        private void BoldStateChanged()
        {
            var wantBold = BoldProperty.State.HasValue && BoldProperty.State.Value;
            var fontWeight = wantBold ? FontWeights.Bold : FontWeights.Normal;

            var wantItalic = ItalicProperty.State.HasValue && ItalicProperty.State.Value;
            var fontStyle = wantItalic ? FontStyles.Italic : FontStyles.Normal;

            var fontProperty = new ImmutableFontStyle(fontWeight, fontStyle, false, false);

            // Weight and style are always written together, so changing one toggle also rewrites
            // the other's current value.
            _commands.Bake(new SetLabelFontStyleCommand(fontProperty, _target, _plotDefinitionKey)).Execute();
        }

        /// <summary>
        /// Pulls data from the current chart to Update the state of this VM. Avoid triggering events emit from the VM by not
        /// interacting with user specified commands.
        /// </summary>
        public void Update(ProjectResult result)
        {
            this.BoldProperty.Update(result);
            this.ItalicProperty.Update(result);
        }
    }
}
