/*
 * Wraps one Office reflection-format COM object behind IReflectionFormat and passes Blur, Offset,
 * Size, Transparency and Type straight through to it. Each accessor reads or writes the COM
 * property on the calling thread and rethrows any exception as the one returned by
 * ExceptionWrapper.WrapException. The wrapper owns the COM object from construction until Dispose,
 * which checks the dispatcher, sets a disposed flag and then hands the object to IComRelease.
 */
using Dratanor.Foundation;
using Dratanor.Office.InteropServices;
using Microsoft.Office.Core;
using System;

namespace Dratanor.Office
{
    internal class ReflectionFormat : IReflectionFormat, IDisposable
    {
        /// <summary>
        /// The wrapped COM object. The constructor's null check lets every accessor use it without
        /// a guard, and Dispose hands it to IComRelease.
        /// </summary>
        readonly Microsoft.Office.Core.ReflectionFormat _com_reflection;
        readonly IComRelease _comRelease;
        readonly IDispatcherGuard _dispatcherGuard;
        /// <summary>
        /// Starts false. Dispose switches it so that the COM release runs only on the first call.
        /// </summary>
        readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public ReflectionFormat(Microsoft.Office.Core.ReflectionFormat com_reflection, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            // Only the COM object is null-checked. comRelease and dispatcherGuard are stored as
            // given and are first used in Dispose, so a null for either only shows up on disposal.
            _com_reflection = com_reflection ?? throw new ArgumentNullException(nameof(com_reflection));
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public float Blur
        {
            get
            {
                try
                {
                    return _com_reflection.Blur;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set
            {
                try
                {
                    _com_reflection.Blur = value;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public float Offset
        {
            get
            {
                try
                {
                    return _com_reflection.Offset;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set
            {
                try
                {
                    _com_reflection.Offset = value;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public float Size
        {
            get
            {
                try
                {
                    return _com_reflection.Size;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set
            {
                try
                {
                    _com_reflection.Size = value;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public float Transparency
        {
            get
            {
                try
                {
                    return _com_reflection.Transparency;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set
            {
                try
                {
                    _com_reflection.Transparency = value;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public ReflectionType Type
        {
            get
            {
                try
                {
                    // The cast maps by numeric value in both directions, so ReflectionType must
                    // keep the same underlying values as MsoReflectionType. A value outside the
                    // local enum's named members still casts, as its raw number.
                    return (ReflectionType)_com_reflection.Type;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set
            {
                try
                {
                    _com_reflection.Type = (Microsoft.Office.Core.MsoReflectionType)value;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public void Dispose()
        {
            // The dispatcher check runs before the flag test, so a repeated Dispose call is still
            // checked against the guard.
            _dispatcherGuard.CheckDispatcher();

            // A true result means an earlier call already set the flag, so the COM object is not
            // released a second time.
            if (_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_reflection);
        }
    }
}
