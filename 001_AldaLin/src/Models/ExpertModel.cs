/*
 * Carries an expert as the experts list returns it and turns the base64 profile picture into an
 * image for binding. Setting ProfileImgData announces both itself and BindedImage, so a picture
 * loaded after the list replaces the default image on screen.
 */
using System;
using System.IO;
using AldaLin.Utility;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace AldaLin.Models
{
    /// <summary>
    /// An expert of the Expert Finder list.
    /// </summary>
    public class ExpertModel : ObservableObject
    {
        [JsonProperty("userId")]
        public string userId { get; set; }

        [JsonProperty("uniqueId")]
        public string uniqueId { get; set; }

        [JsonProperty("userName")]
        public string userName { get; set; }

        [JsonProperty("role")]
        public string role { get; set; }

        [JsonProperty("site")]
        public string site { get; set; }

        string profileImgData;
        /// <summary>
        /// The profile picture as base64 text; it comes after the list, so the picture changes.
        /// </summary>
        [JsonProperty("profileImgData")]
        public string ProfileImgData
        {
            get => profileImgData;
            set
            {
                profileImgData = value;
                RaisePropertyChanged(nameof(ProfileImgData));
                RaisePropertyChanged(nameof(BindedImage));
            }
        }

        [JsonIgnore]
        public ImageSource BindedImage
        {
            get
            {
                // Null or empty data shows the default image and skips decoding.
                if (string.IsNullOrEmpty(ProfileImgData))
                {
                    return GeneralNames.DefaultImage;
                }
                // Backslashes are removed before decoding; text that is still not valid base64
                // makes Convert.FromBase64String throw.
                var bytes = Convert.FromBase64String(ProfileImgData.Replace("\\", ""));
                // The bytes are decoded on each read, and the factory opens a new stream over them
                // each time the image loads.
                return ImageSource.FromStream(() => new MemoryStream(bytes));
            }
        }
    }
}
