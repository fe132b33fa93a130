/*
 * Wraps a product with its favourite and point of interest flags and derives the heart and star
 * pictures from them. Each picture is built on its first read and cached, so a later change to
 * IsFav or IsPoi does not change it; setting FavPicture or InterestPicture raises the notification
 * that updates the view.
 */
using AldaLin.Utility;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace AldaLin.Models
{
    /// <summary>
    /// A product of the recommended, favourite and point of interest lists.
    /// </summary>
    public class PEntityModel : ObservableObject
    {
        [JsonProperty("pEntity")]
        public ProductsModel PEntity { get; set; }

        /// <summary>
        /// "1" when the product is a favourite, "0" otherwise.
        /// </summary>
        [JsonProperty("isFav")]
        public string IsFav { get; set; }

        /// <summary>
        /// "1" when the product is a point of interest, "0" otherwise.
        /// </summary>
        [JsonProperty("isPoi")]
        public string IsPoi { get; set; }

        ImageSource favPicture;
        [JsonIgnore]
        public ImageSource FavPicture
        {
            // Only a flag equal to GeneralNames.truefavpoi gives the filled heart; any other
            // value, null included, gives the hollow one.
            get => favPicture ?? (favPicture = ImageSource.FromFile(IsFav == GeneralNames.truefavpoi ? GeneralNames.FilledHeart : GeneralNames.HollowHeart));
            set
            {
                favPicture = value;
                RaisePropertyChanged(nameof(FavPicture));
            }
        }

        ImageSource interestPicture;
        [JsonIgnore]
        public ImageSource InterestPicture
        {
            // The star follows the same rule as the heart, from IsPoi.
            get => interestPicture ?? (interestPicture = ImageSource.FromFile(IsPoi == GeneralNames.truefavpoi ? GeneralNames.FilledStar : GeneralNames.HollowStar));
            set
            {
                interestPicture = value;
                RaisePropertyChanged(nameof(InterestPicture));
            }
        }

        /// <summary>
        /// Shows or hides the item's indicator; it is not serialized and raises a notification on
        /// each set.
        /// </summary>
        bool isVisibleIndicator;
        [JsonIgnore]
        public bool IsVisibleIndicator
        {
            get => isVisibleIndicator;
            set
            {
                isVisibleIndicator = value;
                RaisePropertyChanged(nameof(IsVisibleIndicator));
            }
        }
    }
}
