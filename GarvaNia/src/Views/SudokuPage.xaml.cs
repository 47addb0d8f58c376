/*
 * Runs a Sudoku page whose puzzle lives in the static Game, with ctCanvas holding the selected
 * cell and number. The constructor restores a saved game from a delimited string, or hides the
 * canvas until a level is chosen. Number buttons either set the selected cell's value or toggle
 * its pencil-mark candidates. Setting a value, restoring a game or using Help goes through
 * OnCellChanged, which checks collisions, disables buttons for finished numbers, repaints,
 * optionally saves and checks for a win. SetLevel builds a new puzzle by revealing or hiding
 * random cells.
 */
using GarvaNia.Models;
using Rg.Plugins.Popup.Extensions;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace GarvaNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SudokuPage : ContentPage
    {
        const string key = "sudoku";
        /// <summary>
        /// The saved string must start with this token; any other value makes the constructor
        /// ignore the stored game and hide the canvas.
        /// </summary>
        const string version = "9x9v2";

		/// <summary>
		/// Static, so every page instance shares one game; each constructor calls InitGame on it
		/// before restoring.
		/// </summary>
		public static Sudoku.SudokuGame Game = new Sudoku.SudokuGame();

		TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();

		public SudokuPage()
		{
			GlobalVars.AddUsoApp("*Sudoku", false);
			Game.InitGame();
			InitializeComponent();
			GlobalPages.InitializePage(this, true);
			tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;

			Title = AppLocation.GetTextLocation(TextLocationID.Sudoku_Titulo);
			if (GlobalVars.IsKeyStored(key))
			{
				// The fields are the version, then for each cell of each group in order: Number,
				// NumberToShow, the Fixed flag as 1 or 0, and the nine Possibles. That is 12
				// fields per cell, in the same order SaveGame writes them.
				string[] cadena = GlobalVars.GetKey(key).Split(GlobalVars.FIELDSEPARATOR_Char);
				if (cadena[0] == version)
				{
					int iPos = 1;
					foreach (Sudoku.SudokuGroup group in Game.Groups)
					{
						foreach (Sudoku.SudokuCell cell in group.Cells)
						{
							cell.Number = byte.Parse(cadena[iPos++]);
							cell.NumberToShow = byte.Parse(cadena[iPos++]);
							cell.Fixed = byte.Parse(cadena[iPos++]) == 1;
							for (int i = 0; i < 9; i++)
							{
								cell.Possibles[i] = byte.Parse(cadena[iPos++]);
							}
						}
					}
					// Passes false so refreshing collisions and buttons does not rewrite the save
					// that was just read.
					OnCellChanged(false);
				}
				else
					ctCanvas.IsVisible = false;
			}
			else
				ctCanvas.IsVisible = false;
		}


        /// <summary>
        /// Gives tap feedback by dimming the image to half opacity for 200 ms.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
			if (sender is Image img)
			{
				img.Opacity = 0.5;
				await Task.Delay(200);
				img.Opacity = 1;
			}
		}

		void SaveGame()
		{
			// Every field, including the last, is followed by a separator, so splitting yields a
			// trailing empty element that the loader never reads.
			string cadena = version + GlobalVars.FIELDSEPARATOR;

			foreach (Sudoku.SudokuGroup group in Game.Groups)
			{
				foreach (Sudoku.SudokuCell cell in group.Cells)
				{
					cadena += cell.Number.ToString() + GlobalVars.FIELDSEPARATOR;
					cadena += cell.NumberToShow.ToString() + GlobalVars.FIELDSEPARATOR;
					cadena += (cell.Fixed ? "1" : "0") + GlobalVars.FIELDSEPARATOR;
					for (int i = 0; i < 9; i++)
					{
						cadena += cell.Possibles[i].ToString() + GlobalVars.FIELDSEPARATOR;
					}
				}
			}

			GlobalVars.StoreKey(key, cadena);
		}

		void Help_Click(object sender, EventArgs e)
        {
            Help();
        }

		void Help()
        {
			// Reveals the selected cell's solution and makes it the highlighted number; does
			// nothing if no cell is selected.
			if (ctCanvas.cellSelected != null)
			{
				ctCanvas.cellSelected.NumberToShow = ctCanvas.cellSelected.Number;
				ctCanvas.numberSelected = ctCanvas.cellSelected.Number;
				OnCellChanged(true);
			}
        }
		
		void Label_MouseDown(object sender, EventArgs e)
		{
			string strNumero = (sender as MyButton).Text;
			// Tag "M" means the button sets the cell's value; any other tag toggles a candidate.
			// Text must be 1 to 9, because it indexes Possibles at numero - 1.
			string strTipo = (sender as MyButton).Tag;
			byte numero = byte.Parse(strNumero);
			var cell = ctCanvas.cellSelected;
			if (cell == null)
				return;
			if (cell.Fixed)
				return;
			if (strTipo == "M")
			{
				// A cell already showing its correct number is locked. Otherwise, pressing the
				// shown number clears the cell to 0, and any other number replaces it: showing 0,
				// pressing 5 gives 5, and pressing 5 again gives 0.
				if (cell.NumberToShow == cell.Number)
					return;
				if (cell.NumberToShow == numero)
					cell.NumberToShow = 0;
				else
					cell.NumberToShow = numero;

				ctCanvas.numberSelected = numero;
				OnCellChanged(true);
				return;
			}
			// Each candidate slot holds either its own number or 0; pressing 4 toggles
			// Possibles[3] between 4 and 0. Candidate changes only repaint and are not saved.
			if (cell.Possibles[numero - 1] == numero)
				cell.Possibles[numero - 1] = 0;
			else
				cell.Possibles[numero - 1] = numero;
			RepaintCanvas();
		}

		void Button_Click(object sender, EventArgs e)
		{
			int level = int.Parse((sender as MyButton).Tag);
			SetLevel(level);
		}

		void SetLevel(int nivel)
		{
			// Counts how many cells to reveal.
			int casillasMostradas = 81; // Level 0

			if (nivel == 1)
				casillasMostradas = 36;

			if (nivel == 2)
				casillasMostradas = 28;

			if (nivel == 3)
				casillasMostradas = 17;

			Game.InitGame();
			System.Random random = new Random();

			// Reveals one random cell per group, then reveals further random cells until the count
			// is used up, retrying any cell already shown. Within a group, column i and row j map
			// to index i + j * 3.
			if (nivel == 3)    // Special level 3 (show 1 number per group)
			{
				Game.HideAllNumbers();
				foreach (Sudoku.SudokuGroup group in Game.Groups)
				{
					int i = random.Next(3);
					int j = random.Next(3);
					Sudoku.SudokuCell cell = group.Cells[i + j * 3];
					cell.NumberToShow = cell.Number;
					cell.Fixed = true;
					casillasMostradas--;
				}


                while (casillasMostradas-- > 0)    
                {
                    Sudoku.SudokuCell cell;
                    do
                    {
                        int g = random.Next(9);
                        int i = random.Next(3);
                        int j = random.Next(3);
                        cell = Game.Groups[g].Cells[i + j * 3];
                    }
                    while (cell.NumberToShow != 0);
                    cell.NumberToShow = cell.Number;
                    cell.Fixed = true;
                }
            }
			else   // Levels 0, 1 and 2
            {
				// Hides random cells until the target is reached, skipping picks that are already
				// hidden. For level 1, 81 - 36 = 45 cells are hidden.
				int casillasOcultas = 81 - casillasMostradas;
				int iOcult = 0;
				while (iOcult < casillasOcultas)
				{
					int g = random.Next(9);
					int i = random.Next(3);
					int j = random.Next(3);
					Sudoku.SudokuCell cell = Game.Groups[g].Cells[i + j * 3];
					if (cell.NumberToShow == 0)
						continue;
					cell.NumberToShow = 0;
					cell.Fixed = false;
					iOcult++;
				}
			}

			// Re-enables buttons that OnCellChanged may have disabled during the previous game.
			EnableNumberButtons();
			ctCanvas.Reset();
            RepaintCanvas();
            ctCanvas.IsVisible = true;
        }

		void OnCellChanged(bool save)
       {
			Game.CheckCollide();

			// For each number CheckNumberNotNeeded reports, removes it as a candidate and disables
			// every MyButton showing that number in any Grid under ctNumAyuda.
			for (byte value = 1; value <= 9; value++)
				if (Game.CheckNumberNotNeeded(value))
                {
					Game.RemoveNumberAsPossible(value);
					string strValue = value.ToString();
					foreach (View grid in ctNumAyuda.Children)
					{
						if (!(grid is Grid gridNumeros))
							continue;

						foreach (View child in gridNumeros.Children)
						{
							if (!(child is MyButton boton))
								continue;
							if (boton.Text != strValue)
								continue;
							boton.IsEnabled = false;
						}
					}
				}

			RepaintCanvas();
			if (save)
				SaveGame();
            if (Game.CheckWin())
            {
                base.DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Sudoku_Titulo), AppLocation.GetTextLocation(TextLocationID.Sudoku_Winner), "OK");

            }
        }

		/// <summary>
		/// Enables all nine number buttons in every Grid under ctNumAyuda.
		/// </summary>
		void EnableNumberButtons()
        {
			for (byte value = 1; value <= 9; value++)
			{
				string strValue = value.ToString();
				foreach (View grid in ctNumAyuda.Children)
				{
					if (!(grid is Grid gridNumeros))
						continue;

					foreach (View child in gridNumeros.Children)
					{
						if (!(child is MyButton boton))
							continue;
						if (boton.Text != strValue)
							continue;
						boton.IsEnabled = true;
					}
				}
			}
		}

		/// <summary>
		/// Redibujar formulario
		/// </summary>
		void RepaintCanvas()
        {
			ctCanvas.ReDraw();
		}

		void CtShow_Toggled(object sender, ToggledEventArgs e)
		{
			RepaintCanvas();
		}

		void ToolbarItemHelp_Clicked(object sender, EventArgs e)
		{
			Help();
		}

		void ToolbarItem_Clicked(object sender, EventArgs e)
		{
			AskLevel();
		}

		void AskLevel()
        {
			Action<int> action = async level =>
			{
				// Level 0 from the popup is ignored; any other level asks for confirmation before
				// replacing the current game.
				if (level != 0)
					if (await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Sudoku_Titulo), AppLocation.GetTextLocation(TextLocationID.Games_StartNewGame), "OK", "NO"))
						SetLevel(level);
			};
			SelectLevelPopup popup = new SelectLevelPopup(action);
			Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup, true);
		}
	}
}
