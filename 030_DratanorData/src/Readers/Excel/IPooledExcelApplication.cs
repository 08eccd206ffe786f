/*
 * Disposable pooled handle whose UnwrapUnsafe exposes the raw Excel COM Application.
 */
using Microsoft.Office.Interop.Excel;
using System;

namespace Dratanor.Data.Readers.Excel
{
    public interface IPooledExcelApplication : IDisposable
    {
        Application UnwrapUnsafe();
    }
}
