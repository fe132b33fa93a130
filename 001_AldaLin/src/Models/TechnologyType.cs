/*
 * Pairs a technology name from the server with a local IsChecked flag, kept out of JSON, that
 * announces each change to a selectable list.
 */
using GalaSoft.MvvmLight;
using Newtonsoft.Json;

namespace AldaLin.Models
{
    public class TechnologyType : ObservableObject
    {
        [JsonProperty("technology")]
        public string technology { get; set; }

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
