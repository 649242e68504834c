/*
 * Shows a launcher window and, once it appears, syncs the working directory to a JSON manifest
 * whose URL is the first argument. Update re-downloads each listed file that is absent or whose
 * length or SHA-256 hash differs from its entry, reports cumulative progress, and closes the form
 * on completion, cancellation or error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace VrLauncher
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            LauncherForm form = new LauncherForm();
            form.Shown += delegate(Object sender, EventArgs e)
            {
                // The sync runs on its own thread, started only after Shown, so the window exists
                // before the worker calls the form.
                new Thread(delegate() { Update(form, args, Environment.CurrentDirectory); }).Start();
            };
            Application.Run(form);
        }

        internal static void Update(LauncherForm form, string[] args, string folder)
        {
            try
            {
                Uri manifest = new Uri(args[0]);
                WebClient web = new WebClient();
                List<Entry> entries = new JavaScriptSerializer().Deserialize<List<Entry>>(web.DownloadString(manifest));
                long total = 0;
                long done = 0;
                foreach (Entry entry in entries)
                {
                    total += entry.S;
                }
                foreach (Entry entry in entries)
                {
                    if (form.Cancelled) break;
                    string path = Path.Combine(folder, entry.P);
                    // Short-circuiting hashes the file only when it exists and its length matches
                    // S.
                    if (!File.Exists(path) || new FileInfo(path).Length != entry.S ||
                        BitConverter.ToString(SHA256.Create().ComputeHash(File.ReadAllBytes(path))).Replace("-", "").ToLower() != entry.H)
                    {
                        form.Say("Загрузка: " + entry.P);
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        // The path is resolved against the manifest URL, so P "sub/b.txt" next to
                        // .../manifest.json gives .../sub/b.txt.
                        web.DownloadFile(new Uri(manifest, entry.P), path);
                    }
                    // Skipped entries count too: with S values 100 and 300, progress reads 0.25
                    // after the first.
                    done += entry.S;
                    form.Progress((double)done / total);
                }
            }
            catch (Exception ex)
            {
                form.Error(ex.Message);
            }
            form.CloseSafe();
        }
    }
}
