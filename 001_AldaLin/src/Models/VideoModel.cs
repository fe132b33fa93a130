using AldaLin.Utility;
using GalaSoft.MvvmLight;
using Xamarin.Forms;

namespace AldaLin.Models
{
    /// <summary>
    /// A video to watch before a visit, or the line of text that closes the list.
    /// </summary>
    public class VideoModel : ObservableObject
    {
        public string VideoId { get; set; }
        public string url { get; set; }
        public string Name { get; set; }
        public bool IsMandatory { get; set; }

        /// <summary>
        /// "Complete" once the video was watched.
        /// </summary>
        public string VideoStatus { get; set; }

        string picture;
        /// <summary>
        /// The check mark: checked once the video was watched.
        /// </summary>
        public string Picture
        {
            get => picture ?? (VideoStatus == AldaLin.Utility.VideoStatus.Complete.ToString() ? GeneralNames.Checked : GeneralNames.UnChecked);
            set
            {
                picture = value;
                RaisePropertyChanged(nameof(Picture));
            }
        }

        public Color IsVisibleBoxView { get; set; } = Color.LightGray;
    }
}
