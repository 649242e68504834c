/*
 * Runs Update against stub server files on disk, checking that stale and missing files are fetched
 * and that cancellation or a failed manifest download leaves a fresh temp folder empty.
 */
using System;
using System.IO;
using Xunit;

namespace VrLauncher
{
    public class UpdateTests
    {
        private static readonly string Server = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/server/"));
        private static readonly string[] Args = { new Uri(Server + "manifest.json").AbsoluteUri };
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        [Fact]
        public void UpdateReplacesStaleAndFetchesMissingFiles()
        {
            string served = File.ReadAllText(Server + "a.txt");
            // Same length as the served file, so only the hash check can mark it stale.
            File.WriteAllText(Path.Combine(folder, "a.txt"), new string('x', served.Length));
            Program.Update(new LauncherForm(), Args, folder);
            Assert.Equal(served, File.ReadAllText(Path.Combine(folder, "a.txt")));
            Assert.Equal(File.ReadAllText(Server + "sub/b.txt"), File.ReadAllText(Path.Combine(folder, "sub/b.txt")));
        }

        [Fact]
        public void CancelledOrFailedUpdateChangesNothing()
        {
            LauncherForm form = new LauncherForm();
            // Set before the call, so the loop breaks before touching any entry.
            form.Cancelled = true;
            Program.Update(form, Args, folder);
            // The manifest download fails here, so the exception is caught before any file is
            // written.
            Program.Update(new LauncherForm(), new string[] { "http://127.0.0.1:9/manifest.json" }, folder);
            Assert.Empty(Directory.GetFileSystemEntries(folder));
        }
    }
}
