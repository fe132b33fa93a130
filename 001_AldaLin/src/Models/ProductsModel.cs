/*
 * Wraps a product with its favourite and point of interest flags and derives heart and star
 * pictures from the lower-case isFav and isPoi. Each picture is built on first read and then
 * cached, so changing a flag later leaves the picture as it was; setting the picture property
 * raises the notification that redraws it.
 */
using AldaLin.Utility;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace AldaLin.Models
{
    public class ProductsModel : ObservableObject
    {
        [JsonProperty("product")]
        public Product product { get; set; }

        /// <summary>
        /// "1" when the product is a favourite, "0" otherwise.
        /// </summary>
        [JsonProperty("isFav")]
        public string isFav { get; set; }

        /// <summary>
        /// "1" when the product is a point of interest, "0" otherwise.
        /// </summary>
        [JsonProperty("isPoi")]
        public string isPoi { get; set; }

        ImageSource favPicture;
        [JsonIgnore]
        public ImageSource FavPicture
        {
            // The filled heart needs isFav to equal GeneralNames.truefavpoi; any other value, null
            // included, gives the hollow heart.
            get => favPicture ?? (favPicture = ImageSource.FromFile(isFav == GeneralNames.truefavpoi ? GeneralNames.FilledHeart : GeneralNames.HollowHeart));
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
            // The star follows the same rule from isPoi.
            get => interestPicture ?? (interestPicture = ImageSource.FromFile(isPoi == GeneralNames.truefavpoi ? GeneralNames.FilledStar : GeneralNames.HollowStar));
            set
            {
                interestPicture = value;
                RaisePropertyChanged(nameof(InterestPicture));
            }
        }

        /// <summary>
        /// A local flag for the item's indicator, kept out of JSON and announced on each set.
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
