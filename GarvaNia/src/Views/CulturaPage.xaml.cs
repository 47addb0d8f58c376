/*
 * Runs a ten-question multiple-choice quiz on this page. LoadCultural gets the question list from
 * local storage or a remote fetch and stores it in GlobalVars.Cultural. BuscarPreguntas then picks
 * ten distinct random indices into that list, and GetNextItem shows the question at position
 * numPreguntas. Each answer button calls Responder, which animates, scores, reveals the answer and
 * advances numPreguntas. The Next button is shown only when a question remains, so GetNextItem and
 * Responder alternate until ten questions have been answered.
 */
using GarvaNia.Models;
using NorviDex;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarvaNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CulturaPage : ContentPage
    {
        /// <summary>
        /// The current question; the map tap handler also reads its coordinates.
        /// </summary>
        CulturaJSON item;
        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
        /// <summary>
        /// Exposed as a property because the constructor makes the page its own BindingContext.
        /// </summary>
        public FontSizeProvider FontSizeProvider => GlobalVars.FontSizeProvider;
        Color backGroundButton = Color.LightGray;
        Color backGroundButtonCorrecta = Color.LightGreen;
        int puntos;
        int numPreguntas;
        bool respondida;
        /// <summary>
        /// Ten indices into GlobalVars.Cultural.Items, filled by BuscarPreguntas; numPreguntas is
        /// the position in this array.
        /// </summary>
        int[] preguntas;
        Task blinkTask;
        System.Threading.CancellationTokenSource cancellationToken = new System.Threading.CancellationTokenSource();
        string nextText;
        public CulturaPage()
        {
            GlobalVars.AddUsoApp("*Quiz", false);
            this.BindingContext = this;
            InitializeComponent();
            GlobalPages.InitializePage(this, true);

            tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
            IconMaps.GestureRecognizers.Add(tapGestureRecognizer);

            // The icon strip and map row start hidden, and nothing shown here makes them visible
            // again.
            ctLayoutIconos.IsVisible = false;
            ctRowMaps.Height = new GridLength(0);

            // The header shows a downloading message until GetNextItem replaces it with the first
            // question.
            etCabecera.Text = AppLocation.GetTextLocation(TextLocationID.Descargando);
            HideNextButton();
            btNext.Text = AppLocation.GetTextLocation(TextLocationID.Quiz_Siguiente);

            // Not awaited, because the method is async void, so the constructor returns before the
            // questions are loaded.
            LoadCultural(false);

        }

        /// <summary>
        /// Loads the cached JSON unless an update is forced. If that JSON fails to parse, or the
        /// question setup after it throws, value is reset to null and the code falls through to a
        /// remote fetch. When the server reports no update is needed, the existing
        /// GlobalVars.Cultural is used as it is.
        /// </summary>
        private async void LoadCultural(bool forceUpdate)
        {
            string key = TheKeys.KEYCULTURAL;
            string value = null;
            // Year 1 is DateTime's default value, meaning no download has been recorded yet.
            if (GlobalVars.UltimaActualizacion.Cultura.Year == 1)
            {
                forceUpdate = true;
            }
            if (GlobalVars.IsKeyStored(key) && !forceUpdate)
            {
                value = GlobalVars.GetKey(key);
                try
                {
                    GlobalVars.Cultural = JsonConvert.DeserializeObject<Cultural>(value);
                    BuscarPreguntas();
                    GetNextItem();
                }
                catch (Exception)
                {
                    value = null;
                }
            }
            if (value == null)
            {
                ctProgress.IsVisible = true;
                var ret = await AzureFunction.GetCultural(GlobalVars.Hotel.Localizaciones, GlobalVars.Idioma);
                if (ret.NoNeedToUpdate == false)
                {
                    GlobalVars.UltimaActualizacion.Cultura = ret.LastUpdate;
                    GlobalVars.Cultural = new Cultural();
                    GlobalVars.Cultural.Items = ret.List;
                    value = JsonConvert.SerializeObject(GlobalVars.Cultural);
                    // The list is cached and the last update time is saved, so later opens can
                    // skip the fetch.
                    GlobalVars.StoreKey(key, value);
                    GlobalVars.SaveUltimaActualizacion();
                }
                ctProgress.IsVisible = false;
                BuscarPreguntas();
                GetNextItem();
            }
        }

        /// <summary>
        /// Uses rejection sampling: each draw is repeated until the number is not already in the
        /// array.
        /// </summary>
        private void BuscarPreguntas()
        {
            // Filled with -1 first because a new int array holds zeros. Without it, index 0 would
            // look taken and could never be drawn.
            preguntas = new int[10];
            for (int i=0;i<preguntas.Length;i++)
            {
                preguntas[i] = -1;
            }
            Random random = new Random();
            for (int i = 0; i < preguntas.Length; i++)
            {
                bool needDoRandom = true;
                int numero = 0;
                while (needDoRandom)
                {
                    needDoRandom = false;
                    numero = random.Next(GlobalVars.Cultural.Items.Count);
                    for (int j = 0; j < preguntas.Length; j++)
                    {
                        if (preguntas[j] == numero)
                        {
                            needDoRandom = true;
                            break;
                        }
                    }
                }
                preguntas[i] = numero;
            }
        }

        /// <summary>
        /// Dims the tapped image for 200 ms as feedback, then opens Google Maps directions to the
        /// current item's latitude and longitude.
        /// </summary>
        async private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (!(sender is Image img))
            {
                return;
            }
            img.Opacity = 0.5;
            await Task.Delay(200);
            img.Opacity = 1;
            if (img == IconMaps)
            {
                await Xamarin.Essentials.Browser.OpenAsync("https://www.google.com/maps/dir/?api=1&destination=" + GlobalVars.Double2String(item.Latitud) + "," + GlobalVars.Double2String(item.Longitud));
            }
        }

        private async void GetNextItem()
        {
            // numPreguntas has already been advanced by Responder, so this picks the next drawn
            // index.
            item = GlobalVars.Cultural.Items[preguntas[numPreguntas]];
            // Clearing this flag lets Responder accept an answer for the new question.
            respondida = false;
            var path = "Cultural/ZQuiz" + item.Foto + ".jpg";
            // The cast assumes the hotel-folder lookup returns a URI source. The image is
            // downloaded to a local file before it is displayed.
            var imageSource = Storage.GetImageSourceFromHotelFolder("*" + path, true) as UriImageSource;
            var urlImagen = imageSource.Uri.AbsoluteUri;
            var localPath = await CachedImage.LoadToFileAsync(urlImagen);
            Img.Source = ImageSource.FromFile(localPath);

            etCabecera.Text = item.Pregunta;
            ctA.Text = item.A;
            ctB.Text = item.B;
            ctC.Text = item.C;
            etRespuesta.IsVisible = false;
            // The explanation is filled in now but stays hidden until the question is answered.
            etRespuesta.Text = item.Respuesta;
            ctA.BackgroundColor = backGroundButton;
            ctB.BackgroundColor = backGroundButton;
            ctC.BackgroundColor = backGroundButton;
            HideNextButton();
            ctRowRespuesta.Height = new GridLength(0);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }


        /// <summary>
        /// The flag is set before the first await, so taps during the animation, or after it, are
        /// ignored. For example, a second tap while the buttons are flashing returns at once.
        /// </summary>
        private async void Responder(string respuesta)
        {
            // One answer a question: taps during the animation, or after it, are ignored.
            if (respondida)
                return;
            respondida = true;
            Random random = new Random();
            // 20 frames of 100 ms give about two seconds of random colours.
            for (int i=0;i<20;i++)
            {
                ctA.BackgroundColor = Color.FromRgb(random.Next(255), random.Next(255), random.Next(255));
                ctB.BackgroundColor = Color.FromRgb(random.Next(255), random.Next(255), random.Next(255));
                ctC.BackgroundColor = Color.FromRgb(random.Next(255), random.Next(255), random.Next(255));
                await Task.Delay(100);
            }
            ctA.BackgroundColor = backGroundButton;
            ctB.BackgroundColor = backGroundButton;
            ctC.BackgroundColor = backGroundButton;
            Button btElegido = null;
            if (respuesta == "A")
            {
                btElegido = ctA;
            }
            if (respuesta == "B")
            {
                btElegido = ctB;
            }
            if (respuesta == "C")
            {
                btElegido = ctC;
            }
            // Blinks the chosen button 15 times at 200 ms per cycle, about three seconds in all.
            for (int i=0;i<15;i++)
            {
                btElegido.Opacity = 0;
                await Task.Delay(100);
                btElegido.Opacity = 1;
                await Task.Delay(100);
            }

            etRespuesta.IsVisible = true;
            // The correct button turns green. If the pick was wrong, it turns red below.
            ctA.BackgroundColor = (item.RespuestaCorrecta == "A") ? backGroundButtonCorrecta : backGroundButton;
            ctB.BackgroundColor = (item.RespuestaCorrecta == "B") ? backGroundButtonCorrecta : backGroundButton;
            ctC.BackgroundColor = (item.RespuestaCorrecta == "C") ? backGroundButtonCorrecta : backGroundButton;

            if (respuesta == item.RespuestaCorrecta)
            {
                puntos++;
            } else
            {
                btElegido.BackgroundColor = Color.Red;
            }
            await Task.Delay(3000);
            // Grows the answer row from 0 to 41 star units, one unit every 10 ms.
            for (double height=0; height<42; height++)
            {
                ctRowRespuesta.Height = new GridLength(height, GridUnitType.Star);
                await Task.Delay(10);
            }
            numPreguntas++;
            // Shows the score against the number answered, e.g. "3 <label>5" after five questions.
            btPuntos.Text = puntos.ToString() + " " + AppLocation.GetTextLocation(TextLocationID.Quiz_Aciertos) + numPreguntas.ToString();
            if (numPreguntas >= 10)
            {
                // "*" in the localized text becomes the score, and the question count is appended.
                string cadena = AppLocation.GetTextLocation(TextLocationID.Quiz_Final).Replace("*", puntos.ToString()) + numPreguntas.ToString();
                await DisplayAlert("Quiz", cadena, "OK");
                // Returns without showing Next, so the quiz stops after the tenth question.
                return;
            }
            ShowNextButton();
        }

        private void HideNextButton()
        {
            btNext.IsVisible = false;
        }
        
        private void ShowNextButton()
        {
            btNext.IsVisible = true;
        }

        private void ctA_Clicked(object sender, EventArgs e)
        {
            Responder("A");
        }

        private void ctB_Clicked(object sender, EventArgs e)
        {
            Responder("B");
        }

        private void ctC_Clicked(object sender, EventArgs e)
        {
            Responder("C");
        }

        private void btNext_Clicked(object sender, EventArgs e)
        {
            GetNextItem();
        }
    }
}
