using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Radar.SystemCollector.Tests
{
    /// <summary>
    /// Tests that read Mono's registry or run the stand-in programs share this collection, so they
    /// never run in parallel with each other.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class RegistryCollection : ICollectionFixture<RegistryCollection.Fixture>
    {
        public const string Name = "Registry";

        /// <summary>
        /// Points Mono's machine registry at a temporary folder (Mono reads MONO_REGISTRY_PATH once,
        /// on first use) and puts stubs/ first on PATH.
        /// </summary>
        public sealed class Fixture : IDisposable
        {
            private readonly string registryFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            public Fixture()
            {
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registryFolder);

                var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!Directory.Exists(Path.Combine(folder.FullName, "stubs")))
                {
                    folder = folder.Parent;
                }

                Environment.SetEnvironmentVariable("PATH",
                    Path.Combine(folder.FullName, "stubs") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            }

            public void Dispose()
            {
                Directory.Delete(registryFolder, true);
            }
        }
    }

    /// <summary>
    /// Writes registry data under HKEY_LOCAL_MACHINE and removes all of it after each test.
    /// </summary>
    public abstract class RegistryTestBase : IDisposable
    {
        protected static void SetValues(string path, params (string name, object value)[] values)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(path))
            {
                foreach (var (name, value) in values)
                {
                    key.SetValue(name, value);
                }
            }
        }

        public void Dispose()
        {
            foreach (var name in Registry.LocalMachine.GetSubKeyNames())
            {
                Registry.LocalMachine.DeleteSubKeyTree(name);
            }
        }
    }
}
