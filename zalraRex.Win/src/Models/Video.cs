/*
 * Plain data holder for one video: file name and URL, thumbnail URL, image ID, caption and sort
 * order.
 */
namespace zalraRex.Models
{
    public class Video
    {

        public string VideoFileName { get; set; }
        public string VideoFileURL { get; set; }
        public string VideoThumbnailImageUrl { get; set; }
        public long ImageID { get; set; }
        public string Caption { get; set; }
        public int SortOrder { get; set; }
    }
}
