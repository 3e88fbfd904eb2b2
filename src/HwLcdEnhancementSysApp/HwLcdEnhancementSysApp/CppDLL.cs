/*
 * Declares HwDumpFile.dll's RegisterCrashHandler, which Main calls once before any other native
 * call.
 */
using System;
using System.Runtime.InteropServices;

namespace HwDumpFile
{
    class CPPDLL
    {
        [DllImport("HwDumpFile.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterCrashHandler(bool isShowDumpWnd, bool ifRestart, Int32 langType);

    }
}
