/*
 * Builds the side menu for the master-detail shell and loads the signed-in user's profile. The
 * view registers itself through Attach. GetMenu then fills MenuList with one of two fixed
 * six-entry menus, chosen by the expert flag in UserContext. LoadUserProfileAsync refreshes the
 * stored user detail for non-experts and then asks the view to load the profile picture.
 */
using AldaLin.AppServices;
using AldaLin.DataLayer.Services;
using AldaLin.Models;
using AldaLin.ViewModels.Base;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;


namespace AldaLin.ViewModels
{
    public class AldaLinMasterDetailPageMasterViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by Attach. LoadUserProfileAsync calls through it, so Attach must run before that
        /// method.
        /// </summary>
        IMLabMasterDetailPageMasterView View;
        ObservableCollection<MenuModel> menuList;
        LoginServices loginServices;
        LogoutService logoutService;
        public void Attach(IMLabMasterDetailPageMasterView view)
        {
            View = view;
        }
        /// <summary>
        /// Replacing the whole collection raises the change notification, so the bound menu rebinds
        /// each time GetMenu runs.
        /// </summary>
        public ObservableCollection<MenuModel> MenuList
        {
            get => menuList;
            set
            {
                menuList = value;
                RaisePropertyChanged(nameof(MenuList));
            }
        }

        public AldaLinMasterDetailPageMasterViewModel()
        {
        }
        public void GetMenu()
        {
            // Experts get Expert Finder and no Change Password. Other users get Change Password
            // instead, and see Products and My Visits at 0.3 opacity. Colours are looked up by key
            // in Application.Current.Resources, so each key must exist there.
            if (UserContext.Instance.GetIsExpert())
            {
                MenuList = new ObservableCollection<MenuModel>
                {
                    new MenuModel{Name="Home", Icon="home1.png", Color=(Color)Xamarin.Forms.Application.Current.Resources["SkyBlue"], MenuItemOpacity=1.0 },
                    new MenuModel{Name="Expert Finder", Icon="expert.png", Color=(Color)Xamarin.Forms.Application.Current.Resources["LightGreen"],  MenuItemOpacity=1.0},
                    new MenuModel{Name="Products", Icon="Products.png", Color=(Color)Xamarin.Forms.Application.Current.Resources["Pink"],  MenuItemOpacity=1.0 },
                    new MenuModel{Name="My Visits", Icon="My_visits.png", Color=(Color)Xamarin.Forms.Application.Current.Resources["DarkBlue"],  MenuItemOpacity=1.0 },
                    new MenuModel{Name="Copyright and Trademark Information", Icon="copyright.png", Color=(Color)Xamarin.Forms.Application.Current.Resources["Red"],  MenuItemOpacity=1.0 },
                    new MenuModel{Name="Logout", Icon="logout.png", Color=(Color)Xamarin.Forms.Application.Current.Resources["TurmericColor"], MenuItemOpacity=1.0}
                };
            }
            else
            {
                MenuList = new ObservableCollection<MenuModel>
                {
                    new MenuModel{Name="Home", Icon="home1.png", Color=(Color)Xamarin.Forms.Application.Current.Resources["SkyBlue"], MenuItemOpacity=1.0 },
                    new MenuModel{Name="Products", Icon="Products.png", Color=(Color)Xamarin.Forms.Application.Current.Resources["Pink"],  MenuItemOpacity=0.3},
                    new MenuModel{Name="My Visits", Icon="My_visits.png", Color=(Color)Xamarin.Forms.Application.Current.Resources["DarkBlue"],  MenuItemOpacity=0.3 },
                    new MenuModel{Name="Change Password", Icon="Change_Password.png", Color=(Color)Xamarin.Forms.Application.Current.Resources["DarkDarkBlue"],  MenuItemOpacity=1.0 },
                    new MenuModel{Name="Copyright and Trademark Information", Icon="copyright.png", Color=(Color)Xamarin.Forms.Application.Current.Resources["Red"],  MenuItemOpacity=1.0 },
                    new MenuModel{Name="Logout", Icon="logout.png", Color=(Color)Xamarin.Forms.Application.Current.Resources["TurmericColor"], MenuItemOpacity=1.0}

                };
            }

        }
        public async Task LoadUserProfileAsync()
        {
            // A new LoginServices instance is created on every call.
            loginServices = new LoginServices();

            // Only non-experts fetch their detail from the server and overwrite the copy stored in
            // UserContext. Experts keep whatever detail is already stored.
            if (!UserContext.Instance.GetIsExpert())
            {
                var response = await loginServices.GetUserDetailOutput();
                UserContext.Instance.UpdateUserDetail(response);
            }
            // Runs for both user kinds, and for non-experts only after the refreshed detail has
            // been stored.
            View.GetPicture();
        }
        /// <summary>
        /// Implemented by the page that calls Attach. Its single callback lets the view model start
        /// picture loading without knowing the page type.
        /// </summary>
        public interface IMLabMasterDetailPageMasterView  
        {
            void GetPicture();
        }
    }
}
