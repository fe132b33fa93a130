/*
 * Pairs a segment name from the server with a local IsChecked flag, kept out of JSON, that
 * announces each change to a selectable list.
 */
using GalaSoft.MvvmLight;
using Newtonsoft.Json;

namespace AldaLin.Models
{
    public class SegmentType : ObservableObject
    {
        [JsonProperty("segment")]
        public string segment { get; set; }

        bool isChecked;
        [JsonIgnore]
        public bool IsChecked
        {
            get => isChecked;
            set
            {
                isChecked = value;
                RaisePropertyChanged(nameof(IsChecked));
            }
        }
    }
}
