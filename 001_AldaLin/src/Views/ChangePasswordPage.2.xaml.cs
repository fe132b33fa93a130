namespace AldaLin.Views
{
    using AldaLin.ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class ChangePasswordPage : ContentPage,AldaLin.ViewModels.ChangePasswordViewModel.IChangePasswordView
    {
        private void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ChangePasswordPage));
            ChangePassword = global::Xamarin.Forms.NameScopeExtensions.FindByName<ContentPage>(this, "ChangePassword");
            lbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "lbl");
            logo = global::Xamarin.Forms.NameScopeExtensions.FindByName<FFImageLoading.Forms.CachedImage>(this, "logo");
            OldPwdControl = global::Xamarin.Forms.NameScopeExtensions.FindByName<AldaLin.ExtendedControls.ExtendedEntry>(this, "OldPwdControl");
            pwdvalidatorone = global::Xamarin.Forms.NameScopeExtensions.FindByName<AldaLin.Behaviors.PasswordValidationBehavior>(this, "pwdvalidatorone");
            pwdline = global::Xamarin.Forms.NameScopeExtensions.FindByName<BoxView>(this, "pwdline");
            cuurenterrorlbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "cuurenterrorlbl");
            NewPwdControl = global::Xamarin.Forms.NameScopeExtensions.FindByName<AldaLin.ExtendedControls.ExtendedEntry>(this, "NewPwdControl");
            pwdvalidator = global::Xamarin.Forms.NameScopeExtensions.FindByName<AldaLin.Behaviors.PasswordValidationBehavior>(this, "pwdvalidator");
            Matcherrorlbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "Matcherrorlbl");
            CNewPwdControl = global::Xamarin.Forms.NameScopeExtensions.FindByName<AldaLin.ExtendedControls.ExtendedEntry>(this, "CNewPwdControl");
            pwdvalidatortwo = global::Xamarin.Forms.NameScopeExtensions.FindByName<AldaLin.Behaviors.PasswordValidationBehavior>(this, "pwdvalidatortwo");
            passerrorlbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "passerrorlbl");
            btn = global::Xamarin.Forms.NameScopeExtensions.FindByName<Button>(this, "btn");
        }
    }
}
