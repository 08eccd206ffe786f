/*
 * Wraps a modifier group for editing. The constructor has the view model factory create the
 * group's property editor, handing it the modifier and the page object key. Later modifier results
 * are forwarded to that editor along with their warnings, and Dispose passes on to it.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public class ModifierGroupVM : ModifierImmutableBaseVM<ModifierGroup>, IDisposable
    {
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public ModifierGroupPropertyEditVM ModifierGroupProperty { get; }

        public ModifierGroupVM(ModifierGroup modifier, PageObjectKey pageObjectKey, IViewModelFactory viewModelFactory) : base(modifier)
        {
            ModifierGroupProperty = viewModelFactory.Create<ModifierGroupPropertyEditVM>(x => x.SetData(modifier, pageObjectKey));
        }

        public void Dispose()
        {
            // The interlocked flag keeps a repeated Dispose call from disposing the editor a
            // second time.
            if (_isDisposed.CompareExchangeTo(true)) return;
            ModifierGroupProperty.Dispose();
        }

        protected override void UpdateFromModifier(ModifierGroup modifier, IModifierResult modifierResult)
        {
            // The warnings come from the modifier result rather than from the modifier itself.
            ModifierGroupProperty.UpdateValue(modifier, modifierResult.Warnings);
        }
    }
}
