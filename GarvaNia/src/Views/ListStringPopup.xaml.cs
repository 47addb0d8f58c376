using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace GarvaNia.Views
{
    /// <summary>
    /// Lista de textos para elegir uno. Al elegir se cierra y llama a onExit con el texto y su
    /// posición; si se cierra sin elegir, con null y -1.
    /// </summary>
    public partial class ListStringPopup : PopupPage
    {
        public FontSizeProvider FontSizeProvider { get; set; }

        Action<string, int> onExit;
        bool elegido = false;

        public ListStringPopup(string title, List<string> items, Action<string, int> action)
        {
            FontSizeProvider = new FontSizeProvider();
            BindingContext = this;
            InitializeComponent();

            ctTitulo.Text = title;
            lstItems.ItemsSource = items;
            onExit = action;
        }

        private async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (elegido) return;
            elegido = true;
            await PopupNavigation.Instance.PopAsync();
            onExit?.Invoke((string)e.Item, e.ItemIndex);
        }

        protected override async Task OnDisappearingAnimationEndAsync()
        {
            await base.OnDisappearingAnimationEndAsync();
            if (!elegido)
            {
                elegido = true;
                onExit?.Invoke(null, -1);
            }
        }
    }
}
