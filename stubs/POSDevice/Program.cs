// Stand-in for a POS terminal (a device), not the terminal's own software. It lets the loader and
// its tests run here: it serves a folder of terminal files over FTP on <address>:21, announces
// itself by UDP to 127.0.0.1 on the discovery port, and installs a package stored on it by writing
// the package's version into the version file's SOFTWARE field and removing the package.
// Start: dotnet run --project stubs/POSDevice -- <address> <folder>
using System;
using System.Collections.Generic;
using System.Formats.Tar;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FubarDev.FtpServer;
using FubarDev.FtpServer.AccountManagement.Anonymous;
using FubarDev.FtpServer.FileSystem.DotNet;
using Microsoft.Extensions.DependencyInjection;
using POSLoaderLibrary;

namespace POSDeviceStub
{
    public sealed class Terminal : IDisposable
    {
        private readonly string folder;
        private readonly ServiceProvider services;
        private readonly IFtpServerHost ftpServer;
        private readonly UdpClient announcer;
        private readonly Timer timer;
        private readonly Dictionary<string, long> packageSizes = new Dictionary<string, long>();

        public Terminal(string address, string folder)
        {
            this.folder = Path.GetFullPath(folder);
            var collection = new ServiceCollection();
            collection.Configure<DotNetFileSystemOptions>(opt => opt.RootPath = this.folder);
            collection.Configure<FtpServerOptions>(opt => { opt.ServerAddress = address; opt.Port = LibraryConstants.FTP_PORT; });
            collection.AddFtpServer(builder => builder.UseDotNetFileSystem().EnableAnonymousAuthentication());
            // The terminal takes the loader's anonymous login whatever its password.
            collection.AddSingleton<IAnonymousPasswordValidator, NoValidation>();
            services = collection.BuildServiceProvider();
            ftpServer = services.GetRequiredService<IFtpServerHost>();
            ftpServer.StartAsync(CancellationToken.None).Wait();

            announcer = new UdpClient(new IPEndPoint(IPAddress.Parse(address), 0));
            timer = new Timer(_ => Tick(), null, 0, 1000);
        }

        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: POSDevice <address in 127.0.0.0/8> <folder>");
                return;
            }
            using (new Terminal(args[0], args[1]))
            {
                Console.WriteLine("POS terminal stand-in on " + args[0] + ", serving " + args[1] + "; Ctrl+C ends it.");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>
        /// Every second: announce the terminal and install packages whose upload has finished.
        /// </summary>
        private void Tick()
        {
            try
            {
                announcer.Send(new byte[] { 1 }, 1, new IPEndPoint(IPAddress.Loopback, LibraryConstants.DISCOVERY_PORT));
                foreach (string package in Directory.GetFiles(folder, "*.aac"))
                {
                    long size = new FileInfo(package).Length;
                    // A package whose size changed since the last tick is still arriving.
                    if (packageSizes.TryGetValue(package, out long lastSize) && lastSize == size)
                    {
                        Install(package);
                        packageSizes.Remove(package);
                    }
                    else
                    {
                        packageSizes[package] = size;
                    }
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message);
            }
        }

        /// <summary>
        /// The version comes from the package's first entry, "MV1701.bin" giving "17.01".
        /// </summary>
        private void Install(string package)
        {
            string name;
            using (var reader = new TarReader(File.OpenRead(package)))
            {
                name = Path.GetFileNameWithoutExtension(reader.GetNextEntry().Name);
            }
            string version = name.Substring(2, 2) + "." + name.Substring(4);
            string versionFile = Path.Combine(folder, LibraryConstants.SOFTWARE_VER_FILE);
            File.WriteAllLines(versionFile, File.ReadAllLines(versionFile)
                .Select(line => line.StartsWith(LibraryConstants.SOFTWARE) ? LibraryConstants.SOFTWARE + " " + version : line));
            File.Delete(package);
            Console.WriteLine("Installed " + Path.GetFileName(package) + ": software " + version);
        }

        public void Dispose()
        {
            timer.Dispose();
            announcer.Dispose();
            ftpServer.StopAsync(CancellationToken.None).Wait();
            services.Dispose();
        }
    }
}
