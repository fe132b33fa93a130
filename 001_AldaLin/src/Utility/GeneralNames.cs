/*
 * Gathers the app's fixed texts in one static class: screen and dialog labels, alert and error
 * messages, image file names for icons, country names with their codes, and a few short marker
 * values. Every member is a const string, so each use is replaced by the literal when the calling
 * code is compiled, and callers in other assemblies keep the old text until they are rebuilt.
 */
using System.Linq;

namespace AldaLin.Utility
{
    public static class GeneralNames
    {

        /// <summary>
        /// The status labels keep their hyphens and mixed case exactly, so any text compared
        /// against them must match character for character.
        /// </summary>
        public  const string Checkin  = "Checked-IN";
        public  const string Checkedout  = "Checked-Out";
        public  const string PreRequisite  = "Pre-Requisite";
        /// <summary>
        /// Each value joins a field name with a direction word, and the two spell the direction
        /// differently: 'ascending' against 'desc'.
        /// </summary>
        public  const string Ascending  = "userName ascending";
        public  const string Descending  = "userName desc";
        public  const string Survey = "Survey";
        public  const string RequestVisit  = "Request Revisit";
        public  const string Direction  = "Directions";
        public  const string Agenda  = "View Agenda";
        public  const string Info  = "Please Read Below Information Before Your Visit";
        public  const string ContactInfo = "Contact Info";
        public  const string SafetyVideo = "Safety Information";
        public  const string IntroductoryVideo =  "Introductory Information";
        public const string Cancel = "Cancel";
        public const string AppleMaps = "Apple Maps";
        public const string OpenWith = "Open With?";

        public const string GoogleMaps = "Google Maps";
        public const string Yes = "Yes";
        public const string No = "No";
        public const string Ok = "Ok";
        /// <summary>
        /// The value starts with a space, which is part of the string and counts in any comparison;
        /// GiveFeedback below does the same.
        /// </summary>
        public const string SelectPicture = " Select Picture?";

        public const string OpenGallery = "Open Gallery";
        public const string OpenCamera = "Open Camera";
        public  const string Login  = "Login";
        public  const string GiveFeedback  = " Give Feedback";
        public  const string OpenSetting = "Open Settings";

        /// <summary>
        /// These are the menu label texts, and each has a matching icon file constant further down,
        /// for example HomeName with Home and LogoutName with Logout.
        /// </summary>
        public  const string ExpertName  = "Expert Finder";
        public  const string HomeName = "Home";
        public  const string ProductName  = "Products";
        /// <summary>
        /// MyVisits holds label text, while Myvisits below differs only in letter case and holds an
        /// image file name.
        /// </summary>
        public  const string MyVisits  = "My Visits";
        public  const string ChangePassowrdName  = "Change Password";
        public  const string LogoutName  = "Logout";
        /// <summary>
        /// Each country name pairs with a two-letter code in the ISO 3166 style: UnitedStates with
        /// US, and Canada with CA.
        /// </summary>
        public  const string UnitedStates  = "United States";
        public  const string Canada  = "Canada";

        public  const string UnitedStatesCode  = "US";
        public  const string CanadaCode = "CA";

        /// <summary>
        /// These are icon file pairs for the two states of one control, so swapping the values
        /// reverses which image shows for each state.
        /// </summary>
        public const string HidePassword  = "eyepass.png";
        public  const string ShowPassword  = "eye.png";

        /// <summary>
        /// Hollow and filled variants of the heart and star icons, with one file per state.
        /// </summary>
        public  const string HollowHeart  = "WhiteHeartShape.png";
        public  const string HollowStar  = "WhiteStar.png";
        public  const string FilledStar  = "Star.png";
        public  const string FilledHeart  = "HeartShape.png";

        public  const string DownArrow  = "down_arrow.png";
        public  const string UpArrow  = "up_arrow.png";

        public  const string Checked  = "checked.png";
        public  const string UnChecked  = "unchecked.png";
        public  const string Dots = "dot_read.png";

