/*
 * Runs the storage helpers against the Azure development storage account (devstoreaccount1), with
 * SAS tokens fetched through the test server. Each test instance gets its own temp folder and a
 * random student id, set as Global.currentStudent, so blob names never clash between runs. Dispose
 * deletes the folder. The tests cover SAS and container caching, and upload, download, URL, stream
 * and delete for "my" resources. They also cover MD5-based skipping of downloads, reads from the
 * core container, guards against empty names, paged scan listings, and TestHelper's uploads and
 * class list.
 */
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
        /// <summary>
        /// "S" plus eight hex characters from a GUID. Every blob path in these tests starts with
        /// it.
        /// </summary>
        private readonly string _student = "S" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public StorageTests()
        {
            Directory.CreateDirectory(_dir);
            // Use(true) makes the token and container calls below run logged in.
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

        [Fact]
        public void SasTokensArriveDecryptedAndTheContainerIsFetchedOnce()
        {
            // The school token contains sig= and the core token sp=rl, which shows both come back
            // as readable query strings.
            Assert.Contains("sig=", StorageHelper.GetSchoolStorageSAS());
            Assert.Contains("sp=rl", StorageHelper.GetCoreStorageSAS());

            // Clearing the school SAS also drops the cached container info. After one clear,
            // reading three properties costs exactly one container request, and the next clear
            // costs one more. The trailing space in the prefix keeps longer paths out of the
            // count.
            StorageHelper.ClearSchoolStorageSAS();
            int before = TestServer.Requests("GET /api/v1/storage/container ");
            Assert.Equal("school", StorageHelper.storageContainer.SchoolContainerName);
            Assert.Equal("core", StorageHelper.storageContainer.CoreContainerName);
            Assert.Equal(before + 1, TestServer.Requests("GET /api/v1/storage/container "));

            StorageHelper.ClearSchoolStorageSAS();
            Assert.Equal("devstoreaccount1", StorageHelper.storageContainer.SchoolStorageAccount);
            Assert.Equal(before + 2, TestServer.Requests("GET /api/v1/storage/container "));
        }

        [Fact]
        public void MyResourceGoesUpComesBackAndIsDeleted()
        {
            // Names are relative to the school container and start with the student id.
            string name = _student + "/resources/notes.txt";
            SpaceStorageHelper space = SpaceStorageHelper.Instance;

            Assert.True(space.UpLoadMyResourceBy(name, LocalFile("notes.txt", "第一课 笔记")));
            string back = Path.Combine(_dir, "back.txt");
            Assert.True(space.DownLoadMyResourceBy(name, back));
            Assert.Equal("第一课 笔记", File.ReadAllText(back));
            // GetMyResourceUrl returns a URL that downloads with a plain WebClient and no
            // credentials, so read access travels in the URL.
            using (var client = new WebClient())
            {
                Assert.Equal("第一课 笔记", Encoding.UTF8.GetString(client.DownloadData(space.GetMyResourceUrl(name))));
            }
            using (var reader = new StreamReader(space.GetMyResourceStreamBy(name)))
            {
                Assert.Equal("第一课 笔记", reader.ReadToEnd());
            }

            // After the delete each call reports failure in its own way: false for download and
            // for a second delete, null for the stream.
            Assert.True(space.DeleteMyResourceBy(name));
            Assert.False(space.DownLoadMyResourceBy(name, back));
            Assert.Null(space.GetMyResourceStreamBy(name));
            Assert.False(space.DeleteMyResourceBy(name));
        }

        [Fact]
        public void AnUnchangedLocalFileIsNotDownloadedAgain()
        {
            string name = _student + "/resources/paper.txt";
            // DownLoadMyResourceByMD5 creates the cache folder as needed and rewrites the local
            // file only when its MD5 differs from the blob's. An identical file therefore keeps
            // its old write time, changed content is replaced, and a missing blob gives false.
            Assert.True(SpaceStorageHelper.Instance.UpLoadMyResourceImageFileBy(name, LocalFile("up.txt", "试卷")));
            string local = Path.Combine(_dir, "cache", "paper.txt");

            Assert.True(SpaceStorageHelper.Instance.DownLoadMyResourceByMD5(name, local));
            Assert.Equal("试卷", File.ReadAllText(local));
            File.SetLastWriteTime(local, new DateTime(2001, 1, 1));
            Assert.True(SpaceStorageHelper.Instance.DownLoadMyResourceByMD5(name, local));
            Assert.Equal(2001, File.GetLastWriteTime(local).Year);

            File.WriteAllText(local, "旧试卷");
            Assert.True(SpaceStorageHelper.Instance.DownLoadMyResourceByMD5(name, local));
            Assert.Equal("试卷", File.ReadAllText(local));
            Assert.False(SpaceStorageHelper.Instance.DownLoadMyResourceByMD5(_student + "/resources/none.txt", local));
        }

        [Fact]
        public void CoreResourcesAreReadWithTheCoreToken()
        {
            // The core blob is written directly through the development account, and the helpers
            // then read it with the core SAS.
            var core = CloudStorageAccount.DevelopmentStorageAccount.CreateCloudBlobClient().GetContainerReference("core");
            core.GetBlockBlobReference(_student + "/lesson.txt").UploadText("课件");
            string name = _student + "/lesson.txt";
            SpaceStorageHelper space = SpaceStorageHelper.Instance;

            string local = Path.Combine(_dir, "lesson.txt");
            Assert.True(space.DownLoadCloudResourceBy(name, local));
            Assert.Equal("课件", File.ReadAllText(local));
            Assert.True(space.DownLoadCloudResourceByMD5(name, Path.Combine(_dir, "md5", "lesson.txt")));
            using (var reader = new StreamReader(space.GetCloudResourceStreamBy(name)))
            {
                Assert.Equal("课件", reader.ReadToEnd());
            }
            // URLs place the name under /core/, followed by a query string.
            Assert.Contains("/core/" + name + "?", space.GetCloudResourceUrl(name));
            Assert.Contains("\"Token\":\"sv=", space.getCloudToken());
            // getCloudFullName rewrites a relative img src into the core URL.
            // getFileNameReplaceFullName resolves a bare file name in the school container and
            // appends a token.
            Assert.Contains("<img src=\"" + space.GetCloudResourceUrl(name).Split('?')[0], space.getCloudFullName("<p><img src=\"" + name + "\"></p>"));
            Assert.StartsWith("<img src=\"http://localhost:10000/devstoreaccount1/school/a.png?", space.getFileNameReplaceFullName("<img src=\"a.png\">"));
        }

        [Fact]
        public void EmptyNamesAnswerFalseEmptyOrNull()
        {
            SpaceStorageHelper space = SpaceStorageHelper.Instance;
            ScanStorageHelper scans = ScanStorageHelper.Instance;

            // Each guard returns without touching storage: empty or null names and empty content
            // give false, an empty string or null.
            Assert.False(space.UpLoadMyResourceBy("", "x"));
            Assert.False(space.UpLoadImageStream("a.png", null));
            Assert.False(space.DeleteMyResourceBy(null));
            Assert.Equal("", space.GetMyResourceUrl(""));
            Assert.Null(space.GetMyResourceStreamBy(""));
            Assert.Equal("", space.getFileNameReplaceFullName(""));
            // HTML without an img tag comes back unchanged.
            Assert.Equal("<p>no image</p>", space.getCloudFullName("<p>no image</p>"));
            Assert.False(scans.UpLoadImageAndTextBy("", "x", "t", "c"));
            Assert.False(scans.UpLoadTextBy("a.txt", ""));
            Assert.Equal("", scans.GetNewFileNameBy("a", ""));
            Assert.Null(scans.GetImageStreamBy(null));
        }

        [Fact]
        public void ScansArePagedUntilTheEndAndDeletedWithTheirText()
        {
            ScanStorageHelper scans = ScanStorageHelper.Instance;
            string image = Path.Combine(_dir, "scan.png");
            // A small fixed byte array serves as the image content. Only its bytes are compared
            // later.
            File.WriteAllBytes(image, new byte[] { 137, 80, 78, 71 });
            // Six scans, each with a text file beside it, all under the student's scanimages
            // folder.
            for (int i = 1; i <= 6; i++)
            {
                Assert.True(scans.UpLoadImageAndTextBy("p" + i + ".png", image, "p" + i + ".txt", "第" + i + "题"));
            }

            // Pages hold five entries by default: page 1 gives p1 to p5, page 2 only p6, page 3
            // nothing. Passing a second argument changes the paging, and (4, 2) yields p2 and p3.
            var page1 = scans.GetMyScanImagesPageBy(1);
            Assert.Equal(5, page1.Count);
            Assert.Equal(_student + "/scanimages/p1.png", page1[0].RelativeImageFileName);
            Assert.Equal(_student + "/scanimages/p1.txt", page1[0].RelativeTxtFileName);
            Assert.StartsWith("扫描时间：", page1[0].CreatTime);
            Assert.Equal(new[] { "p6.png" }, scans.GetMyScanImagesPageBy(2).Select(s => Path.GetFileName(s.RelativeImageFileName)));
            Assert.Empty(scans.GetMyScanImagesPageBy(3));
            Assert.Equal(new[] { "p2.png", "p3.png" }, scans.GetMyScanImagesPageBy(4, 2).Select(s => Path.GetFileName(s.RelativeImageFileName)));

            using (var text = new StreamReader(scans.GetImageStreamBy(page1[0].FullTxtFileName)))
            {
                Assert.Equal("第1题", text.ReadToEnd());
            }
            // GetNewFileNameBy builds the same relative name the listing reports, so UpLoadTextBy
            // overwrites p1's text in place.
            string txtName = scans.GetNewFileNameBy("p1", "txt");
            Assert.Equal(page1[0].RelativeTxtFileName, txtName);
            Assert.True(scans.UpLoadTextBy(txtName, "第1题（改）"));
            using (var text = new StreamReader(scans.GetRelativeImageNameStreamBy(txtName)))
            {
                Assert.Equal("第1题（改）", text.ReadToEnd());
            }
            string local = Path.Combine(_dir, "back.png");
            Assert.True(scans.DownLoadImageFileBy(page1[1].RelativeImageFileName, local));
            // DownLoadMyImageFile accepts the full URL with its query removed. Both downloads
            // reproduce the original bytes.
            Assert.True(scans.DownLoadMyImageFile(scans.GetImageUrl(page1[1].RelativeImageFileName).Split('?')[0], local));
            Assert.Equal(File.ReadAllBytes(image), File.ReadAllBytes(local));

            // DeleteImageAndTxtBy takes full URLs without the query, and afterwards the text
            // stream is null. Deleting p2's image by its relative name as well leaves 6 − 2 = 4
            // scans on page 1.
            Assert.True(scans.DeleteImageAndTxtBy(page1[0].FullImageFileName.Split('?')[0], page1[0].FullTxtFileName.Split('?')[0]));
            Assert.Null(scans.GetRelativeImageNameStreamBy(txtName));
            Assert.True(scans.DeleteImageFileBy(page1[1].RelativeImageFileName));
            Assert.False(scans.DownLoadImageFileBy(page1[1].RelativeImageFileName, local));
            Assert.Equal(4, scans.GetMyScanImagesPageBy(1).Count);
        }

        [Fact]
        public void TestHelperUploadsByExtensionAndFetchesClassesAndTokens()
        {
            // updatefile stores both files under the student's resources prefix. The listing is
            // recursive, so a blob in a subfolder counts too, and exactly one of each extension
            // must be there.
            Assert.True(TestHelper.updatefile(LocalFile("photo.png", "png")));
            Assert.True(TestHelper.updatefile(LocalFile("notes.doc", "doc")));
            var blobs = CloudStorageAccount.DevelopmentStorageAccount.CreateCloudBlobClient().GetContainerReference("school")
                .ListBlobs(_student + "/resources/", true).Select(b => Path.GetExtension(b.Uri.AbsolutePath)).OrderBy(e => e);
            Assert.Equal(new[] { ".doc", ".png" }, blobs);

            Assert.Contains("sp=rl", TestHelper.GetCoreStorageSAS());
            // The school token allows more operations than the core token's rl.
            Assert.Contains("sp=racwdl", TestHelper.GetSchoolStorageSAS());
            Assert.Contains("\"SchoolContainerName\":\"school\"", TestHelper.GetStorageContainer().Content);

            // Cleared first, so the class names must come from getMyClass.
            Global.joinClasses = null;
            TestHelper.getMyClass();
            Assert.Equal(new[] { "七年级一班", "数学兴趣班" }, Global.joinClasses.Select(c => c.ClassName));
        }
    }
}
