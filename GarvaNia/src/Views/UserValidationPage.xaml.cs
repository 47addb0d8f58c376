/*
 * Implements a page where a guest enters a code of the form hotel-booking-security. The code's
 * shape and security suffix are checked locally first, then remote calls confirm that the hotel
 * and the booking exist. On success the page stores the user and removes itself from the
 * navigation stack. The constructor sets up localized texts and starts loading the logo. BtCheck
 * stays disabled while a check runs, and every failure path turns it back on. Two click handlers
 * share the same parsing steps but differ in what they initialize after the booking is found.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using NorviDex;


namespace GarvaNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserValidationPage : ContentPage
    {
        /// <summary>
        /// Read-only pass-through to the shared provider, exposed so XAML bindings can reach it
        /// through the page, which is its own BindingContext.
        /// </summary>
        public FontSizeProvider FontSizeProvider { get => GlobalVars.FontSizeProvider; }
        /// <summary>
        /// Its Tapped handler is wired in the constructor and gives a tapped image a short dimming
        /// effect.
        /// </summary>
        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();

        public UserValidationPage()
        {
            // The page binds to itself, so binding paths such as FontSizeProvider resolve against
            // these properties.
            this.BindingContext = this;
            InitializeComponent();
            Title = AppLocation.GetTextLocation(TextLocationID.Validation_Title);
            tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
            CargarTextos();
            // Cargar is async void and not awaited, so the constructor returns before the logo is
            // loaded, and an exception thrown inside it is not caught here.
            Cargar();
        }
        private async void Cargar()
        {
            ImgLogo.Source = await CachedImage.LoadToFileAsync(Storage.GetImagePathFromHotelFolder("Welcome.jpg", true));
        }
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Senders that are not an Image are ignored.
            if (!(sender is Xamarin.Forms.Image img)) return;

            // Dims the image to half opacity for 200 ms as touch feedback, then restores it.
            img.Opacity = 0.5;
            await Task.Delay(200);
            img.Opacity = 1;
        }
        private void CargarTextos()
        {
            etInfo.Text = AppLocation.GetTextLocation(TextLocationID.Validation_Bienvenido);
            BtCheck.Text = AppLocation.GetTextLocation(TextLocationID.Validation_BotonCheck);
        }
        private async void BtCheck_Clicked(object sender, EventArgs e)
        {
            // Blocks repeated taps while the awaits below run. Each early return re-enables the
            // button; on success the page is removed instead.
            BtCheck.IsEnabled = false;
            string res = "";
            // A null entry becomes an empty string, which has no dash and fails the next check.
            if (TxCodigo.Text != null) res = TxCodigo.Text.Trim();

            // Debe tener un primer guión para diferenciar el código hotel del código de reserva
            int posPrimerGuion = res.IndexOf('-');
            if (posPrimerGuion < 0)
            {
                await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Validation_Error), AppLocation.GetTextLocation(TextLocationID.Validation_Guion), "OK");
                BtCheck.IsEnabled = true;
                return;
            }

            // Only the steps after the first-dash check are inside the try, so any exception from
            // parsing or remote calls ends in the generic retry alert.
            try
            {
                // IndexOf empieza en la posición 0 por tanto siempre es el número de caracteres de la cadena antes del guión
                string codigoHotel = res.Substring(0, posPrimerGuion);

                // Debe ser numérico
                if (!int.TryParse(codigoHotel, out _))
                {
                    // A hotel part that is empty (input starting with a dash) or not an integer is
                    // reported as an unknown hotel rather than a format error.
                    await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Validation_Error), AppLocation.GetTextLocation(TextLocationID.Validation_HotelNotFound), "OK");
                    BtCheck.IsEnabled = true;
                    return;
                }

                // Debe tener un segundo guión
                int posUltimoGuion = res.LastIndexOf('-');
                // LastIndexOf equals IndexOf when there is only one dash, so "12-ABC7" is rejected
                // here; more than two dashes are allowed, and the inner ones stay in the booking
                // part.
                if (posUltimoGuion <= posPrimerGuion)
                {
                    await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Validation_Error), AppLocation.GetTextLocation(TextLocationID.Validation_Guion), "OK");
                    BtCheck.IsEnabled = true;
                    return;
                }

                // Calculo
                string codigoReserva = res.Substring(posPrimerGuion + 1, posUltimoGuion - posPrimerGuion - 1);
                // Example: "12-ABC7-X9" gives first dash 2 and last dash 7, hotel "12", booking
                // Substring(3, 4) = "ABC7", security "X9"; for "12-A-B-C" the booking is "A-B" and
                // the security "C".
                string codigoSeguridad = res.Substring(posUltimoGuion + 1);
                // The suffix must equal, as an exact case-sensitive string, what
                // DevolverCodigoSeguridad returns for the booking part.
                if (GlobalVars.DevolverCodigoSeguridad(codigoReserva) != codigoSeguridad)
                {
                    await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Validation_Error), AppLocation.GetTextLocation(TextLocationID.Validation_CodigoErroneo), "OK");
                    BtCheck.IsEnabled = true;
                    return;
                }

                // Code is correct
                ctProgress.IsVisible = true;

                // Primero consulto en Hotels si el Hotel existe, casi más rapido que en Bookings no se pierde mucho tiempo si no existe
                if ((await GlobalVars.CheckWifiAndDisplayAlert(this)) == CheckWifiStates.NoInternet)
                {
                    // With no connection the spinner and button are restored before leaving.
                    ctProgress.IsVisible = false;
                    BtCheck.IsEnabled = true;
                    return;
                }
                // The hotel lookup only serves as an existence check here; its result is not
                // stored.
                HotelUsuario hu = await AzureFunction.GetHotel(codigoHotel);
                if (hu.Hotel == null)
                {
                    ctProgress.IsVisible = false;
                    await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Validation_Error), AppLocation.GetTextLocation(TextLocationID.Validation_HotelNotFound), "OK");
                    BtCheck.IsEnabled = true;
                    return;
                }

                // Cargo la reserva
                hu = await AzureFunction.GetBooking(GlobalVars.Hotel.LocalizadorInternoHotel, codigoReserva);
                // The spinner is hidden as soon as the booking call returns, whether or not a user
                // was found.
                ctProgress.IsVisible = false;

                // With no user, the localized default message is shown unless the server text
                // starts with "The booking" or reports an SQL Server connection failure; in those
                // cases that server text is shown instead.
                if (hu.Usuario == null)
                {
                    ctProgress.IsVisible = false;
                    string mensajeError = AppLocation.GetTextLocation(TextLocationID.Validation_ReservaNotFound);
                    if (hu.FunctionResult != null)
                    {
                        if (hu.FunctionResult.StartsWith("The booking"))
                            mensajeError = hu.FunctionResult;
                        if (hu.FunctionResult.Contains("error occurred while establishing a connection to SQL Server"))
                            mensajeError = hu.FunctionResult;
                    }
                    await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Validation_Error), mensajeError, "OK");
                    BtCheck.IsEnabled = true;
                    return;
                }

                // The booking is fetched with the hotel key already held in GlobalVars.Hotel, not
                // with the hotel returned above.
                GlobalVars.User = hu.Usuario;
                GlobalVars.SaveUser();
                // The agenda kept for the previous booking (or for none) is not this booking's.
                GlobalVars.RemoveKey(TheKeys.KEYEVENTOS);
                // Records a usage entry under the "*UserValidation" marker.
                GlobalVars.AddUsoApp("*UserValidation", false);
                // The user returns to whichever page lies below this one.
                Navigation.RemovePage(this);
            }
            catch (Exception ex)
            {
                // Any exception hides the spinner and shows a generic retry message; the exception
                // details are not shown.
                ctProgress.IsVisible = false;
                await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Validation_Error), AppLocation.GetTextLocation(TextLocationID.Error_VuelvaIntentarlo), "OK");
                BtCheck.IsEnabled = true;
            }

        }
        /// <summary>
        /// Runs the same parsing and checks as BtCheck_Clicked, then does a full hotel setup:
        /// stores the hotel, refreshes the last server update, initializes hotel data, loads the
        /// booking and files, saves, and navigates on to LOPDPage.
        /// </summary>
        private async void BtCheck_ClickedOld(object sender, EventArgs e)
        {
            BtCheck.IsEnabled = false;
            string res = "";
            if (TxCodigo.Text != null) res = TxCodigo.Text.Trim();

            // Debe tener un primer guión para diferenciar el código hotel del código de reserva
            int posPrimerGuion = res.IndexOf('-');
            if (posPrimerGuion < 0)
            {
                await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Validation_Error), AppLocation.GetTextLocation(TextLocationID.Validation_Guion), "OK");
                BtCheck.IsEnabled = true;
                return;
            }

            try
            {
                // IndexOf empieza en la posición 0 por tanto siempre es el número de caracteres de la cadena antes del guión
                string codigoHotel = res.Substring(0, posPrimerGuion);

                // Debe ser numérico
                if (!int.TryParse(codigoHotel, out _))
                {
                    await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Validation_Error), AppLocation.GetTextLocation(TextLocationID.Validation_HotelNotFound), "OK");
                    BtCheck.IsEnabled = true;
                    return;
                }

                // Debe tener un segundo guión
                int posUltimoGuion = res.LastIndexOf('-');
                if (posUltimoGuion <= posPrimerGuion)
                {
                    await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Validation_Error), AppLocation.GetTextLocation(TextLocationID.Validation_Guion), "OK");
                    BtCheck.IsEnabled = true;
                    return;
                }

                // Calculo
                string codigoReserva = res.Substring(posPrimerGuion + 1, posUltimoGuion - posPrimerGuion - 1);
                string codigoSeguridad = res.Substring(posUltimoGuion + 1);
                if (GlobalVars.DevolverCodigoSeguridad(codigoReserva) != codigoSeguridad)
                {
                    await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Validation_Error), AppLocation.GetTextLocation(TextLocationID.Validation_CodigoErroneo), "OK");
                    BtCheck.IsEnabled = true;
                    return;
                }

                // Code is correct
                ctProgress.IsVisible = true;

                // Primero consulto en Hotels si el Hotel existe, casi más rapido que en Bookings no se pierde mucho tiempo si no existe
                if ((await GlobalVars.CheckWifiAndDisplayAlert(this)) == CheckWifiStates.NoInternet) return;

                // All stored keys except the user's are cleared before the hotel lookup, so they
                // stay cleared even if the hotel is not found afterwards.
                TheKeys.RemoveAllButUser();
                HotelUsuario hu = await AzureFunction.GetHotel(codigoHotel);
                if (hu.Hotel == null)
                {
                    ctProgress.IsVisible = false;
                    await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Validation_Error), AppLocation.GetTextLocation(TextLocationID.Validation_HotelNotFound), "OK");
                    BtCheck.IsEnabled = true;
                    return;
                }

                // Cuando obtengo el hotel, automáticamente obtengo subdirectory e integración y parece que no tengo porqué cambiarlos, pues el usuario es único y parece manejarse 
                // bien efectuando uno u otro proceso.
                GlobalVars.Hotel = hu.Hotel;
                // The server's last update value is fetched and saved only after GlobalVars.Hotel
                // is set, and before InitializeHotel runs.
                GlobalVars.UltimaActualizacionServer = await AzureFunction.GetUltimaActualizacion();
                GlobalVars.SaveUltimaActualizacionServer();

                // Ahora inicializo todo Usuarios, Idiomas, Preguntas, Servicios
                GlobalVars.InitializeHotel();

                // Cargo la reserva e inicializo todo
                hu = await AzureFunction.GetBooking(GlobalVars.Hotel.LocalizadorInternoHotel, codigoReserva);
                // As in the other handler, the spinner is hidden before the user result is
                // examined.
                ctProgress.IsVisible = false;

                if (hu.Usuario == null)
                {
                    ctProgress.IsVisible = false;
                    string mensajeError = AppLocation.GetTextLocation(TextLocationID.Validation_ReservaNotFound);
                    if (hu.FunctionResult != null)
                    {
                        if (hu.FunctionResult.StartsWith("The booking"))
                            mensajeError = hu.FunctionResult;
                        if (hu.FunctionResult.Contains("error occurred while establishing a connection to SQL Server"))
                            mensajeError = hu.FunctionResult;
                    }
                    await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Validation_Error), mensajeError, "OK");
                    BtCheck.IsEnabled = true;
                    return;
                }

                // Ok, inicializo todo
                GlobalVars.User = hu.Usuario;
                // A booking already marked as checked in or checked out is flagged as having its
                // cardex transmitted.
                if (GlobalVars.User.CheckIn || GlobalVars.User.CheckOut)
                {
                    GlobalVars.User.CardexTransmitido = true;
                }

                // Files are loaded before the hotel and user are saved, while GlobalVars.User is
                // already the new booking's user.
                GlobalVars.CargarArchivosAzure();
                GlobalVars.SaveHotel();
                GlobalVars.SaveUser();
                GlobalVars.AddUsoApp("*UserValidation", false);

                // LOPDPage is pushed first and this page is removed afterwards, so the new page
                // takes its place in the stack.
                await Navigation.PushAsync(new LOPDPage(true, true));
                Navigation.RemovePage(this);
            }
            catch (Exception ex)
            {
                ctProgress.IsVisible = false;
                await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Validation_Error), AppLocation.GetTextLocation(TextLocationID.Error_VuelvaIntentarlo), "OK");
                BtCheck.IsEnabled = true;
            }
        }
        /// <summary>
        /// Removes every page below the top of the stack. Example: for a stack [A, B, C], Take(2)
        /// yields A and B, and only C remains.
        /// </summary>
        public void ResetNavigationStack()
        {
            if (Navigation != null)
            {
                if (Navigation.NavigationStack.Count() > 0)
                {
                    // The current page stays: removing the only page left (root and shown) throws.
                    foreach (Page item in Navigation.NavigationStack.Take(Navigation.NavigationStack.Count() - 1).ToList())
                    {
                        // The pages are copied with ToList before this loop, so removing them does
                        // not change the sequence being iterated.
                        Navigation.RemovePage(item);
                    }
                }
            }

        }
        /// <summary>
        /// Reads a "day/month/year" string: part 0 is the day, part 1 the month and part 2 the
        /// year. Fewer than three parts, non-numeric parts or an invalid date make it throw.
        /// </summary>
        private DateTime ToDate(string spanishDate)
        {
            var parteFecha = spanishDate.Split('/');
            return new DateTime(int.Parse(parteFecha[2]), int.Parse(parteFecha[1]), int.Parse(parteFecha[0]));
        }
    }
}
