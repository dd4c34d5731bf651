/*
 * Checks that two upgrade programs download a package from an in-process HTTP server to the exact
 * path LoadingWindow computes inside the client's folder. Each test makes a fresh temporary client
 * folder and starts a PackageServer, which serves the package on a background thread until the
 * using block disposes it. The test then compares the saved path, its bytes and the folder's file
 * count, and deletes the folder afterwards.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Obnelix.Tests
{
    /// <summary>
    /// The upgrade programs download the package through their own plain classes from a local
    /// HttpListener; it must land where DalmeVel.UI's LoadingWindow looks for it at the next start:
    /// the client's folder + the address's last segment (starting with '/').
    /// </summary>
    public class UpgradeDownloadTests
    {
        private const string PackagePath = "/download/ObnelixWindowsClient_Fiscal_Installer.zip";
        /// <summary>
        /// The download must reproduce these bytes exactly; any other content would serve equally
        /// well.
        /// </summary>
        private static readonly byte[] Package = { 0x50, 0x4B, 0x05, 0x06, 1, 2, 3, 4, 5, 6, 7, 8 };

        /// <summary>
        /// Serves Package at PackagePath on 127.0.0.1 at a free port until disposed.
        /// </summary>
        private sealed class PackageServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public readonly string PackageUrl;

            public PackageServer()
            {
                // Binding to port 0 lets the OS choose a free port; the probe is stopped so the
                // HttpListener can take that port.
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                PackageUrl = "http://127.0.0.1:" + port + PackagePath;
                // A background thread keeps the blocking GetContext loop from holding the test
                // process open.
                new Thread(Serve) { IsBackground = true }.Start();
            }

            private void Serve()
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        if (context.Request.Url.AbsolutePath == PackagePath)
                        {
                            context.Response.OutputStream.Write(Package, 0, Package.Length);
                        }
                        else
                        {
                            // Any other path gets an empty 404, so a download that asks for the
                            // wrong path fails instead of saving the package.
                            context.Response.StatusCode = 404;
                        }
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                    // the listener was closed
                }
            }

            public void Dispose()
            {
                // Closing the listener makes the pending GetContext throw, which ends Serve
                // through its catch.
                listener.Close();
            }
        }

        private static string NewClientFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "obnelix-client-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// LoadingWindow's own expression, with the client's folder as its current directory.
        /// </summary>
        private static string WhereLoadingWindowLooks(string clientFolder, string url)
        {
            // The last segment keeps its leading '/', so no separator is added. For example, a url
            // ending in "/download/ObnelixWindowsClient_Fiscal_Installer.zip" gives clientFolder +
            // "/ObnelixWindowsClient_Fiscal_Installer.zip".
            return clientFolder + url.Substring(url.LastIndexOf('/'));
        }

        [Fact]
        public void JalnoVikDownloadsThePackageIntoTheClientsFolder()
        {
            string clientFolder = NewClientFolder();
            using (PackageServer server = new PackageServer())
            {
                // JalnoVik.exe sits in the client's folder, which MainWindow passes.
                string file = JalnoVik.ClientUpgrade.Download(server.PackageUrl, clientFolder);

                // GetFullPath puts both paths in one form, so a mix of '/' and the platform
                // separator still compares equal.
                Assert.Equal(Path.GetFullPath(WhereLoadingWindowLooks(clientFolder, server.PackageUrl)), Path.GetFullPath(file));
                Assert.Equal(Package, File.ReadAllBytes(WhereLoadingWindowLooks(clientFolder, server.PackageUrl)));
                // Exactly one file shows the download left no temporary or partial file beside the
                // package.
                Assert.Single(Directory.GetFiles(clientFolder));
            }
            // This runs only if every assert passed, because a failing assert throws first.
            Directory.Delete(clientFolder, true);
        }

        [Fact]
        public void JalnoVikBackstageDownloadsThePackageIntoTheParentOfUpdateBackgroundReplacingAnOldOne()
        {
            string clientFolder = NewClientFolder();
            // AppDomain.CurrentDomain.BaseDirectory of the background program, with its trailing separator.
            string backstageFolder = Path.Combine(clientFolder, "UpdateBackground") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(backstageFolder);
            using (PackageServer server = new PackageServer())
            {
                string lookedFor = WhereLoadingWindowLooks(clientFolder, server.PackageUrl);
                // An older file at the target path checks that the download overwrites it.
                File.WriteAllText(lookedFor, "an older package");

                JalnoVikBackstage.Service.Utils.DownloadPackage(server.PackageUrl, backstageFolder);

                Assert.Equal(Package, File.ReadAllBytes(lookedFor));
                Assert.Single(Directory.GetFiles(clientFolder));
                // The background program's own folder must stay empty, since the package belongs
                // in its parent.
                Assert.Empty(Directory.GetFiles(backstageFolder));
            }
            Directory.Delete(clientFolder, true);
        }
    }
}
