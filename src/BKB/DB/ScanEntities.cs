/*
 * Plain data carriers for scan results. ScanInfo describes a scan kept on this machine, and ScanMy
 * describes an image and text file pair in cloud storage under both relative and full names.
 * TextBookFull holds a textbook joined with its stage-subject and publisher names.
 */
using System;

namespace BKB.DB
{
    /// <summary>
    /// 本地扫描记录
    /// </summary>
    public class ScanInfo
    {
        public string ID { get; set; }
        public string FilePath { get; set; }
        public string OwnerID { get; set; }
        public string WordsLocal { get; set; }
        public DateTime CreateDT { get; set; }
    }

    /// <summary>
    /// 云端的一张扫描图片和它的文字
    /// </summary>
    public class ScanMy
    {
        public string RelativeImageFileName { get; set; }
        public string FullImageFileName { get; set; }
        public string RelativeTxtFileName { get; set; }
        public string FullTxtFileName { get; set; }
        /// <summary>
        /// Kept as a string, unlike ScanInfo.CreateDT, so no date parsing happens here.
        /// </summary>
        public string CreatTime { get; set; }
    }

    /// <summary>
    /// 教材及其学段学科、出版社名称
    /// </summary>
    public class TextBookFull
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string LearningStageSubjectID { get; set; }
        public string LearningStageSubjectName { get; set; }
        public string PublisherID { get; set; }
        public string PublisherName { get; set; }
    }
}
