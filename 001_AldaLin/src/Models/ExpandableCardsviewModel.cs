/*
 * Holds a visit card's loaded data and the state of its buttons for binding. The plain
 * auto-properties raise no change notification, while the button texts and the check-in and agenda
 * flags do, so the card updates in place. Setting a flag also announces its background colour,
 * which is worked out from the flag on each read and takes the LightGreen resource of the running
 * application, so that key must be defined.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using Xamarin.Forms;

namespace AldaLin.Models
{
    /// <summary>
    /// A visit card of the home page and of My Visits.
    /// </summary>
    public class ExpandableCardsviewModel : ObservableObject
    {
        public string LabRequestId { get; set; }
        public AddressInfoModel AddressInfo { get; set; }
        public List<VisitInfoModel> VisitInfos { get; set; }
        public List<VideoModel> Videos { get; set; }
        public List<AgendaList> AgendaList { get; set; }
        public AldalinReqPartList User { get; set; }
        /// <summary>
        /// An auto-property: setting it after binding does not refresh the view.
        /// </summary>
        public bool IsPrevistCheckCompleted { get; set; }

        bool mandatoryVideosCompletedStatus;
        /// <summary>
        /// Once the mandatory videos are watched, the agenda opens.
        /// </summary>
        public bool MandatoryVideosCompletedStatus
        {
            get => mandatoryVideosCompletedStatus;
            set
            {
                mandatoryVideosCompletedStatus = value;
                // The notifications come from IsEnabledAgenda; this property raises none of its
                // own, so bind to IsEnabledAgenda to see changes.
                IsEnabledAgenda = value;
            }
        }

        string leftBtnName;
        public string LeftBtnName
        {
            get => leftBtnName;
            set
            {
                leftBtnName = value;
                RaisePropertyChanged(nameof(LeftBtnName));
            }
        }

        string rightBtnName;
        public string RightBtnName
        {
            get => rightBtnName;
            set
            {
                rightBtnName = value;
                RaisePropertyChanged(nameof(RightBtnName));
            }
        }

        bool isCheckedIn;
        public bool IsCheckedIn
        {
            get => isCheckedIn;
            set
            {
                isCheckedIn = value;
                RaisePropertyChanged(nameof(IsCheckedIn));
            }
        }

        bool isEnabledCheckIn;
        public bool IsEnabledCheckIn
        {
            get => isEnabledCheckIn;
            set
            {
                isEnabledCheckIn = value;
                RaisePropertyChanged(nameof(IsEnabledCheckIn));
                // The colour is derived from this flag, so its change must be announced here or
                // the button keeps its old colour.
                RaisePropertyChanged(nameof(CheckInBackgroundColor));
            }
        }

        bool isEnabledAgenda;
        public bool IsEnabledAgenda
        {
            get => isEnabledAgenda;
            set
            {
                isEnabledAgenda = value;
                RaisePropertyChanged(nameof(IsEnabledAgenda));
                // The same reason as for check-in: without this the agenda button keeps its old
                // colour.
                RaisePropertyChanged(nameof(AgendaBackgroundColor));
            }
        }

        /// <summary>
        /// Green while check-in is open, grey otherwise.
        /// </summary>
        public Color CheckInBackgroundColor => IsEnabledCheckIn ? (Color)Application.Current.Resources["LightGreen"] : Color.LightGray;

        /// <summary>
        /// Green while the agenda can be opened, grey otherwise.
        /// </summary>
        public Color AgendaBackgroundColor => IsEnabledAgenda ? (Color)Application.Current.Resources["LightGreen"] : Color.LightGray;
    }
}
