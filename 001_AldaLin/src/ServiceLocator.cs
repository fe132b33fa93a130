using GalaSoft.MvvmLight.Ioc;
using AldaLin.Services;
using AldaLin.ViewModels;
using AldaLin.ViewModels.Popups;

namespace AldaLin
{
    /// <summary>
    /// This class implements Service Locator patern using MVVMLight.SimpleIoc
    /// </summary>
    public class ServiceLocator
    {
        static ServiceLocator()
        {
            SimpleIoc.Default.Register<MyVisitsViewModel>();
            SimpleIoc.Default.Register<SearchViewModel>();
            SimpleIoc.Default.Register<CheckinViewModel>();
            SimpleIoc.Default.Register<PopUpViewModel>();
            SimpleIoc.Default.Register<ProductDetailsViewModel>();
            SimpleIoc.Default.Register<PhysicianDetailsViewModel>();
            SimpleIoc.Default.Register<HCPDetailsViewModel>();
            SimpleIoc.Default.Register<PresentationDetailsViewModel>();
            SimpleIoc.Default.Register<SlidePresentationQuizViewModel>();
            
            

            SimpleIoc.Default.Register<DataService>();
            SimpleIoc.Default.Register<NavigationService>();
            SimpleIoc.Default.Register<FileLoggerService>();
        }
        /// <summary>
        /// This methods is used to get different ViewModel from IoC container
        /// </summary>
        public MyVisitsViewModel MyVisits => SimpleIoc.Default.GetInstance<MyVisitsViewModel>();
        public SearchViewModel Search => SimpleIoc.Default.GetInstance<SearchViewModel>();
        public CheckinViewModel Checkin => SimpleIoc.Default.GetInstance<CheckinViewModel>();
        public PopUpViewModel PopUp => SimpleIoc.Default.GetInstance<PopUpViewModel>();
        public ProductDetailsViewModel ProductDetails => SimpleIoc.Default.GetInstance<ProductDetailsViewModel>();
        public PhysicianDetailsViewModel PhysicianDetails =>SimpleIoc.Default.GetInstance<PhysicianDetailsViewModel>();
        public HCPDetailsViewModel HCPDetails =>SimpleIoc.Default.GetInstance<HCPDetailsViewModel>();
        public PresentationDetailsViewModel PresentationDetails => SimpleIoc.Default.GetInstance<PresentationDetailsViewModel>();
        public SlidePresentationQuizViewModel SlidePresentationQuiz =>SimpleIoc.Default.GetInstance<SlidePresentationQuizViewModel>();
        

        public NavigationService NavigationService => SimpleIoc.Default.GetInstance<NavigationService>();
    }

    public enum Target
    {
        My_Visits,
        ProductSearch,
        CheckIn,
        PopUp,
        Product_Details,
        HCP_Details,
        Physician_Detail,
        SlidePresentation,
        SlidePresentation_Quiz
    }
}
