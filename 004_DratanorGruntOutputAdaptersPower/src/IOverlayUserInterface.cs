/*
 * A window overlay for slide editing. It exposes focus detection, a notification panel, the
 * overlay itself and visual state influence. It also starts interactive operations: positioning a
 * page object, selecting a key shape, picking an insertion position and setting how collision
 * boxes are shown. It has a Load step.
 */
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.Services;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.UI.WindowOverlay;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public interface IOverlayUserInterface
    {
        IFocusDetectorService                                FocusDetectorService  { get; }
        INotificationPanel                                   NotificationPanel     { get; }
        IOverlay                                             Overlay               { get; }
        IVisualStateInfluencer                               VisualStateInfluencer { get; }

        void BeginPositionObject(PageObjectKey pageObjectKey);
        /// <summary>
        /// Offers the candidate positions to the user and passes the chosen one to the action.
        /// </summary>
        void BeginSelectKeyShape(IEnumerable<IPositionShape> candidatePositions, Action<IPositionShape> action);
        void Load();
        /// <summary>
        /// The callback receives an optional placeholder and the chosen position definition;
        /// defaultSize is the size proposed for the insertion.
        /// </summary>
        void PickInsertionPosition(Action<Maybe<IPlaceholder>, IPositionDefinition> callback, Size defaultSize);
        void SetCollisionBoxCanvas(CollisionBoxDisplayMode collisionBoxDisplayMode);
    }
}
