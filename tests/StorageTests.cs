using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using MELLETRA.Entity;
using MELLETRA.Utility;
using Microsoft.WindowsAzure.Storage;
using Xunit;

namespace MELLETRA.Tests
{
    [Collection("global")]
    public class StorageTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "storage-" + Guid.NewGuid().ToString("N"));
        private readonly string _student = "S" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public StorageTests()
        {
            Directory.CreateDirectory(_dir);
            TestServer.Use(true);
            Global.currentStudent = new StudentLogin { Student = new StudentEntity { ID = _student } };
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private string LocalFile(string name, string content)
        {
            string path = Path.Combine(_dir, name);
            File.WriteAllText(path, content);
            return path;
        }

        private static int ServerCalls(string route)
        {
            return TestServer.Log().Split('\n').Count(l => l.StartsWith("GET /" + route + " "));
        }

        [Fact]
        public void SasTokensArriveDecryptedAndTheContainerIsFetchedOnce()
        {
            Assert.Contains("sig=", StorageHelper.GetSchoolStorageSAS());
            Assert.Contains("sp=rl", StorageHelper.GetCoreStorageSAS());

            StorageHelper.ClearSchoolStorageSAS();
            int before = ServerCalls("api/v1/storage/container");
            Assert.Equal("school", StorageHelper.storageContainer.SchoolContainerName);
            Assert.Equal("core", StorageHelper.storageContainer.CoreContainerName);
            Assert.Equal(before + 1, ServerCalls("api/v1/storage/container"));

            StorageHelper.ClearSchoolStorageSAS();
            Assert.Equal("devstoreaccount1", StorageHelper.storageContainer.SchoolStorageAccount);
            Assert.Equal(before + 2, ServerCalls("api/v1/storage/container"));
        }

        [Fact]
        public void MyResourceGoesUpComesBackAndIsDeleted()
        {
            string name = _student + "/resources/notes.txt";
            SpaceStorageHelper space = SpaceStorageHelper.Instance;

            Assert.True(space.UpLoadMyResourceBy(name, LocalFile("notes.txt", "第一课 笔记")));
            string back = Path.Combine(_dir, "back.txt");
            Assert.True(space.DownLoadMyResourceBy(name, back));
            Assert.Equal("第一课 笔记", File.ReadAllText(back));
            using (var client = new WebClient())
            {
                Assert.Equal("第一课 笔记", Encoding.UTF8.GetString(client.DownloadData(space.GetMyResourceUrl(name))));
            }
            using (var reader = new StreamReader(space.GetMyResourceStreamBy(name)))
            {
                Assert.Equal("第一课 笔记", reader.ReadToEnd());
            }

            Assert.True(space.DeleteMyResourceBy(name));
            Assert.False(space.DownLoadMyResourceBy(name, back));
            Assert.Null(space.GetMyResourceStreamBy(name));
            Assert.False(space.DeleteMyResourceBy(name));
        }
    }
}
