/*
 * Runs a memory card-matching game on a square grid. Choosing a level builds a grid of face-down
 * CardImage cells in ctGrid and gives each randomly chosen picture to two random free cells. It
 * then shows every face for a while before letting the player turn cards two at a time. One shared
 * TapGestureRecognizer sends card taps to Button_Clicked, whose turn state (primeraCartaMostrada,
 * permitirMostrarCartas, numCartasDestapadas) SetLevel resets for each new board. The constructor
 * also starts a static SudokuGame, whose cells SaveGame writes to storage under this page's key.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarvaNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParejasPage : ContentPage
    {
        /// <summary>
        /// State of one grid cell, linked both ways with its CardImage so a tap on the image can
        /// reach the cell's data.
        /// </summary>
        public class Pareja
        {
            public CardImage Button;
            /// <summary>
            /// True once the card has been matched with its pair; matched cards ignore further
            /// taps.
            /// </summary>
            public bool Destapada;
            /// <summary>
            /// Set while building a board, so the empty-cell search never places two pictures in
            /// one cell.
            /// </summary>
            public bool Asignada;
            public FileImageSource Imagen;
            public int X;
            public int Y;

        }

        /// <summary>
        /// Image that carries its Pareja, so the shared tap handler can tell which card was tapped.
        /// </summary>
        public class CardImage : Image
        {
            public Pareja Pareja;
        }

        /// <summary>
        /// Static, so every ParejasPage instance shares one game, and each constructor call runs
        /// InitGame on it again.
        /// </summary>
        public static Sudoku.SudokuGame Game = new Sudoku.SudokuGame();

        /// <summary>
        /// Storage key and format tag used by SaveGame; the tag is the first field of the saved
        /// string.
        /// </summary>
        private const string key = "parejas";
        private const string version = "v1";

        /// <summary>
        /// Board indexed [X, Y], that is [column, row]. The grid is always square, so loops over
        /// [row, col] still reach every cell.
        /// </summary>
        private Pareja[,] cartas;

        /// <summary>
        /// Picture names split on ';' into 100 entries. The selection loop in SetLevel uses index 0
        /// as its "not chosen yet" value, so entry 0 is never placed on a board.
        /// </summary>
        private string[] imagenes = ("animals_01;" +
                                     "animals_02;" +
                                     "animals_03;" +
                                     "animals_04;" +
                                     "animals_05;" +
                                     "animals_06;" +
                                     "animals_07;" +
                                     "animals_08;" +
                                     "animals_09;" +
                                     "animals_10;" +
                                     "animals_100;" +
                                     "animals_11;" +
                                     "animals_12;" +
                                     "animals_13;" +
                                     "animals_14;" +
                                     "animals_15;" +
                                     "animals_16;" +
                                     "animals_17;" +
                                     "animals_18;" +
                                     "animals_19;" +
                                     "animals_20;" +
                                     "animals_21;" +
                                     "animals_22;" +
                                     "animals_23;" +
                                     "animals_24;" +
                                     "animals_25;" +
                                     "animals_26;" +
                                     "animals_27;" +
                                     "animals_28;" +
                                     "animals_29;" +
                                     "animals_30;" +
                                     "animals_31;" +
                                     "animals_32;" +
                                     "animals_33;" +
                                     "animals_34;" +
                                     "animals_35;" +
                                     "animals_36;" +
                                     "animals_37;" +
                                     "animals_38;" +
                                     "animals_39;" +
                                     "animals_40;" +
                                     "animals_41;" +
                                     "animals_42;" +
                                     "animals_43;" +
                                     "animals_44;" +
                                     "animals_45;" +
                                     "animals_46;" +
                                     "animals_47;" +
                                     "animals_48;" +
                                     "animals_49;" +
                                     "animals_50;" +
                                     "animals_51;" +
                                     "animals_52;" +
                                     "animals_53;" +
                                     "animals_54;" +
                                     "animals_55;" +
                                     "animals_56;" +
                                     "animals_57;" +
                                     "animals_58;" +
                                     "animals_59;" +
                                     "animals_60;" +
                                     "animals_61;" +
                                     "animals_62;" +
                                     "animals_63;" +
                                     "animals_64;" +
                                     "animals_65;" +
                                     "animals_66;" +
                                     "animals_67;" +
                                     "animals_68;" +
                                     "animals_69;" +
                                     "animals_70;" +
                                     "animals_71;" +
                                     "animals_72;" +
                                     "animals_73;" +
                                     "animals_74;" +
                                     "animals_75;" +
                                     "animals_76;" +
                                     "animals_77;" +
                                     "animals_78;" +
                                     "animals_79;" +
                                     "animals_80;" +
                                     "animals_81;" +
                                     "animals_82;" +
                                     "animals_83;" +
                                     "animals_84;" +
                                     "animals_85;" +
                                     "animals_86;" +
                                     "animals_87;" +
                                     "animals_88;" +
                                     "animals_89;" +
                                     "animals_90;" +
                                     "animals_91;" +
                                     "animals_92;" +
                                     "animals_93;" +
                                     "animals_94;" +
                                     "animals_95;" +
                                     "animals_96;" +
                                     "animals_97;" +
                                     "animals_98;" +
                                     "animals_99").Split(';');

        /// <summary>
        /// One recognizer is attached to every card, so a single handler receives all card taps.
        /// </summary>
        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
        /// <summary>
        /// Back face shared by all cards, both for the face-down state and for turning cards back
        /// over.
        /// </summary>
        private FileImageSource imagenDorso = new FileImageSource()
        {
            File = "DorsoCarta.png"
        };
        /// <summary>
        /// Board side length. SetLevel only sets it for levels 1 to 3; any other level keeps the
        /// previous value.
        /// </summary>
        private int numFilas = 81;
        /// <summary>
        /// Cards on the board (numFilas squared). It is 0 until the first SetLevel, which the level
        /// popup relies on to skip its confirmation.
        /// </summary>
        private int numElementos;

        Random ran = new Random();

        public ParejasPage()
        {
            GlobalVars.AddUsoApp("*JuegoParejas", false);
            
            // Resets the shared SudokuGame on each page creation. No card board exists until a
            // level is chosen.
            Game.InitGame();

            // Must run before SetLevel, because that method uses ctGrid from the XAML.
            InitializeComponent();

            GlobalPages.InitializePage(this, true);

            // Handler wired once here; SetLevel only adds the same recognizer to each new card.
            this.tapGestureRecognizer.Tapped += this.TapGestureRecognizer_Tapped;

            this.Title = AppLocation.GetTextLocation(TextLocationID.Parejas_Titulo);
        }


        /// <summary>
        /// async void because it is an event handler and awaits the short opacity flash.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Card taps go straight to the game logic and return, so cards never get the flash
            // below.
            if (sender is CardImage carta)
            {
                this.Button_Clicked(carta);
                return;
            }

            // Any other Image using this recognizer only gets visual feedback: half opacity for
            // 200 ms.
            if (sender is Image img)
            {
                img.Opacity = 0.5;
                await Task.Delay(200);
                img.Opacity = 1;
            }
        }

        /// <summary>
        /// Writes the shared SudokuGame to storage as one separator-delimited string. Each cell
        /// adds Number, NumberToShow, Fixed as 1 or 0, and nine Possibles values, so every cell
        /// adds 12 fields.
        /// </summary>
        private void SaveGame()
        {
            // Every field, the last one included, is followed by FIELDSEPARATOR.
            string s = version + GlobalVars.FIELDSEPARATOR;

            foreach (var group in Game.Groups)
            {
                foreach (var cell in group.Cells)
                {
                    s += cell.Number.ToString() + GlobalVars.FIELDSEPARATOR;
                    s += cell.NumberToShow.ToString() + GlobalVars.FIELDSEPARATOR;
                    s += (cell.Fixed ? "1" : "0") + GlobalVars.FIELDSEPARATOR;

                    // Assumes each cell's Possibles holds at least 9 entries.
                    for (int i = 0; i < 9; i++)
                    {
                        s += cell.Possibles[i].ToString() + GlobalVars.FIELDSEPARATOR;
                    }
                }
            }
            GlobalVars.StoreKey(ParejasPage.key, s);
        }

        /// <summary>
        /// Casts the sender to MyButton and parses its Text as a byte. byte.Parse throws when the
        /// text is not a whole number from 0 to 255.
        /// </summary>
        void Label_MouseDown(object sender, EventArgs e)
        {
            string s = (sender as MyButton).Text;
            var tag = (sender as MyButton).Tag;

            byte b = byte.Parse(s);
        }

        /// <summary>
        /// Level buttons carry their level number in Tag. int.Parse throws if Tag is not numeric.
        /// </summary>
        private void Button_Click(object sender, EventArgs e)
        {
            int nivel = int.Parse((sender as MyButton).Tag);

            this.SetLevel(nivel);
        }

        /// <summary>
        /// Chooses a free cell at random so that the two cards of a pair end up scattered.
        /// </summary>
        private void BuscarHuecoAleatorio(out int x, out int y)
        {
            // Up to 10 random tries. When the board is nearly full they often hit taken cells, so
            // the scan below guarantees a result.
            int veces = 10;
            while (veces-- > 0)
            {
                x = ran.Next(numFilas);
                y = ran.Next(numFilas);
                if (!cartas[x, y].Asignada)
                    return;
            }

            // The bool result is ignored. SetLevel asks for exactly numElementos cells (two per
            // pair), so a free cell always exists when this is called.
            this.BuscarHueco(out x, out y);
        }

        /// <summary>
        /// Row-major scan for the first unassigned cell. Returns false with -1, -1 only when every
        /// cell is taken.
        /// </summary>
        private bool BuscarHueco(out int x, out int y)
        {
            for (int row = 0; row < numFilas; row++)
            {
                for (int col = 0; col < numFilas; col++)
                {
                    if (!cartas[row, col].Asignada)
                    {
                        x = row;
                        y = col;
                        return true;
                    }
                }
            }

            x = y = -1;

            return false;
        }

        /// <summary>
        /// Rebuilds the whole board, places the pairs and starts the preview. Level 1 gives 4x4 (16
        /// cards, 8 pairs), level 2 gives 6x6 (18 pairs) and level 3 gives 8x8 (32 pairs). Every
        /// supported side length is even, so the cards always split into whole pairs.
        /// </summary>
        private void SetLevel(int nivel)
        {
            if (nivel == 1)
                numFilas = 4;
            if (nivel == 2)
                numFilas = 6;
            if (nivel == 3)
                numFilas = 8;

            // For example, 6 x 6 gives 36 cards; the winning check in Button_Clicked compares
            // against this number.
            numElementos = numFilas * numFilas;

            var grid = this.ctGrid;
            grid.RowDefinitions.Clear();
            grid.ColumnDefinitions.Clear();
            grid.Children.Clear();

            // Every row and column gets the same star weight, so the cells share the space
            // equally. On a 4x4 board each weight is 25.
            double perc = 100.0 / numFilas;

            for (int i = 0; i < numFilas; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(perc, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(perc, GridUnitType.Star) });
            }

            // A new array object. MostrarTodo compares references with it to see whether a newer
            // board has replaced the one it is previewing.
            cartas = new Pareja[numFilas, numFilas];
            for (int row = 0; row < numFilas; row++)
            {
                for (int col = 0; col < numFilas; col++)
                {
                    var pareja = new Pareja();
                    // X is the column and Y the row, matching the [col, row] index used just
                    // below.
                    pareja.X = col;
                    pareja.Y = row;

                    var img = new CardImage
                    {
                        Pareja = pareja,
                        Source = this.imagenDorso,
                        Aspect = Aspect.AspectFit
                    };

                    pareja.Button = img;

                    img
                        .GestureRecognizers
                        .Add(tapGestureRecognizer);

                    cartas[col, row] = pareja;

                    grid.Children.Add(img, col, row);
                }
            }

            // Each chosen picture goes to two cells. The usado array stops the same picture from
            // appearing in two pairs.
            int numElem = numElementos / 2;
            bool[] usado = new bool[imagenes.Length];
            for (int i = 0; i < numElem; i++)
            {
                // Draws again while the draw is 0 or an already used index. Only 99 pictures can
                // be chosen, which is enough for the 32 pairs of an 8x8 board.
                int numImagen = 0;
                while (numImagen == 0)
                {
                    numImagen = ran.Next(imagenes.Length);
                    if (usado[numImagen])
                        numImagen = 0;
                }

                usado[numImagen] = true;

                int x, y;
                // The pair shares one FileImageSource, so Button_Clicked can compare the two cards
                // by File.
                this.BuscarHuecoAleatorio(out x, out y);
                cartas[x, y].Asignada = true;
                var imgFile = new FileImageSource
                { 
                    File = imagenes[numImagen] 
                };
                cartas[x, y].Imagen = imgFile;

                this.BuscarHuecoAleatorio(out x, out y);
                cartas[x, y].Asignada = true;
                cartas[x, y].Imagen = imgFile;

            }

            // Taps stay blocked until MostrarTodo finishes turning the cards face down.
            this.permitirMostrarCartas = false;
            // Not awaited: the call returns at its first delay, after all faces are shown. The
            // turn state below is then reset while the preview goes on in the background.
            this.MostrarTodo();
            this.primeraCartaMostrada = null;
            this.numCartasDestapadas = 0;

        }

        /// <summary>
        /// Shows every card, waits, then turns them face down one by one. Taps are allowed again
        /// only after the last card is turned. A preview whose board was replaced by a new level
        /// stops, so it leaves the new board alone.
        /// </summary>
        private async Task MostrarTodo()
        {
            // Keeps the board this preview belongs to. If SetLevel runs again, this.cartas changes
            // and the checks below stop this preview.
            var tablero = this.cartas;
            for (int row = 0; row < numFilas; row++)
            {
                for (int col = 0; col < numFilas; col++)
                {
                    this.cartas[row, col].Button.Source = this.cartas[row, col].Imagen;
                }
            }

            // Preview time grows with board size: 4 s for 4x4, 8 s for 8x8. Turning the cards back
            // then takes 200 ms each, so 3.2 s for 16 cards.
            await Task.Delay(numFilas * 1000);
            if (tablero != this.cartas)
                return;

            for (int row = 0; row < numFilas; row++)
            {
                for (int col = 0; col < numFilas; col++)
                {
                    this.cartas[row, col].Button.Source = this.imagenDorso;
                    await Task.Delay(200);
                    if (tablero != this.cartas)
                        return;
                }
            }

            this.permitirMostrarCartas = true;

        }

        /// <summary>
        /// First card of the current turn, or null when no card is waiting for its match.
        /// </summary>
        private Pareja primeraCartaMostrada = null;
        /// <summary>
        /// Gate for card taps. It is false during the preview and while a second card is being
        /// resolved.
        /// </summary>
        private bool permitirMostrarCartas = false;

        /// <summary>
        /// Counts matched cards, two per pair. The game is won when it reaches numElementos.
        /// </summary>
        private int numCartasDestapadas = 0;    

        /// <summary>
        /// Runs one turn. The first tap stores the card; the second compares the two by picture
        /// file and either keeps both face up or turns both back over.
        /// </summary>
        private async void Button_Clicked(CardImage button)
        {
            if (! this.permitirMostrarCartas)
                return;
            var pareja = button.Pareja;

            // Matched cards and a second tap on the waiting card do nothing, so a card can never
            // be paired with itself.
            if (pareja.Destapada || pareja == this.primeraCartaMostrada)
                return;

            button.Source = pareja.Imagen;

            if (this.primeraCartaMostrada != null)
            {
                // Blocks further taps while the pair blinks or stays visible, so a third card
                // cannot start a new turn too early.
                this.permitirMostrarCartas = false;

                if (this.primeraCartaMostrada.Imagen.File == pareja.Imagen.File)
                {
                    pareja.Destapada = true;
                    this.primeraCartaMostrada.Destapada = true;
                    this.numCartasDestapadas += 2;

                    // Four blinks of 250 ms off and 250 ms on, about 2 seconds in all.
                    for (int i = 0; i < 4; i++)
                    {
                        this.primeraCartaMostrada.Button.Opacity = 0.1;
                        pareja.Button.Opacity = 0.1;
                        await Task.Delay(250);
                        this.primeraCartaMostrada.Button.Opacity = 1;
                        pareja.Button.Opacity = 1;
                        await Task.Delay(250);
                    }

                    // The winner alert is not awaited, so taps are allowed again straight after it
                    // appears.
                    if (this.numCartasDestapadas == numElementos)
                    {
                        this.DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Parejas_Titulo),
                        AppLocation.GetTextLocation(TextLocationID.Parejas_Winner),
                        "OK");
                    }

                }
                else
                {
                    // A mismatch stays visible for 1.5 s before both cards turn face down.
                    await Task.Delay(1500);

                    pareja.Button.Source = this.imagenDorso;
                    this.primeraCartaMostrada.Button.Source = this.imagenDorso;
                }

                // Runs after either result, so the next tap starts a new turn.
                this.permitirMostrarCartas = true;

                this.primeraCartaMostrada = null;
            }
            else
            {
                this.primeraCartaMostrada = pareja;
            }

        }

        /// <summary>
        /// Opens the level picker; its callback receives the chosen level.
        /// </summary>
        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            var popup = new SelectLevelPopup(
                    async (int nivel) =>
                    {
                        // Level 0 means nothing was chosen, so the board stays as it is.
                        if (nivel == 0)
                            return;
                        // Asks for confirmation only while a game is unfinished. Before the first
                        // level both counters are 0, and after a win they are equal, so no
                        // question is asked then.
                        if (this.numCartasDestapadas != numElementos)
                        {
                            var res = await this.DisplayAlert(
                                AppLocation.GetTextLocation(TextLocationID.Parejas_Titulo),
                                    AppLocation.GetTextLocation(TextLocationID.Games_StartNewGame),
                                    "OK",
                                    "NO");

                            if (!res)
                                return;
                        }

                        this.SetLevel(nivel);
                    }
                );
            // Not awaited; the callback runs later, when the popup reports a level.
            PopupNavigation.Instance.PushAsync(popup, true);
        }
    }

}
