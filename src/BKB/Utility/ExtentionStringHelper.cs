/*
 * Sorts a file extension into image or other. The extension is lowercased first, so "JPG" counts
 * as an image, while a leading dot as in ".jpg" falls to OTHER.
 */
namespace BKB.Utility
{
    /// <summary>
    /// 文件类型
    /// </summary>
    public enum Extension
    {
        OTHER,
        IMAGE
    }

    /// <summary>
    /// 由扩展名（不带点）判断文件类型
    /// </summary>
    public class ExtentionStringHelper
    {
        public static Extension GetExtensionByFileExtention(string extNoDot)
        {
            // A null extension throws NullReferenceException from ToLower.
            switch (extNoDot.ToLower())
            {
                case "jpg":
                case "jpeg":
                case "png":
                case "gif":
                case "bmp":
                    return Extension.IMAGE;
                default:
                    return Extension.OTHER;
            }
        }
    }
}
