/*
 * Declares an internal class whose Initialize method, static constructor and instance constructor
 * have empty bodies and are marked NoInlining, so the JIT compiler never inlines calls to them.
 */
using System.Runtime.CompilerServices;

namespace BelviNo.Runtime
{
    internal class ModuleInitializer
    {
        private static bool initialized;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static ModuleInitializer()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ModuleInitializer()
        {
        }
    }
}
