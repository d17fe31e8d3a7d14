/*
 * What a file list entry knows of its picture: the path (a file, or an icon's pack URI for a
 * folder entry).
 */
namespace BELVAVIO.ImageLib
{
    public class ImageInfoData
    {
        /// <summary> ファイルパス </summary>
        public string Path { get; set; }
    }
}
