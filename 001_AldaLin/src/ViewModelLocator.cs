/*
 * Sets up the MVVM Light container and exposes one read-only property per view model, so views can
 * resolve a view model by property path. The constructor points the common ServiceLocator at
 * SimpleIoc's default container and registers each view model type. The properties then resolve
 * through ServiceLocator.Current, so they work only after an instance of this class has been
 * constructed.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using AldaLin.ViewModels;
using AldaLin.ViewModels.Base;

namespace AldaLin
{
    public class ViewModelLocator
    {

        /// <summary>
        /// Registration must come before any property read below, because each getter resolves its
        /// type from the container filled here.
        /// </summary>
        public ViewModelLocator()
        {

            ServiceLocator.SetLocatorProvider(() => new SimpleIocServiceLocator());

            SimpleIoc.Default.Register<BaseViewModel>();
            SimpleIoc.Default.Register<LoginViewModel>();
            SimpleIoc.Default.Register<HomePageViewModel>();
            SimpleIoc.Default.Register<ProductsViewModel>();
            SimpleIoc.Default.Register<AldaLinMasterDetailPageMasterViewModel>();
            SimpleIoc.Default.Register<MyVisitsViewModel>();
            SimpleIoc.Default.Register<ProductSearchViewModel>();
            SimpleIoc.Default.Register<ScanViewModel>();
            SimpleIoc.Default.Register<ProductDetailViewModel>();
            SimpleIoc.Default.Register<ChangePasswordViewModel>();
            SimpleIoc.Default.Register<ForgotPasswordViewModel>();
            SimpleIoc.Default.Register<ExpertFinderViewModel>();



        }
        /// <summary>
        /// Each getter resolves on every read instead of caching in a field. SimpleIoc returns the
        /// same instance per type for the default key, so a view model's state survives between
        /// pages.
        /// </summary>
        public BaseViewModel Base => ServiceLocator.Current.GetInstance<BaseViewModel>();
        public LoginViewModel Login => ServiceLocator.Current.GetInstance<LoginViewModel>();
        public HomePageViewModel Home => ServiceLocator.Current.GetInstance<HomePageViewModel>();
        public ProductsViewModel Products => ServiceLocator.Current.GetInstance<ProductsViewModel>();
        public AldaLinMasterDetailPageMasterViewModel AldaLinMenu => ServiceLocator.Current.GetInstance<AldaLinMasterDetailPageMasterViewModel>();
        public MyVisitsViewModel MyVisits => ServiceLocator.Current.GetInstance<MyVisitsViewModel>();
        public ProductSearchViewModel ProductSearch => ServiceLocator.Current.GetInstance<ProductSearchViewModel>();
        public ScanViewModel ScanView => ServiceLocator.Current.GetInstance<ScanViewModel>();
        /// <summary>
        /// Menu and AldaLinMenu resolve the same registered type, so they return the same instance.
        /// </summary>
        public AldaLinMasterDetailPageMasterViewModel Menu => ServiceLocator.Current.GetInstance<AldaLinMasterDetailPageMasterViewModel>();
        public ProductDetailViewModel ProductDetail => ServiceLocator.Current.GetInstance<ProductDetailViewModel>();
        public ChangePasswordViewModel ChangePassword => ServiceLocator.Current.GetInstance<ChangePasswordViewModel>();
        public ForgotPasswordViewModel ForgotPassword => ServiceLocator.Current.GetInstance<ForgotPasswordViewModel>();
        public ExpertFinderViewModel Experts => ServiceLocator.Current.GetInstance<ExpertFinderViewModel>();

    }
}
