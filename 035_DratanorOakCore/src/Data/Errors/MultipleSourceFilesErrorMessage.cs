/*
 * Data error message carrying two file paths. Both are required, and the constructor throws
 * ArgumentNullException when either one is null.
 */
using System;

namespace Dratanor.Oak.Core.Data.Errors
{
	public sealed class MultipleSourceFilesErrorMessage : IDataErrorMessage
	{
		public MultipleSourceFilesErrorMessage(string firstPath, string secondPath)
		{
			FirstPath = firstPath ?? throw new ArgumentNullException(nameof(firstPath));
			SecondPath = secondPath ?? throw new ArgumentNullException(nameof(secondPath));
		}

		public string FirstPath { get; }

		public string SecondPath { get; }
	}
}
