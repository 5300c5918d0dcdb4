/*
 * Runs Form1's update check against a local HTTP server that serves the files in stubs/update,
 * answering each message box and comparing its text. One case finds a newer release and downloads
 * the installer into the temp folder. The other covers an equal version, a reply that is not a
 * release list, and no server at all. The download result lives in static fenrinixGlobals fields,
 * so the test that sets them deletes the file and resets them afterwards.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace FloLink.Tests
{
    public class UpdateTests
    {
        /// <summary>
        /// Five levels up from the test output folder, then stubs/update.
        /// </summary>
        private static readonly string updateFolder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/update"));

        /// <summary>Serves the update stand-in's files where the resources point, as its README command does.</summary>
        private static HttpListener Serve(string releases = null)
        {
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:8765/");
            server.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // GetContext throws once Close stops the listener, which ends the loop
                        // through the empty catch.
                        HttpListenerContext context = server.GetContext();
                        string name = context.Request.Url.AbsolutePath.TrimStart('/');
                        // When releases is given, releases.xml comes from that string; every other
                        // path, and releases.xml otherwise, is read from updateFolder.
                        byte[] body = releases != null && name == "releases.xml" ? System.Text.Encoding.UTF8.GetBytes(releases) : File.ReadAllBytes(Path.Combine(updateFolder, name));
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            return server;
        }

        private static string Check(params Action<Form>[] answers)
        {
            string shown = null;
            Ui.Run(() =>
            {
                using (Form1 form = new Form1())
                    shown = string.Join("|", Ui.Answering(() => Ui.Call(form, "helpUpdateMenuItem_Click", null, EventArgs.Empty), answers));
            });
            return shown;
        }

        [Fact]
        public void NewVersionIsDownloadedForInstallOnClose()
        {
            HttpListener server = Serve();
            try
            {
                // Yes accepts the offered download.
                string shown = Check(Ui.Reply(DialogResult.Yes));
                Assert.StartsWith("A new version of FloLink (1.3.0.0) is available.", shown);
                Assert.True(fenrinixGlobals.updateReadyForInstall);
                Assert.Equal(File.ReadAllBytes(Path.Combine(updateFolder, "FloLinkSetup.exe")), File.ReadAllBytes(fenrinixGlobals.updateFilePath));
                Assert.StartsWith(Path.GetTempPath(), fenrinixGlobals.updateFilePath);
            }
            finally
            {
                server.Close();
                // The reset means later tests see no pending install and no leftover temp file.
                if (fenrinixGlobals.updateFilePath != null)
                    File.Delete(fenrinixGlobals.updateFilePath);
                fenrinixGlobals.updateReadyForInstall = false;
                fenrinixGlobals.updateFilePath = null;
            }
        }

        [Fact]
        public void SameVersionIsUpToDateAndABadListOrNoServerCannotBeChecked()
        {
            // Serving the app's own file version means the check finds nothing newer.
            string version = System.Diagnostics.FileVersionInfo.GetVersionInfo(typeof(Form1).Assembly.Location).FileVersion;
            HttpListener server = Serve("<releases><update type='standard'><version>" + version + "</version><dlpath>x</dlpath></update></releases>");
            try
            {
                Assert.Equal("FloLink is already up to date.", Check(Ui.Reply(DialogResult.OK)));
            }
            finally
            {
                server.Close();
            }
            // An HTML page in place of the release list must fail the check and leave no
            // fenrinix_upd.xml in the temp folder.
            server = Serve("<html><body>Not Found");
            try
            {
                Assert.StartsWith("Update check failed.", Check(Ui.Reply(DialogResult.OK)));
                Assert.False(File.Exists(Path.GetTempPath() + "fenrinix_upd.xml"));
            }
            finally
            {
                server.Close();
            }
            // The server is closed by now, so nothing answers on the port.
            Assert.StartsWith("Unable to check for updates.", Check(Ui.Reply(DialogResult.OK)));
            Assert.False(fenrinixGlobals.updateReadyForInstall);
        }
    }
}
