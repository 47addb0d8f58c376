/*
 * Sets the localized title and button labels, and shows each game button according to the guion's
 * flags. Each tap pushes the chosen game's page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarvaNia.Views
{
    /// <summary>
    /// Juegos que el guion permite: Sudoku y Parejas con AllowGames, el Quiz con AllowQuizGame.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GamesPage : ContentPage
    {
        public FontSizeProvider FontSizeProvider { get { return GlobalVars.FontSizeProvider; } }

        public GamesPage()
        {
            BindingContext = this;
            InitializeComponent();
            GlobalPages.InitializePage(this, true);

            Title = AppLocation.GetTextLocation(TextLocationID.Games_Titulo);
            BtSudoku.Text = AppLocation.GetTextLocation(TextLocationID.Games_Sudoku);
            BtQuiz.Text = AppLocation.GetTextLocation(TextLocationID.Games_Quiz);
            BtParejas.Text = AppLocation.GetTextLocation(TextLocationID.Games_Parejas);

            // Sudoku and Parejas share the single AllowGames flag; if both flags are false, the
            // page shows no buttons.
            BtSudoku.IsVisible = BtParejas.IsVisible = GlobalVars.Guion.AllowGames;
            BtQuiz.IsVisible = GlobalVars.Guion.AllowQuizGame;
        }

        private async void BtSudoku_Clicked(object sender, EventArgs e)
        {
            // Each tap builds a new page, so a game never resumes an earlier instance.
            await Navigation.PushAsync(new SudokuPage());
        }

        private async void BtQuiz_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CulturaPage());
        }

        private async void BtParejas_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ParejasPage());
        }
    }
}
