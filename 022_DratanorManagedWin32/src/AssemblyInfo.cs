global using System;
using WindowActivateEventType = Dratanor.ManagedWin32.WindowActivateEventType;
using ObjID = Dratanor.ManagedWin32.Win32.ObjID;
using ALERT_SYSTEM = Dratanor.ManagedWin32.Win32.ALERT_SYSTEM;
using DPI_AWARENESS_CONTEXT = Dratanor.ManagedWin32.Win32.DPI_AWARENESS_CONTEXT;
using DWMWINDOWATTRIBUTE = Dratanor.ManagedWin32.Win32.DWMWINDOWATTRIBUTE;
using DWM_WINDOW_CORNER_PREFERENCE = Dratanor.ManagedWin32.Win32.DWM_WINDOW_CORNER_PREFERENCE;
using HookType = Dratanor.ManagedWin32.Win32.HookType;
using ItemFilter = Dratanor.ManagedWin32.Win32.ItemFilter;
using WM = Dratanor.ManagedWin32.Win32.WM;
using WS = Dratanor.ManagedWin32.Win32.WS;
using WS_EX = Dratanor.ManagedWin32.Win32.WS_EX;

[assembly: CLSCompliant(false)]
