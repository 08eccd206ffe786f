using Dratanor.Events;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using System;
using System.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
   /// <summary>
   /// Controls Commands availability
   /// </summary>
   public sealed class CanBakeEvaluator 
      : ICommandEvaluator
      , IResultHandler<ProjectResult>
   {
      /// <summary>
      /// Creates a new instance
      /// </summary>
      /// <param name="session">The session</param>
      /// <exception cref="ArgumentNullException"><paramref name="session"/> is <b>null</b></exception>
      public CanBakeEvaluator(Session session)
      {
         _session = session ?? throw new ArgumentNullException(nameof(session));
         // The project is taken from the session at construction, so CheckCanExecute has a project
         // before any result arrives.
         _project = _session.Project;

         _session.Pipeline.Subscribe(this);
         // The last pipeline result is evaluated immediately after subscribing, so the initial
         // state matches the current project.
         Handle(_session.Pipeline.LastResult);
      }

      #region IEventSource Members

      /// <summary>
      /// Raised when evaluation gives different results for the provided command.
      /// </summary>
      public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged
      {
         get { return _canExecuteChanged.Get(); }
      }

      #endregion

      #region ICanExecute members

      /// <summary>
      /// Evaluates whether the command can be executed or not
      /// </summary>
      /// <returns>True if the command can be executed</returns>
      public bool CanExecute()
      {
         return _canExecute;
      }

      /// <summary>
      /// Checks if baking is possible
      /// </summary>
      public bool CheckCanExecute()
      {
         //can bake if we have at least one page with one pageobject
         return _project.Document.Pages.Any(x => x.Objects.Length > 0);
      }

      /// <summary>
      /// Handles the project result
      /// </summary>
      public void Handle(ProjectResult result)
      {
         _project = result.Project;

         // The event is raised only when the value actually changes, not on every result.
         if (CheckCanExecute() != _canExecute)
         {
            _canExecute = !_canExecute;
            _canExecuteChanged.Raise(this, EventArgs.Empty);
         }
      }
      #endregion

      private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
      private bool _canExecute;
      private readonly Session _session;
      private Oak.Core.DocumentModel.Project _project;
   }
}
