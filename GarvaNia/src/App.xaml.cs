using GarvaNia.Views;
using Syncfusion.Licensing;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarvaNia
{
    public partial class App : Application
    {
        public App()
        {
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
            InitializeComponent();
            // Compared in lower case, so "garrovio" in any casing sets IsCalveRix to false.
            GlobalVars.IsCalveRix = !AppInfo.PackageName.ToLower().Contains("garrovio");
            NavigationPage mainNavegation = null;
            if (GlobalVars.IsKeyStored("versionAPP"))
            {
                // Any stored version other than "5" wipes stored data before recording "5", so
                // changing this value resets every install on its next start.
                if (GlobalVars.GetKey("versionAPP") != "5")
                {
                    TheKeys.RemoveAll(true);
                    GlobalVars.StoreKey("versionAPP", "5");
                }
            }
            else
            {
                // A first install has nothing to reset and only records the version.
                GlobalVars.StoreKey("versionAPP", "5");
            }
            GlobalVars.CreateFontProvider();
            TheKeys.GetSoftValues();
            CachedImage.GetCachedFiles();
            if (!GlobalVars.CheckConfiguration())
            {
                // A failed configuration check clears stored keys before first-time setup.
                TheKeys.RemoveAll(false);
                GlobalVars.Configuracion.GuionTexto = null;
                mainNavegation = new NavigationPage(new FirstTimeHotelPage());
            }
            else
            {
                GlobalVars.InitializeHotel();
                GlobalVars.GetHotelAndUserData();
                GlobalVars.ProcesarArchivosAzure();
                mainNavegation = new NavigationPage(new MainPage());
            }
            MainPage = mainNavegation;

        }

        protected override void OnStart()
        {
            // Handle when your app starts
            base.OnStart();
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
            base.OnSleep();
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
            base.OnResume();
        }
    }
}
