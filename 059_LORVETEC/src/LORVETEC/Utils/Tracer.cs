/*
 * Writes debug lines through System.Diagnostics.Trace, each prefixed with the current thread id in
 * hex and the calling type and method, but only while the public flag is true.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace LORVETEC.Utils
{
	internal static class Tracer
	{
        public static bool m_bTraceEnabled = true;

        public static void WriteLine(string txt)
        {
            if (m_bTraceEnabled == true)
            {
                // Frame 1 skips WriteLine itself, so the caller's names are logged.
                StackFrame oStackFrame = new StackFrame(1);
                MethodBase oMethod = oStackFrame.GetMethod();

                string txtline = "[0x" + AppDomain.GetCurrentThreadId().ToString("X4") + "] ";
                txtline += oMethod.DeclaringType.Name + "::" + oMethod.Name;
                txtline += " -> " + txt;
                Trace.WriteLine(txtline);
            }
        }
	}
}
