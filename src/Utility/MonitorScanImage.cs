/*
 * Watches one configured scan-image file. Each time that file is created or written, it waits
 * until the file can be opened exclusively, copies it into a local scan folder under a time-based
 * name, and raises the static OnScanImageChanged event with the copy's path. The constructor
 * splits GlobalConfig.ScanImageDirectory into the watcher's folder and file-name filter. It
 * returns without watching if the setting is empty or the folder is missing.
 * ScanHelper.Instance.ScanState is set to 0 on construction and to 1 once a copy starts. Dispose
 * stops and releases the watcher.
 */
using System;
using System.IO;
using System.Threading;
using BKB.Utility;
using MELLETRA.Resources;
using MELLETRA.Profiles;

namespace MELLETRA.Utility
{
    public class MonitorScanImage : IDisposable
    {
        private string _scanImagePath;
        private FileSystemWatcher _fileSystemWatcher = new FileSystemWatcher();

        /// <summary>
        /// The event is static, so its subscribers hear copies made by every instance.
        /// </summary>
        public static event ScanImageChangedEventHandler OnScanImageChanged;

        public MonitorScanImage()
        {
            // With no setting, the watcher never gets a path or is enabled, and ExistMouse and
            // ScanState stay untouched.
            if (string.IsNullOrEmpty(GlobalConfig.ScanImageDirectory))
                return;

            Global.ExistMouse = true;
            ScanHelper.Instance.ScanState = 0;

            _scanImagePath =  string.Format(Config.Local_ScanImage, Environment.CurrentDirectory);
            string path = GetStringPath(GlobalConfig.ScanImageDirectory);
            string _sourceFileName = GetStringFileName(GlobalConfig.ScanImageDirectory);
            // A configured path not ending in "jpg", or naming no folder that exists, starts no watch:
            // FileSystemWatcher rejects such a Path.
            if (!Directory.Exists(path))
                return;
            _fileSystemWatcher.Path = path;
            _fileSystemWatcher.Filter = _sourceFileName;

            _fileSystemWatcher.Changed += new FileSystemEventHandler(_fileSystemWatcher_Changed);
            _fileSystemWatcher.Created += new FileSystemEventHandler(_fileSystemWatcher_Created);
            _fileSystemWatcher.NotifyFilter = NotifyFilters.LastWrite;

            _fileSystemWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Example: "C:\\scan\\a.jpg" gives "C:\\scan\\" and "scan/a.jpg" gives "scan/". The check
        /// is case-sensitive, so "A.JPG" gives "". A name with no separator after index 0, such as
        /// "a.jpg", is returned whole.
        /// </summary>
        private string GetStringPath(string stringPath)
        {
            try
            {
                if (stringPath.EndsWith("jpg"))
                {
                    if (stringPath.IndexOf("\\") > 0)
                    {
                        stringPath = stringPath.Substring(0, stringPath.LastIndexOf("\\") + 1);
                    }
                    else if (stringPath.IndexOf("/") > 0)
                    {
                        stringPath = stringPath.Substring(0, stringPath.LastIndexOf("/") + 1);
                    }
                }
                else
                {
                    return "";
                }
                return stringPath;
            }
            catch (Exception e)
            {
                NLogHelper.Error(e.Message);
                return "";
            }
        }

        /// <summary>
        /// Example: "C:\\scan\\a.jpg" gives "a.jpg". Input with no separator is returned unchanged,
        /// since it is already a bare file name.
        /// </summary>
        private string GetStringFileName(string stringPath)
        {
            try
            {
                if (stringPath.EndsWith("jpg"))
                {
                    if (stringPath.IndexOf("\\") > 0)
                    {
                        stringPath = System.IO.Path.GetFileName(stringPath);
                    }
                    else if (stringPath.IndexOf("/") > 0)
                    {
                        stringPath = System.IO.Path.GetFileName(stringPath);
                    }
                }
                else
                {
                    return "";
                }
                return stringPath;
            }
            catch (Exception e)
            {
                NLogHelper.Error(e.Message);
                return "";
            }
        }

        private void _fileSystemWatcher_Created(object sender, FileSystemEventArgs e)
        {
            // Raising is paused during the copy, so writes made meanwhile start no nested copy.
            // Events in that window are dropped.
            _fileSystemWatcher.EnableRaisingEvents = false;
            CopyScanImage(e.FullPath);
            _fileSystemWatcher.EnableRaisingEvents = true;
        }
        private void _fileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            _fileSystemWatcher.EnableRaisingEvents = false;
            CopyScanImage(e.FullPath);
            _fileSystemWatcher.EnableRaisingEvents = true;
        }


        private void CopyScanImage(string fullPath)
        {
            try
            {
                // Creates the target folder if needed. If creation fails, it returns before
                // ScanState becomes 1.
                if (!PathOperationHelper.IsExistedBy(_scanImagePath) && !PathOperationHelper.CreatePathWith(_scanImagePath))
                    return;
                ScanHelper.Instance.ScanState = 1;
                // Polls every 300 ms with no time limit for as long as the file exists and stays
                // locked. If the file is deleted, it returns with ScanState still 1.
                while (!IsFileReady(fullPath))
                {
                    if (!File.Exists(fullPath))
                        return;
                    Thread.Sleep(300);
                }
                string NewScanImage = string.Format(Config.Local_ImageName, _scanImagePath, IDHelper.GetTimeString());
                // Copies from the configured path, which names the same file the watcher filters
                // on.
                FileOperationHelper.CopyFileWith(GlobalConfig.ScanImageDirectory, NewScanImage);

                NLogHelper.Info("扫描完成。");
                if (OnScanImageChanged != null)
                    OnScanImageChanged(this, NewScanImage);
            }
            catch (Exception e)
            {
                NLogHelper.Error(e.Message);
            }
        }

        /// <summary>
        /// Ready means an exclusive read-write open succeeds. Only IOException yields false, and it
        /// is logged on each poll. Other errors, and the ArgumentNullException for an empty name,
        /// reach CopyScanImage's catch.
        /// </summary>
        private bool IsFileReady(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException();
            FileInfo file = new FileInfo(fileName);
            FileStream stream = null;
            try
            {
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                return true;
            }
            catch (IOException e)
            {
                NLogHelper.Error(e.Message);
                return false;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }


        public void Dispose()
        {
            if (_fileSystemWatcher != null)
            {
                // Raising is turned off before disposal, so no handler starts a new copy while the
                // watcher is being released.
                _fileSystemWatcher.EnableRaisingEvents = false;
                _fileSystemWatcher.Dispose();
            }
        }
    }
}
