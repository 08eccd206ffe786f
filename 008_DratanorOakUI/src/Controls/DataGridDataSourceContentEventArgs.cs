/*
 * Carries a change notice from a grid data source in one of three forms: everything changed, one
 * cell key changed, or a set of cell keys changed. Method tells which form it is, and readers
 * should check it before reading ChangedKey or ChangedKeys.
 */
using System;
using System.Collections.Immutable;

using Dratanor.Data.Infrastructure;

using JetBrains.Annotations;

namespace Dratanor.Oak.UI.Controls
{
    public sealed class DataGridDataSourceContentEventArgs : EventArgs
    {
        /// <summary>
        /// Shared instance for the everything-changed case; the private constructor keeps it as the
        /// only instance of that form.
        /// </summary>
        [CanBeNull]
        public readonly static DataGridDataSourceContentEventArgs All = new DataGridDataSourceContentEventArgs();

        private DataGridDataSourceContentEventArgs()
        {
            this.Method = DataGridContentChangeMethod.All;
            // An empty set, not null, so readers of the All form can enumerate ChangedKeys safely.
            this.ChangedKeys = ImmutableHashSet<CellDataKey>.Empty;
        }

        public DataGridDataSourceContentEventArgs(CellDataKey changedKey)
        {
            this.Method = DataGridContentChangeMethod.Single;
            // In this form ChangedKeys is left unassigned and so is null; only ChangedKey holds
            // the key.
            this.ChangedKey = changedKey;
        }

        public DataGridDataSourceContentEventArgs(ImmutableHashSet<CellDataKey> changedKeys)
        {
            if (changedKeys is null) throw new ArgumentNullException(nameof(changedKeys));

            this.Method = DataGridContentChangeMethod.Multiple;
            this.ChangedKeys = changedKeys;
        }

        public CellDataKey ChangedKey { get; }

        public ImmutableHashSet<CellDataKey> ChangedKeys { get; }

        public DataGridContentChangeMethod Method { get; }
    }
}
