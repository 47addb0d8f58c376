/*
 * Builds a survey page: questions come from a stored JSON key if one exists, otherwise from
 * AzureFunction.GetEncuesta, and a fetched list is saved under that key for later visits. Each
 * question becomes a grid row with its text and four tappable stars. Every star holds its row's
 * star list and its question, so a tap recolors the row and writes the score directly into the
 * shared EncuestaList. A comment editor and a send button follow the rows. Sending copies the
 * editor text into the same list, submits it and closes the page on success.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;

namespace GarvaNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    
    public partial class EncuestaPage : ContentPage
    {
        /// <summary>
        /// One survey line; Puntuacion is set to 1 to 4 by star taps and stays 0 for questions the
        /// user never rates.
        /// </summary>
        public class Encuesta
        {
            public int NumLinea { get; set; }
            public string Pregunta { get; set; }
            public int Puntuacion { get; set; }
        }
        public class EncuestaList
        {
            public List<Encuesta> List { get; set; }
            public string Comentarios { get; set; }
        }

        public FontSizeProvider FontSizeProvider { get; set; }
        Editor ctComentarios;
        /// <summary>
        /// A single recognizer is shared by every star, so the handler must identify the tapped
        /// star through sender.
        /// </summary>
        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
        /// <summary>
        /// Assigned by LoadEncuestas; star taps and Button_Clicked then modify this same instance
        /// before it is sent.
        /// </summary>
        EncuestaList encuestas;

        public EncuestaPage()
        {
            GlobalVars.AddUsoApp("*Encuesta", false);
            // FontSizeProvider must exist before LoadEncuestas reads its Medium size for the
            // question labels.
            FontSizeProvider = new FontSizeProvider();
            BindingContext = this;
            InitializeComponent();
            GlobalPages.InitializePage(this, true);
            this.Title = AppLocation.GetTextLocation(TextLocationID.Encuesta_Titulo);
            tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
            // Not awaited, so the constructor returns before the rows exist; OnLoad catches its
            // own errors because an async void method cannot pass them to a caller.
            OnLoad();
        }

        async void OnLoad()
        {
            try
            {
                await LoadEncuestas();
            }
            catch (Exception)
            {
                await DisplayAlert("Error", AppLocation.GetTextLocation(TextLocationID.Error_VuelvaIntentarlo), "OK");
            }
        }

        async Task LoadEncuestas()
        {
            string locKey = TheKeys.KEYENCUESTA;
            // Only the fetch branch writes the key, so once stored, the saved list is reused
            // instead of calling the service.
            if (GlobalVars.IsKeyStored(locKey))
            {
                encuestas = JsonConvert.DeserializeObject<EncuestaList>(GlobalVars.GetKey(locKey));
            }
            else
            {
                encuestas = await AzureFunction.GetEncuesta(GlobalVars.Hotel.IDHotel, GlobalVars.Idioma);

                GlobalVars.StoreKey(locKey, JsonConvert.SerializeObject(encuestas));
            }
            
            // Clearing first keeps a repeated load from stacking duplicate rows.
            ctStack.Children.Clear();
            foreach (Encuesta enc in encuestas.List)
            {
                Grid grid = new Grid();
                // Column 0 is 60 wide for the question text and columns 1 to 4 are 10 wide each
                // for the stars, so star i=0 goes to column 1 and i=3 to column 4.
                grid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(60, GridUnitType.Absolute)
                });
                grid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(10, GridUnitType.Absolute)
                });
                grid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(10, GridUnitType.Absolute)
                });
                grid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(10, GridUnitType.Absolute)
                });
                grid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(10, GridUnitType.Absolute)
                });
                grid.HeightRequest = 48;
                Label label = new Label
                {
                    Text = enc.Pregunta,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Black,
                    FontSize = this.FontSizeProvider.Medium                    
                };
                grid.Children.Add(label);
                Grid.SetColumn(label, 0);


                // Each star gets a reference to this list before it is complete, and all four
                // entries are present by the time any tap can occur.
                List<MyImage> list = new List<MyImage>();
                for (int i = 0; i < 4; i++)
                {
                    MyImage img = new MyImage()
                    {
                        Source = "star_outline",
                        Aspect = Aspect.AspectFit,
                        StarNumber = i,
                        EstrellasFila = list,
                        Encuesta = enc
                    };
                    list.Add(img);
                    grid.Children.Add(img);
                    Grid.SetColumn(img, i + 1);
                    img.GestureRecognizers.Add(tapGestureRecognizer);
                }
                ctStack.Children.Add(grid);
            }

            // The editor grows with its text, and MaxLength caps the comment at 1024 characters.
            ctComentarios = new Editor() { AutoSize = EditorAutoSizeOption.TextChanges };
            ctComentarios.MaxLength = 1024;
            ctStack.Children.Add(ctComentarios);

            Button button = new Button();
            button.Text = "Enviar";
            button.Clicked += Button_Clicked;
            ctStack.Children.Add(button);

        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            // The comment is read only at send time, so edits made up to the tap are included.
            encuestas.Comentarios = ctComentarios.Text;
            int version = 1; // ponemos la versión. Por moviltidad hay que tener en cuenta si cambia el servidor en el Azure
            
            await PopupNavigation.Instance.PushAsync(new TransmitiendoPopup(AppLocation.GetTextLocation(TextLocationID.Transmitiendo)));
            
            // SendEncuesta returns a bool without being awaited, and the popup stays visible while
            // it runs. Both branches close the popup before showing an alert.
            if (AzureFunction.SendEncuesta(version, GlobalVars.Hotel.LocalizadorInternoHotel, GlobalVars.User.IDReserva, encuestas))
            {
                await PopupNavigation.Instance.PopAsync();
                await DisplayAlert(this.Title, "Data sent", "Thanks");
                // The page closes only on success; after a failure it stays open with the answers
                // intact so the user can retry.
                await this.Navigation.PopAsync();
            }
            else
            {
                await PopupNavigation.Instance.PopAsync();
                await DisplayAlert("Error", AppLocation.GetTextLocation(TextLocationID.Error_VuelvaIntentarlo), "OK");
            }
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (!(sender is MyImage img)) return;
            // EstrellasFila holds only the four stars of this question's row, so other questions
            // are unaffected.
            foreach (MyImage image in img.EstrellasFila)
            {
                // Tapping the third star (StarNumber 2) marks stars 0 to 2 as selected and star 3
                // as outline, and the next line stores a score of 3.
                if (image.StarNumber <= img.StarNumber)
                    image.Source = "star_selected";
                else
                    image.Source = "star_outline";
            }
            img.Encuesta.Puntuacion = img.StarNumber + 1;
            // Two fade cycles of 250 ms down to 0.2 opacity and 250 ms back take about one second
            // in total.
            for (int i = 0; i < 2; i++)
            {
                await img.FadeTo(0.2, 250);
                await img.FadeTo(1f, 250);
            }
        }
    }

    /// <summary>
    /// A star image whose public fields link it to the other stars in its row and to the question
    /// it rates.
    /// </summary>
    public class MyImage : Image
    {
        public string Tag;
        public int StarNumber;
        public List<MyImage> EstrellasFila;
        public EncuestaPage.Encuesta Encuesta;
    }

}
