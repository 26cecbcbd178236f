using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Jalmenex.Common.Tools.Extensions
{
    public static class ExtensionsClass
    {
        /// <summary>
        /// Returns the name of the method that called it
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCurrentMethodName()
        {
            return new StackFrame(1).GetMethod().Name;
        }
    }
}
