/*
 * P/Invoke declarations for the Windows imm32 input method API, which gets or attaches a window's
 * input context.
 */
using System;
using System.Runtime.InteropServices;

namespace Nuclex
{
    sealed class IMM
    {
        [DllImport("imm32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr ImmGetContext(IntPtr hWnd);

        [DllImport("imm32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr ImmAssociateContext(IntPtr hWnd, IntPtr hIMC);
    }
}
