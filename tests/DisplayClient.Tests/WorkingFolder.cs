using System;
using System.IO;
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

        public void Dispose()
        {
            Environment.CurrentDirectory = previousFolder;
            Directory.Delete(Folder, true);
        }
    }
}