        public  const string DefaultImage  = "expertprofile.png";
        public  const string Home  = "home1.png";
        public  const string Expert  = "expert.png";
        public  const string Products  = "Products.png";
        public  const string Myvisits  = "My_visits.png";
        public  const string ChangePassword  = "Change_Password.png";
        public  const string Logout  = "logout.png";
        public const string CopyrightImg  = "copyright.png";

        public const string resetPasswordAlert = "Password reset email sent!";
        public const string SuccessAlert  = "Success";
        public const string resetPasswordMessage = "An email has been sent to registered email address. Click on the link in the email to reset your password";
        public const string SuccessVisit = "You have completed your visit successfully!";
        public const string ChangePassMessage = "Your password has been changed successfully. Please change your password in every 120 days";
        public const string checkoutconfirm = "Are you sure you want to checkout?";
        public const string logoutconfirm = "Are you sure you want to logout?";
        public const string confirmation = "Confirmation";
        public const string RequestReVisitConfirm  = "Are you sure you want to request for re-visit?";
        public const string ProfilePicSuccess  = "Profile Picture updated successfully";
        public const string NotificationHeader  = "Refreshment Break";
        public const string notificationerror= "You will not receive break notification as you checked in after 2 hours";
        /// <summary>
        /// The two parts wrap a time: msg1 ends with a space and msg2 starts with a period, so msg1
        /// + 4:30 PM + msg2 reads '...ends by 4:30 PM. Refreshments are available at the
        /// Cafeteria.'
        /// </summary>
        public const string notificationmsg1= "Your refreshment break has begun and ends by ";
        public const string notificationmsg2 = ". Refreshments are available at the Cafeteria.";
        public const string Copyright  = "Copyright and Trademark Information";

        public const string CopyrightUsaCanada  = "© 2020 Example Sciences Group, Springfield and/or its affiliates. All rights reserved. Example Sciences US, the Example logo, Example Reagents, Example Filters and product brands(as indicated in our websites) are trademarks of Example Sciences Group, Springfield or its affiliates.Detailed information on trademarks is available via publicly accessible resources.";
        public const string CopyrightRestOfWorld  = "© 2020 Example Sciences Group, Springfield and/or its affiliates. All rights reserved. Example Sciences, the Example logo, Example Reagents, Example Filters and product brands(as indicated in our websites) are trademarks of Example Sciences Group, Springfield or its affiliates.Detailed information on trademarks is available via publicly accessible resources.";
        /// <summary>
        /// Fallback texts for server, login, expired-session and connection failures.
        /// </summary>
        public const string errormsg = "The server is temporarily unable to service your request due to maintenance downtime or capacity problem.Please try again later";
        public const string loginssoerror = "We are unable to log you in at the moment.Try again later";
        public const string changepassworderror = "Session Expired.Please re-login to access the application.";
        public const string internetconnectionerror = "Oops…It seems that the connection to internet is too slow or nonexistent";
        public const string AgendaUpdated = "Visit is updated. Please click again on the Agenda to view the updated information.";
        public const string Information  = "Information";
        public const string warning = "Warning";
        public const string MoreInfoMessage = "Ask your host for more information";
        public const string VideoAlert  = "Video is not available";
        public const string PermissionGallery  = "Allow access to your Photos to upload Profile Picture from your library.";
        public const string PermissionCamera  = "Allow access to your Camera to start taking your Profile Picture.";
        public const string ErrorUploadingPhoto  = "Error Uploading Photo";


        /// <summary>
        /// The value ends with 'code=', so text is appended to it; for example, the prefix plus abc
        /// gives session.html?code=abc.
        /// </summary>
        public const string expertloginsuccessurl  = "session.html?code=";
        public const string AccessDeniedexpert  = "unknown";
        /// <summary>
        /// Favourite flags are kept as the strings 1 and 0, so checks against them are string
        /// comparisons, not bool or int ones.
        /// </summary>
        public const string truefavpoi = "1";
        public const string falsefavpoi = "0";
        public const string pastvideoerrormsgs  = "You cannot watch PreVisit links from Past visit.";


    }
}
