/// <summary>
/// This is the AppServices Namespace
/// </summary>
namespace AldaLin.AppServices
{
    using System;
    using AldaLin.DataLayer.Services;
    using AldaLin.Interfaces;
    using AldaLin.Models;
    using AldaLin.Utility;
    using Xamarin.Forms;
    using Xamarin.Forms.PlatformConfiguration;
    using static AldaLin.Utility.PrefrenceKey;

    /// <summary>
    /// <see cref="UserContext"/> is a class that handles user data persistence
    /// </summary>
    public class UserContext
    {
        private LogoutService logoutService;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserContext"/> class.
        /// </summary>
        public UserContext()
        {
        }

        /// <summary>
        /// padlock object
        /// </summary>
        private static readonly object padlock = new object();

        /// <summary>
        /// User Context instance
        /// </summary>
        private static UserContext _Instance = null;

        /// <summary>
        /// gets Singleton instance for User Context class
        /// </summary>
        public static UserContext Instance
        {
            get
            {
                lock (padlock)
                {
                    if (_Instance == null)
                    {
                        lock (padlock)
                        {
                            if (_Instance == null)
                            {
                                _Instance = new UserContext();
                            }
                        }
                    }

                    return _Instance;
                }
            }
        }

        /// <summary>
        /// Gets or sets the user detail.
        /// </summary>
        /// <value>The user detail.</value>
        public UserDetail UserDetail { get; set; }

        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        /// <value>The token.</value>
        public string token { get; set; }

        /// <summary>
        /// Gets or sets the Triger date detail.
        /// </summary>
        /// <value>The trigger date.</value>
        public DateTime TriggerDate { get; set; }

        /// <summary>
        /// Updates the user detail.
        /// </summary>
        /// <param name="userDetail">The user detail.</param>
        public void UpdateUserDetail(UserDetail userDetail)
        {
            if (userDetail == null)
            {
                return;
            }

            PreferenceHelper.setPreference(USER_DETAILS_KEY, userDetail);

            this.UserDetail = userDetail;
        }

        /// <summary>
        /// Gets the user detail.
        /// </summary>
        /// <returns>The user detail.</returns>
        public UserDetail GetUeserDetail()
        {
            return PreferenceHelper.getUserPreference(USER_DETAILS_KEY);
        }


        /// <summary>
        /// Updates the expert user detail.
        /// </summary>
        /// <param name="userDetail">The user detail.</param>
        public void UpdateExpertUserDetail(ExpertLoggedInUser userDetail)
        {
            if (userDetail == null)
            {
                return;
            }

            PreferenceHelper.setPreference(Expert_DETAILS_KEY, userDetail);
        }
        /// <summary>
        /// Updates the token.
        /// </summary>
        /// <param name="token">The token.</param>
        public void UpdateToken(string token)
        {
            if (token == null)
            {
                return;
            }
            SecureStorageHelper.setToken(token);
        }

        /// <summary>
        /// Gets the token.
        /// </summary>
        /// <returns>The token.</returns>
        public string GetToken()
        {
         return SecureStorageHelper.getToken().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Gets the expert user detail.
        /// </summary>
        /// <returns>The expert user detail.</returns>
        public ExpertLoggedInUser GetExpertUeserDetail()
        {
            return PreferenceHelper.getExpertUserPreference(Expert_DETAILS_KEY);
        }


        /// <summary>
        /// Gets whether the user is an expert.
        /// </summary>
        /// <returns><c>true</c> if the user is an expert; otherwise, <c>false</c>.</returns>
        public bool GetIsExpert()
        {
            return PreferenceHelper.getIsExpertPreference(IS_EXPERT_KEY);
        }


        /// <summary>
        /// Updates whether the user is an expert.
        /// </summary>
        /// <param name="value">The value.</param>
        public void UpdateIsExpert(bool value)
        {
            PreferenceHelper.setPreference(IS_EXPERT_KEY, value);

        }



        /// <summary>
        /// Gets whether the notification was triggered.
        /// </summary>
        /// <returns><c>true</c> if the notification was triggered; otherwise, <c>false</c>.</returns>
        public bool GetIsNotifiationTriggered()
        {
            return PreferenceHelper.getIsExpertPreference(IS_NOTIFICATION_TRIGGERED);
        }


        public void UpdateIsNotifiationTriggered(bool value)
        {
            PreferenceHelper.setPreference(IS_NOTIFICATION_TRIGGERED, value);
        }

        /// <summary>
        /// Gets the trigger date.
        /// </summary>
        /// <returns>The trigger date.</returns>
        public DateTime GetTriggerDate()
        {
            return PreferenceHelper.getTriggeredDate(TRIGGERED_DATE);
        }

        /// <summary>
        /// Updates the trigger date.
        /// </summary>
        /// <param name="value">The trigger date.</param>
        public void UpdateTriggerDate(DateTime value)
        {
            PreferenceHelper.setPreference(TRIGGERED_DATE, value
                );
        }

        public void RemoveToken()
        {
            SecureStorageHelper.removeToken();
            
        }


        /// <summary>
        /// Clears all the data.
        /// </summary>
        public void ClearDataOnLogout()
        {
            Instance.UpdateIsNotifiationTriggered(false);
            AldaLinApplicationContext.notificationManager.StopNotification();
            AldaLinApplicationContext.Instance.IsOnceRecommendedVisible = false;
            RemoveToken();
            RemoveAllUserDeatild();
            DependencyService.Get<IClearCookies>().Clear();
            this.UpdateIsExpert(false);
        }


        public void RemoveAllUserDeatild()
        {
            PreferenceHelper.ClearPreferences();
        }


        
        public async void LogoutAsync()
        {
            logoutService = new LogoutService();
            var isLogginOut = await this.logoutService.GetLogout();

            if (isLogginOut.Status)
            {
                this.ClearDataOnLogout();
            }
        }
    }
}
