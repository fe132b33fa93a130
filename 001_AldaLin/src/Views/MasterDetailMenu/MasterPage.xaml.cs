/*
 * Shows the side menu and the signed-in user's profile card, and lets the user replace the profile
 * picture. The constructor takes the menu view model from App.Locator, loads the menu and attaches
 * the page as its view. Each appearance refills the card from UserContext before the view model
 * loads the profile. Tapping the picture leads to a gallery or camera path. Each path checks
 * permissions, gets a photo into the shared _mediaFile field, uploads it through ProfilePicService
 * and, on success, shows that file as the new picture.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using AldaLin.AppServices;
using AldaLin.DataLayer.Services;
using AldaLin.Interfaces;
using AldaLin.ViewModels;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin.Views.MasterDetailMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPage : ContentPage, AldaLinMasterDetailPageMasterViewModel.IMLabMasterDetailPageMasterView
    {
        /// <summary>
        /// Created once in the constructor and shared by the gallery and camera upload paths.
        /// </summary>
        ProfilePicService profilePicService;
        private AldaLinMasterDetailPageMasterViewModel masterViewModel;
        public MasterPage()
        {
            InitializeComponent();
            // Effect.Resolve looks the effect up by its registered "group.name" string and adds it
            // to the menu list.
            lstMenu.Effects.Add(Effect.Resolve("AldaLin.ListViewHighlightEffect"));
            // The view model comes from App.Locator rather than being created here.
            this.masterViewModel = App.Locator.Menu;
            this.BindingContext = masterViewModel;
            // The menu is loaded before the page attaches itself as the view, and GetPicture later
            // binds MenuList as the list's items.
            this.masterViewModel.GetMenu();
            this.masterViewModel.Attach(this);
            profilePicService = new ProfilePicService();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // GetPicture runs synchronously on data UserContext already holds, and only then is
            // the profile load awaited.
            GetPicture();
            await this.masterViewModel.LoadUserProfileAsync();
        }
        public void GetPicture()
        {
            // The items source is reassigned on every appearance, not only once.
            this.lstMenu.ItemsSource = this.masterViewModel.MenuList;
           
            // Expert and ordinary users come from different UserContext getters, whose objects use
            // different property names for the same fields.
            if (UserContext.Instance.GetIsExpert() == true)
            {
                var objUser = UserContext.Instance.GetExpertUeserDetail();
                if (objUser != null)
                {
                    if (!String.IsNullOrEmpty(objUser.ProfileImgData))
                    {
                        // Backslashes are stripped before Base64 decoding, so "ab\/cd" decodes as
                        // "ab/cd". Convert.FromBase64String throws FormatException on malformed
                        // input, and nothing here catches it.
                        var imageByteString = System.Convert.FromBase64String(objUser.ProfileImgData.Replace("\\", ""));
                        // The bytes are decoded once, and the stream factory wraps that same array
                        // in a new MemoryStream each time the image asks for a stream.
                        this.imgProfilePic.Source = ImageSource.FromStream(() => new MemoryStream(imageByteString));
                    }
                    else
                    {
                        // Null or empty image data falls back to the bundled image asset.
                        this.imgProfilePic.Source = "expertprofile.png";
                    }
                    this.lblUserName.Text = objUser.Name;
                    this.lblmail.Text = objUser.Email;
                    // A null phone number is shown as empty text.
                    this.lblContect.Text = objUser.PhoneNo != null ? objUser.PhoneNo : "";

                }
            }
            else
            {
                var objUser = UserContext.Instance.GetUeserDetail();
                if (objUser != null)
                {
                
                    if (!String.IsNullOrEmpty(objUser.profileImgData))
                    {
                        var imageByteString = System.Convert.FromBase64String(objUser.profileImgData.Replace("\\", ""));
                        this.imgProfilePic.Source = ImageSource.FromStream(() => new MemoryStream(imageByteString));
                    }
                    else
                    {
                        this.imgProfilePic.Source = "expertprofile.png";
                    }
                    this.lblUserName.Text = objUser.userName;
                    this.lblmail.Text = objUser.emailId;
                    this.lblContect.Text = objUser.phoneNo;
                }
            }
        }

        private string URL { get; set; }

        /// <summary>
        /// The handler is async void, so any exception from the awaited calls goes to the UI
        /// synchronization context. Any other action sheet result, including null, matches no case
        /// and does nothing.
        /// </summary>
        public async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await CrossMedia.Current.Initialize();
            string sel = await this.DisplayActionSheet(" Select Picture?",
                "Cancel", null, "Open Gallery", "Open Camera");
            switch (sel)
            {
                case "Cancel":
                    break;
                case "Open Gallery":
                    await UploadPictureFromGallaryAsync();
                    break;
                case "Open Camera":
                    await OpenCameraAsync();
                    break;
            }
        }

        public async Task UploadPictureFromGallaryAsync()
        {

            // Photos and storage-write access must both end up granted. If either is refused, an
            // alert offers to open the app settings and the method stops without picking.
            if (await this.CheckAndRequestPermissionAsync(new Permissions.Photos()) != PermissionStatus.Granted)
            {
              
                if (await DisplayAlert("", "Allow access to your Photos to upload Profile Picture from your library.", "Open Settings", "Cancel"))
                {
                    DependencyService.Get<IAppSettingsHelper>().OpenAppSettings();

                }
                return;
            }
            if (await this.CheckAndRequestPermissionAsync(new Permissions.StorageWrite()) != PermissionStatus.Granted)
            {

                if (await DisplayAlert("", "Allow access to your Photos to upload Profile Picture from your library.", "Open Settings", "Cancel"))
                {
                    DependencyService.Get<IAppSettingsHelper>().OpenAppSettings();

                }
                return;
            }

            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await DisplayAlert("Error", "This is not support on your device.", "OK");
                return;
            }

            // PhotoSize.Small has the media plugin scale the picked image down before it is
            // returned.
            _mediaFile = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                PhotoSize = PhotoSize.Small,
                
            });

            // The picker returns null when the user cancels, and then nothing is uploaded.
            if (_mediaFile == null)
                return;
            indicator.IsRunning = true;
            indicator.IsVisible = true;
            // The activity indicator stays visible while the upload is awaited and is hidden again
            // on both outcomes.
            bool success = await profilePicService.UploadProfilePic(_mediaFile);
            this.masterViewModel.HideIndicater();
            if (success)
            {
                // The factory reads _mediaFile when the image requests its stream, so it uses
                // whatever file the field holds at that time.
                this.imgProfilePic.Source = ImageSource.FromStream(() =>
                {
                    return _mediaFile.GetStream();
                });
                indicator.IsRunning = false;
                indicator.IsVisible = false;
                await DisplayAlert("Success", "Profile Picture updated successfully", "Ok");
            }
            else
            {
                indicator.IsRunning = false;
                indicator.IsVisible = false;
                await DisplayAlert("", "Error Uploading Photo", "Ok");
            }
        }

        private MediaFile _mediaFile;

        /// <summary>
        /// Checks the current status first and asks the user only when access is not already
        /// granted. The status after any request is returned, so a refusal comes back as a value
        /// rather than an exception.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestPermissionAsync<T>(T permission)
     where T : Permissions.BasePermission
        {
            var status = await permission.CheckStatusAsync();
            if (status != PermissionStatus.Granted)
            {
                status = await permission.RequestAsync();
            }
            return status;
        }

        public async Task OpenCameraAsync()
        {
            // Without camera access, the same settings prompt is offered and the method stops.
            if (await this.CheckAndRequestPermissionAsync(new Permissions.Camera()) != PermissionStatus.Granted)
            {

                if (await DisplayAlert("", "Allow access to your Camera to start taking your Profile Picture.", "Open Settings", "Cancel"))
                {
                    DependencyService.Get<IAppSettingsHelper>().OpenAppSettings();

                }
                return;
            }
            await CrossMedia.Current.Initialize();

            // Both the hardware check and the capture-support check must pass before a photo can
            // be taken.
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DisplayAlert("No Camera", "(No Camera available.)", "OK");
                return;
            }

            // The captured photo is saved under the given directory and file name in the app's
            // storage.
            _mediaFile = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
            {
                Directory = "Sample",
                Name = "myImage.png",
                PhotoSize = PhotoSize.Small,
             
            });


            // On tablets the menu is set to show again after the camera returns. This runs before
            // the null check, so it also happens when the capture is cancelled.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                ((MasterDetail)this.Parent).IsPresented = true;
            }

            if (_mediaFile == null)
                return;
            indicator.IsRunning = true;
            indicator.IsVisible = true;
            // This upload and the code that follows are the same as in the gallery path.
            bool success = await profilePicService.UploadProfilePic(_mediaFile);
            this.masterViewModel.HideIndicater();
            if (success)
            {
                this.imgProfilePic.Source = ImageSource.FromStream(() =>
                {
                    return _mediaFile.GetStream();
                });
                indicator.IsRunning = false;
                indicator.IsVisible = false;
                await DisplayAlert("Success", "Profile Picture updated successfully", "Ok");
            }
            else
            {
                indicator.IsRunning = false;
                indicator.IsVisible = false;
                await DisplayAlert("", "Error Uploading Photo", "Ok");
            }


        }
    }
}
