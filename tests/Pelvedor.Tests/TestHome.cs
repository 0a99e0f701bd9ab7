using System;
using System.IO;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Pelvedor.Tests
{
    /// <summary>
    /// The tests' home (Pelvedor.runsettings), where the device's data folder is: emptied when the tests start, so that they start from an empty store; the user's own folder is not used.
    /// </summary>
    static class TestHome
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void StartEmpty()
        {
            var home = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            if (Path.GetFileName(home) != "pelvedor-tests-home")
                return;
            if (Directory.Exists(home))
                Directory.Delete(home, true);
        }
    }
}
