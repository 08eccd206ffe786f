/*
 * Connects a line thickness picker to its caller and to the document. A pick from the user changes
 * the context, and the new value goes to the callback. UpdateFromSource sets the context to the
 * thickness of the selected nodes, and that change is marked as coming from the source. The origin
 * marker keeps the two directions from feeding each other.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.UI.EventArguments;
using Dratanor.Oak.UI.Modules;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// A line thickness picker: a pick goes to the callback, and each package update shows the
    /// thickness of the selected nodes.
    /// </summary>
    public sealed class ToolboxThicknessPropertyEditVM
        : ViewModelBase
        , IDisposable
    {
        private readonly Action<double> _changedFromTarget;
        private readonly IDisposable _subscription;

        public static ToolboxThicknessPropertyEditVM Create(double value, Action<double> changedFromTarget)
        {
            // The initial value seeds the context before any package update arrives.
            return new ToolboxThicknessPropertyEditVM(changedFromTarget, new ToolboxThicknessContext(value));
        }

        public ToolboxThicknessPropertyEditVM(Action<double> changedFromTarget, IToolboxThicknessContext context)
        {
            _changedFromTarget = changedFromTarget ?? throw new ArgumentNullException(nameof(changedFromTarget));
            Context = context ?? throw new ArgumentNullException(nameof(context));

            _subscription = Context.StateChanged.From<IToolboxControlState, PropertyStateChangedEventArgs>()
                .Subscribe(OnContextStateChanged);
        }

        public IToolboxThicknessContext Context { get; }

        private void OnContextStateChanged(PropertyStateChangedEventArgs args)
        {
            // Changes from the source are not passed back, so an update from the document does not
            // cause a write.
            if (args.Origin != StateChangedOrigin.Target) return;

            _changedFromTarget.Invoke(Context.Value);
        }

        /// <summary>
        /// Any double-valued syntax property can be read, so the same picker works for every
        /// property named by TProperty.
        /// </summary>
        public void UpdateFromSource<TProperty>(ISyntaxPackageResult package, ISyntaxNodeSelector selector)
            where TProperty : ISyntaxProperty<double>
        {
            // Tagging the change with the source origin is what makes OnContextStateChanged ignore
            // it.
            Context.SetState(ToolboxSourceStateModule.StateFromSource<double, TProperty>(package, selector), StateChangedOrigin.Source);
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }
    }
}
