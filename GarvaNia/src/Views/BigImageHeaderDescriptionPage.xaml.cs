/*
 * Shows a page whose title and list entries follow the configured language. Selecting an entry
 * either opens its web address or pushes a detail page for it, reusing the page data stored by the
 * constructor.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GarvaNia.Models;
using System.Linq;
using Xamarin.Forms.PlatformConfiguration.TizenSpecific;
using System.Collections.Generic;

namespace GarvaNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BigImageHeaderDescriptionPage : ContentPage
    {
        /// <summary>
        /// Kept so the selection handler can pass the page data to the detail page.
        /// </summary>
        PaginaTipo1 pagina;

        public FontSizeProvider FontSizeProvider => GlobalVars.FontSizeProvider;

        public BigImageHeaderDescriptionPage(PaginaTipo1 pageTipo1)
        {
            pagina = pageTipo1;


            // The page is its own binding context, so XAML can bind to FontSizeProvider.
            this.BindingContext = this;

            InitializeComponent();

            // If no language matches, Title stays unset.
            if (GlobalVars.Configuracion.Idioma == Idiomas.Castellano)
            {
                this.Title = pageTipo1.Titulo;
            }
            if (GlobalVars.Configuracion.Idioma == Idiomas.Ingles)
            {
                this.Title = pageTipo1.TituloING;
            }
            if (GlobalVars.Configuracion.Idioma == Idiomas.Aleman)
            {
                this.Title = pageTipo1.TituloALE;
            }
            if (GlobalVars.Configuracion.Idioma == Idiomas.Frances)
            {
                this.Title = pageTipo1.TituloFRA;
            }

            // Only items whose Idioma equals the configured suffix are listed; with no match the
            // list is empty.
            List<ItemsTipo1> LosItems = pageTipo1.Items.Where(a => a.Idioma == GlobalVars.Configuracion.SufijoIdioma).ToList();

            // Zero keeps the list's default row height.
            if (pageTipo1.RowHeight != 0)
            {
                lstNews.RowHeight = pageTipo1.RowHeight;
            }
            lstNews.ItemsSource = LosItems;
        }
        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as ItemsTipo1;
            if (item == null)
            {
                return;
            }

            // Clearing the selection lets the same item be tapped again; the change event this
            // raises carries null and is dropped by the check above.
            lstNews.SelectedItem = null;

            if (item.AbrirNavegador)
            {
                Device.OpenUri(new Uri(item.Web));
            }
            else
            {
                await Navigation.PushAsync(new HotelDetailPage(pagina, item));
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
