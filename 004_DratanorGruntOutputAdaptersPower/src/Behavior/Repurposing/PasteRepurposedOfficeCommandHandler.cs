/*
 * Handles PowerPoint's repurposed Paste by checking the clipboard in a fixed order: Excel data
 * first, then Grunt resource data, and otherwise nothing happens. When several shapes are
 * selected, Excel data is pasted into those shapes from the clipboard's Excel address; any other
 * selection gets a new embedded table. Grunt data is inserted as a page object or applied as
 * modifiers, depending on its type. On the Excel path, clipboard open, close and bad-data errors
 * are swallowed, and four data errors are rethrown as user-viewable exceptions.
 */
using System;

using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Data.Exceptions;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Library.Clipboard;
using Dratanor.Office.Exceptions;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Data.Exceptions;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.IO;

using Grunt.Sources.Excel;

using JetBrains.Annotations;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Oak.Core.Exceptions;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing
{
    [UsedImplicitly]
    public class PasteRepurposedOfficeCommandHandler : ICommandHandler<PasteRepurposedOfficeCommand, ICommandContext>
    {
        public PasteRepurposedOfficeCommandHandler(

            IClipboardService clipboardService,
            IDocumentWindow documentWindow,
            ISession session
            )
        {
            _clipboardService = clipboardService ?? throw new ArgumentNullException( nameof( clipboardService ) );
            _documentWindow = documentWindow ?? throw new ArgumentNullException( nameof( documentWindow ) );
            _session = session ?? throw new ArgumentNullException( nameof( session ) );
        }

        /// <summary>
        /// If several shapes are selected but the clipboard yields no Excel address, nothing is
        /// pasted, and no table is created either.
        /// </summary>
        private void PasteFromExcel( ICommandContext ctx )
        {
            bool hasTwoOrMoreShapes = TwoOrMoreShapesSelected( _documentWindow );

            if( hasTwoOrMoreShapes )
            {
                if( _clipboardService.TryGetExcelAddress( out ExcelAddress excelAddress ) )
                    ctx.Execute<PasteIntoShapesCommand>( new PasteIntoShapesCommand( excelAddress, _documentWindow, _session.ManagerHub ) );// execute distributed paste into shapes.
            }
            else
                ctx.Execute<CreateTableFromClipboardCommand>( new CreateTableFromClipboardCommand( DataServiceEmbedState.Embed ) );
        }

        /// <summary>
        /// Returns quietly when the clipboard gives no resource data. An unknown payload type
        /// throws, and Execute does not catch it on this path.
        /// </summary>
        private void PasteGruntData( ICommandContext ctx )
        {
            var maybeData = _clipboardService.GetResourceData( );
            if( !maybeData.HasValue )
                return;

            switch( maybeData.Value )
            {
                case PageObjectResourceData pageObjectResourceData:
                    PasteNormal( ctx, pageObjectResourceData );
                    break;

                case ModifierResourceData modifierResourceData:
                    PasteModifiers( ctx, modifierResourceData );
                    break;

                default:
                    throw new NotSupportedException( "Unknown clipboard data type" );
            }
        }

        private void PasteModifiers( ICommandContext ctx, ModifierResourceData modifierResourceData ) => ctx.Execute<AddModifiersToSelectedPageObjectCommand>( new AddModifiersToSelectedPageObjectCommand( modifierResourceData ) );

        private void PasteNormal( ICommandContext ctx, PageObjectResourceData pageObjectResourceData ) => ctx.Execute<InsertPageObjectFromResourceDataCommand>(
            new InsertPageObjectFromResourceDataCommand( pageObjectResourceData, DataServiceEmbedState.Embed, DataServiceLinkOptions.KeepLink ) );

        /// <summary>
        /// Only a selection of type IMultipleShapesSelection counts. Every other kind of selection
        /// takes the table path.
        /// </summary>
        private bool TwoOrMoreShapesSelected( [NotNull] IDocumentWindow documentWindow ) => documentWindow.Selection is IMultipleShapesSelection;

        public void Execute( [NotNull] PasteRepurposedOfficeCommand command, [NotNull] ICommandContext ctx )
        {
            // Excel data is tested first, so when the clipboard holds both kinds of data, the
            // Excel rules apply.
            if( _clipboardService.HasExcelData( ) )
            {
                try
                {
                    PasteFromExcel( ctx );
                }
                catch( Exception e ) when( e is ClipboardCantOpenException
                                            or ClipboardCantCloseException
                                            or ClipboardBadDataException
                )
                {
                } // Ignore clipboard exceptions and savage on
                catch( DataLimitExceededException e )
                {
                    // Data-limit, missing-named-range, suspended-Excel and unsaved-file errors are
                    // wrapped so the user is shown the cause. Other exceptions propagate
                    // unchanged.
                    throw UserViewableException.CreateFromException( e );
                }
                catch( NamedRangeMissingException e )
                {
                    throw UserViewableException.CreateFromException( e );
                }
                catch( ExcelSuspendedException e )
                {
                    throw UserViewableException.CreateFromException( e );
                }
                catch( UnsavedFileException e )
                {
                    throw UserViewableException.CreateFromException( e );
                }
            }
            else if( _clipboardService.HasGruntData( ) )
            {
                PasteGruntData( ctx ); // normal paste works for ppt objects, diff to the excel rules
            }
        }

        readonly IClipboardService _clipboardService;
        readonly IDocumentWindow _documentWindow;
        readonly ISession _session;
    }
}
