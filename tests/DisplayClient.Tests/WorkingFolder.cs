using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using Xunit;

// The tests change the working folder, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelneRex.Tests
{
    /// <summary>
    /// Base of the test classes: a new working folder for each test, holding Config/ with the
    /// mpssettings.xml that ships, and the links named "Config\config.xml" and
    /// "Config\mpssettings.xml" that let the program's Windows paths reach Config/ under Mono.
    /// The event log goes to Mono's local event log.
    /// </summary>
    public abstract class WorkingFolder : IDisposable
    {
        public const string Card = "192.0.2.7 | eth0 | 0A1B2C3D4E5F";
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "DisplayClientTests-" + Guid.NewGuid());
        private readonly string previousFolder = Environment.CurrentDirectory;
        private readonly List<KeyValuePair<RegistryKey, string>> madeKeys = new List<KeyValuePair<RegistryKey, string>>();

        [DllImport("libc")]
        private static extern int symlink(string target, string link);

        [DllImport("libc")]
        private static extern int chmod(string path, uint mode);

        protected WorkingFolder()
        {
            string output = AppDomain.CurrentDomain.BaseDirectory;
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Path.GetTempPath(), "DisplayClientTests-eventlog"));
            Directory.CreateDirectory(Path.Combine(Folder, "Config"));
            File.Copy(Path.Combine(output, "Config", "mpssettings.xml"), Path.Combine(Folder, "Config", "mpssettings.xml"));
            symlink("Config/config.xml", Path.Combine(Folder, "Config\\config.xml"));
            symlink("Config/mpssettings.xml", Path.Combine(Folder, "Config\\mpssettings.xml"));
            Environment.CurrentDirectory = Folder;
        }

        /// <summary>An executable shell script of the test's own, named like a browser.</summary>
        protected string Script(string name, string body)
        {
            string path = Path.Combine(Folder, name);
            File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
            chmod(path, Convert.ToUInt32("755", 8));
            return path;
        }

        /// <summary>A long-running program named like a browser: a copy of sleep.</summary>
        protected string Sleeper(string name)
        {
            string path = Path.Combine(Directory.CreateDirectory(Path.Combine(Folder, "sleeper")).FullName, name);
            File.Copy("/bin/sleep", path);
            chmod(path, Convert.ToUInt32("755", 8));
            return path;
        }

        /// <summary>Makes a key in Mono's registry; the keys it makes are deleted after the test.</summary>
        protected RegistryKey MakeKey(RegistryKey root, string path)
        {
            string[] parts = path.Split('\\');
            for (int i = 1; i <= parts.Length; i++)
            {
                string part = string.Join("\\", parts, 0, i);
                if (root.OpenSubKey(part) == null)
                {
                    madeKeys.Add(new KeyValuePair<RegistryKey, string>(root, part));
                    break;
                }
            }
            return root.CreateSubKey(path);
        }

        public void Dispose()
        {
            foreach (KeyValuePair<RegistryKey, string> made in madeKeys)
            {
                made.Key.DeleteSubKeyTree(made.Value, false);
            }
            Environment.CurrentDirectory = previousFolder;
            Directory.Delete(Folder, true);
        }
    }
}
