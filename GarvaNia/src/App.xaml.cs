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
            if (GlobalVars.IsKeyStored(TheKeys.KEYVERSIONAPP))
            {
                // Any stored version other than VERSIONNUMBER wipes stored data before recording
                // it, so changing that value resets every install on its next start.
                if (GlobalVars.GetKey(TheKeys.KEYVERSIONAPP) != GlobalVars.VERSIONNUMBER)
                {
                    TheKeys.RemoveAll(true);
                    GlobalVars.StoreKey(TheKeys.KEYVERSIONAPP, GlobalVars.VERSIONNUMBER);
                }
            }
            else
            {
                // A first install has nothing to reset and only records the version.
                GlobalVars.StoreKey(TheKeys.KEYVERSIONAPP, GlobalVars.VERSIONNUMBER);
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
                GlobalVars.GetUserData();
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
