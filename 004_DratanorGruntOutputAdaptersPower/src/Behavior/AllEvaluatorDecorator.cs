/*
 * Combines several command evaluators into one that can execute only when every wrapped evaluator
 * can. The constructor subscribes to each evaluator's CanExecuteChanged event and computes a first
 * state. Each later change polls all the evaluators again. Its own CanExecuteChanged is raised
 * only when the combined value flips. CanExecute returns the cached value rather than polling.
 */
using System.Linq;
using Dratanor.Events;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
   public class AllEvaluatorDecorator : ICommandEvaluator
   {
      private readonly ICommandEvaluator[] _evaluators;

      private EventSource<ICommandEvaluator, System.EventArgs> _canExecuteChanged;
      /// <summary>
      /// Starts false. With no evaluators, All returns true, so the constructor's first check flips
      /// this to true.
      /// </summary>
      private bool _canExecute;

      private EventListener _listener;

      public AllEvaluatorDecorator(params ICommandEvaluator[] evaluators)
      {
         _evaluators = evaluators;

         foreach (var evaluator in evaluators)
            _listener.SubscribeWeak(evaluator.CanExecuteChanged, OnCanExecuteChanged);

         CheckCanExecute();
      }

      public IEvent<ICommandEvaluator, System.EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

      private bool CheckCanExecuteCore() => _evaluators.All(x => x.CanExecute());

      private void CheckCanExecute()
      {
         var canExecute = CheckCanExecuteCore();
         if (canExecute != _canExecute)
         {
            // Negating is the same as storing canExecute here, because the two values differ
            // inside this branch.
            _canExecute = !_canExecute;
            _canExecuteChanged.Raise(this, System.EventArgs.Empty);
         }
      }

      private void OnCanExecuteChanged(ICommandEvaluator sender, System.EventArgs args) => CheckCanExecute();

      public bool CanExecute() => _canExecute;
   }
}
