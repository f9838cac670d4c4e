/*
 * Tests the watch on the scanner's output file. When the configured .jpg is written, a copy lands
 * in a ScanImage folder under the working folder, OnScanImageChanged carries the copy's path, and
 * ScanHelper's ScanState goes from 0 to 1. Each test works in its own GUID-named folder, and
 * Dispose puts back the working folder and the static config.
 */
using System;
using System.IO;
using System.Threading;
using MELLETRA.Profiles;
using MELLETRA.Utility;
using Xunit;

namespace MELLETRA.Tests
{
    [Collection("global")]
    public class ScanWatchTests : IDisposable
    {
        private readonly string _oldDirectory = Environment.CurrentDirectory;
        /// <summary>
        /// A fresh folder per test, so copies left by another run cannot satisfy the checks.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "scanwatch-" + Guid.NewGuid().ToString("N"));

        public ScanWatchTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "scanner"));
            Environment.CurrentDirectory = _root;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _oldDirectory;
            // ScanImageDirectory is static; clearing it keeps this test's path from reaching other
            // tests.
            GlobalConfig.ScanImageDirectory = null;
            Directory.Delete(_root, true);
        }

        private static string WaitForScan(string scanFile, byte[] content)
        {
            string copied = null;
            using (var raised = new ManualResetEventSlim())
            {
                // Set wakes the test that is waiting for the copy's path.
                ScanImageChangedEventHandler handler = (s, path) => { copied = path; raised.Set(); };
                MonitorScanImage.OnScanImageChanged += handler;
                try
                {
                    using (new MonitorScanImage())
                    {
                        Assert.Equal(0, ScanHelper.Instance.ScanState);
                        // Gives the watch time to start before the file is written.
                        Thread.Sleep(300);
                        File.WriteAllBytes(scanFile, content);
                        // Waits at most 10 s; if no event comes, copied stays null.
                        raised.Wait(TimeSpan.FromSeconds(10));
                    }
                }
                finally
                {
                    // The event is static, so the handler is removed even when an assertion
                    // throws.
                    MonitorScanImage.OnScanImageChanged -= handler;
                }
            }
            return copied;
        }

        [Fact]
        public void EachNewWriteOfTheScanImageIsCopiedIntoScanImage()
        {
            // relative to the working folder: the watch counts no separator at index 0
            string scanFile = "scanner/scan.jpg";
            GlobalConfig.ScanImageDirectory = scanFile;

            string copied = WaitForScan(scanFile, new byte[] { 1, 2, 3 });

            Assert.NotNull(copied);
            Assert.Equal(Path.GetFullPath(Path.Combine(_root, "ScanImage")), Path.GetFullPath(Path.GetDirectoryName(copied)));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(copied));
            Assert.Equal(1, ScanHelper.Instance.ScanState);

            string second = WaitForScan(scanFile, new byte[] { 4, 5 });
            // A second write gives a new copy at its own path, not an overwrite of the first.
            Assert.NotEqual(copied, second);
            Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(second));
        }

        [Fact]
        public void AScanFileNotEndingInJpgStartsNoWatch()
        {
            string scanFile = "scanner/scan.png";
            GlobalConfig.ScanImageDirectory = scanFile;

            Assert.Null(WaitForScan(scanFile, new byte[] { 1 }));
            // Not even the copy folder is created.
            Assert.False(Directory.Exists(Path.Combine(_root, "ScanImage")));
        }
    }
}
