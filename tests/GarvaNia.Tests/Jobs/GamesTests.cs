/*
 * Plays the hotel's three games on a fresh install of hotel 2. Sudoku is checked from screenshots
 * of its canvas by counting pixels of fixed colours in each cell. The quiz is checked against the
 * correct answers read from the question file in storage. Memory is played by remembering which
 * image each turned-up card showed. Touches are sent on a scale of one third of the screenshot's
 * pixels.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using SkiaSharp;
using Xunit;

namespace GarvaNia.Tests.Jobs
{
    [Collection("Phone")]
    public class GamesTests
    {
        /// <summary>A new install with hotel 2, whose games icon is open, at MainPage.</summary>
        static Phone Hotel2()
        {
            var phone = new Phone();
            // Each command acts on the screen the previous one left: pick the second hotel, choose
            // English, confirm twice, dismiss two notices, and reach the main page.
            foreach (var command in new[] { "select lstHoteles 1", "tap ImgIngles", "tap BtCheck", "tap BtCheck", "answer OK", "answer OK", "tap BtOk" })
                phone.Do(command);
            Assert.Contains("Hotel Mar Demo", phone.Screen);
            return phone;
        }

        static Phone Game(string button)
        {
            var phone = Hotel2();
            var screen = phone.Do($"tap {phone.Data}/files/2_Juegos.png");
            Assert.Contains("[GamesPage] Title: Games", screen);
            Assert.Contains("Button BtQuiz: The question and answer game", screen);
            phone.Do("tap " + button);
            return phone;
        }

        // The sudoku board as drawn: per cell, its pixels of one colour (orange fixed, black typed, red wrong).
        static SKBitmap Board(Phone phone)
        {
            string file = Path.Combine(phone.Data, "board.png");
            // Each call overwrites the same board.png, so an earlier bitmap stays valid only
            // because it is already decoded.
            phone.Do("shot ctCanvas " + file);
            return SKBitmap.Decode(file);
        }

        static int Pixels(SKBitmap board, int cell, SKColor color)
        {
            // Cell c lies at column c%9 and row c/9. Only the middle two thirds of the cell are
            // scanned, so grid lines are not counted. Trace: width 900 gives w 100, and cell 10
            // scans x from 116 to 183.
            int w = board.Width / 9, h = board.Height / 9, n = 0;
            for (int x = cell % 9 * w + w / 6; x < (cell % 9 + 1) * w - w / 6; x++)
                for (int y = cell / 9 * h + h / 6; y < (cell / 9 + 1) * h - h / 6; y++)
                    if (board.GetPixel(x, y) == color) n++;
            return n;
        }

        /// <summary>
        /// The point is the cell's centre in screenshot pixels divided by 3. Trace: width 1080 and
        /// cell 10 give x = 1.5 × 1080 / 27 = 60.
        /// </summary>
        static void Touch(Phone phone, SKBitmap board, int cell)
            => phone.Do(FormattableString.Invariant($"touch ctCanvas {(cell % 9 + 0.5) * board.Width / 27} {(cell / 9 + 0.5) * board.Height / 27}"));

        [Fact]
        public void SudokuLevelNumbersMarksHelpAndSavedGame()
        {
            using var phone = Game("BtSudoku");
            Assert.DoesNotContain("ctCanvas", phone.Screen);
            Assert.Contains("Label ctTexto: Choose the level", phone.Do("tap New"));
            Assert.Contains("alert: Sudoku: Do you want to start a new game?", phone.Do("tap BtNivel3"));
            Assert.Contains("SKCanvasView ctCanvas", phone.Do("answer OK"));

            var board = Board(phone);
            // Level 3 starts with 17 given (orange) cells.
            Assert.Equal(17, Enumerable.Range(0, 81).Count(c => Pixels(board, c, SKColors.Orange) > 0));
            // Two empty cells of one row get the same number: both are shown red.
            int row = Enumerable.Range(0, 9).First(r => Enumerable.Range(r * 9, 9).Count(c => Pixels(board, c, SKColors.Orange) == 0) >= 2);
            var empty = Enumerable.Range(row * 9, 9).Where(c => Pixels(board, c, SKColors.Orange) == 0).Take(2).ToArray();
            Touch(phone, board, empty[0]);
            // The first button labelled 5 adds a pencil mark; "5#2", the second control labelled
            // 5, enters the number.
            phone.Do("tap 5");
            Assert.True(Pixels(Board(phone), empty[0], SKColors.Black) > 0, "pencil mark");
            phone.Do("tap 5#2");
            Touch(phone, board, empty[1]);
            phone.Do("tap 5#2");
            board = Board(phone);
            Assert.All(empty, c => Assert.True(Pixels(board, c, SKColors.Red) > 0, "collision at " + c));
            // On Touch's scale, Width/3 is the canvas's right and bottom edge, which is on no
            // cell, and the touch must not raise an exception.
            Assert.DoesNotContain("! exception", phone.Do(FormattableString.Invariant($"touch ctCanvas {board.Width / 3f} {board.Height / 3f}")));

            foreach (int c in empty)
            {
                Touch(phone, board, c);
                // Help ("*") fills the cell with its right number, which clears the red and leaves
                // black digits.
                phone.Do("tap *");
            }
            board = Board(phone);
            Assert.All(empty, c => Assert.True(Pixels(board, c, SKColors.Red) == 0 && Pixels(board, c, SKColors.Black) > 0, "help at " + c));

            // Leaving and reopening restores the saved game, compared cell by cell on whether
            // orange and black pixels are present.
            phone.Do("back");
            Assert.Contains("SKCanvasView ctCanvas", phone.Do("tap BtSudoku"));
            var restored = Board(phone);
            Assert.All(Enumerable.Range(0, 81), c => Assert.Equal(
                (Pixels(board, c, SKColors.Orange) > 0, Pixels(board, c, SKColors.Black) > 0),
                (Pixels(restored, c, SKColors.Orange) > 0, Pixels(restored, c, SKColors.Black) > 0)));
        }

        [Fact]
        public void SudokuFilledByHelpIsWon()
        {
            using var phone = Game("BtSudoku");
            phone.Do("tap New");
            phone.Do("tap BtNivel1");
            phone.Do("answer OK");
            var board = Board(phone);
            // Every empty cell is filled by help; no alert may appear before the last one.
            foreach (int c in Enumerable.Range(0, 81).Where(c => Pixels(board, c, SKColors.Orange) == 0))
            {
                Assert.DoesNotContain("alert:", phone.Screen);
                Touch(phone, board, c);
                phone.Do("tap *");
            }
            Assert.Contains("alert: Sudoku: Congratulations, you have completed the Sudoku", phone.Screen);
            // After the win, all 18 number buttons (two per digit) are disabled.
            Assert.Equal(18, Regex.Matches(phone.Screen, @"Button: \d \(disabled\)").Count);
        }

        [Fact]
        public void QuizTenQuestionsAnswerAndScore()
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "GarvaNia.sln"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
            // Maps each English question to its correct answer letter.
            var correcta = XDocument.Load(Path.Combine(root, "stubs/storage/garvania/Cultura.xml")).Root.Elements("row")
                .ToDictionary(r => (string)r.Element("PreguntaING"), r => (string)r.Element("RespuestaCorrecta"));

            using var phone = Game("BtQuiz");
            for (int i = 1; i <= 10; i++)
            {
                string pregunta = Regex.Match(phone.Screen, "Label etCabecera: (.*)").Groups[1].Value.TrimEnd();
                // The first question is answered wrong, the others right.
                string respuesta = i == 1 ? "ABC".First(l => l.ToString() != correcta[pregunta]).ToString() : correcta[pregunta];
                var screen = phone.Do("tap ct" + respuesta);
                Assert.Contains("Label etRespuesta: ", screen);
                // After question i, with only the first answered wrong, the score is i - 1.
                // Tapping the right answer after a wrong one still leaves the score at 0.
                Assert.Contains($"toolbar: {i - 1} ", screen);
                if (i == 1)
                    Assert.Contains("toolbar: 0 ", phone.Do("tap ct" + correcta[pregunta]));
                // Next is offered on all but the tenth question, and the question shown changes.
                Assert.Equal(i < 10, screen.Contains("Button btNext"));
                if (i < 10)
                    Assert.DoesNotContain(pregunta, phone.Do("tap btNext"));
            }
            Assert.Contains("alert: Quiz: You have got 9 right out of 10", phone.Screen);

            // A stored list that is no JSON is downloaded again.
            phone.Dispose();
            // Spoils the stored quiz list in the data folder, then starts a phone on the same
            // folder. The first question must still load, since the list is downloaded again.
            Phone.Spoil(phone.Data, "cultural");
            using var again = new Phone(phone.Data);
            again.Do("answer OK"); // the day's popup, if shown
            // Closes any popup so that the main page's icons can be tapped.
            again.Do("outside");
            again.Do($"tap {phone.Data}/files/2_Juegos.png");
            var first = again.Do("tap BtQuiz");
            Assert.DoesNotContain("! exception", first);
            Assert.Matches("Label etCabecera: .*[?]", first);
        }

        [Fact]
        public void MemoryPairsFoundAndWon()
        {
            using var phone = Game("BtParejas");
            Assert.Contains("Label ctTexto: Choose the level", phone.Do("tap New"));
            phone.Do("tap BtNivel1");
            // The image names of tappable images, in screen order. "DorsoCarta.png" is a card
            // showing its back.
            string[] Cards() => Regex.Matches(phone.Screen, @"^Image: (\S+) \(tap\)", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(16, Cards().Count(c => c == "DorsoCarta.png"));
            // A card is tapped by its place: the Nth of the cards showing the same image.
            string Tap(int card)
            {
                var cards = Cards();
                // Trace: with the cards ["A", "DorsoCarta.png", "DorsoCarta.png"], Tap(2) sends
                // "tap DorsoCarta.png#2". It returns the image the card shows after the tap.
                phone.Do($"tap {cards[card]}#{cards.Take(card + 1).Count(c => c == cards[card])}");
                return Cards()[card];
            }
            var seen = new string[16];
            bool Down(int c) => Cards()[c] == "DorsoCarta.png";
            while (Enumerable.Range(0, 16).Any(Down))
            {
                // Turns a face-down card that is either unseen or whose remembered image matches
                // another face-down card, so a known pair is finished first.
                int first = Enumerable.Range(0, 16).First(c => Down(c) && (seen[c] == null || Enumerable.Range(0, 16).Any(o => o != c && Down(o) && seen[o] == seen[c])));
                seen[first] = Tap(first);
                // A known partner is turned if there is one (-1 if none); otherwise a card that
                // has not been seen yet is turned.
                int pair = Enumerable.Range(0, 16).FirstOrDefault(o => o != first && Down(o) && seen[o] == seen[first], -1);
                int second = pair >= 0 ? pair : Enumerable.Range(0, 16).First(o => o != first && Down(o) && seen[o] == null);
                string shown = Tap(second);
                if (pair >= 0) Assert.Equal(seen[first], shown);
                // If the pair fails and the card already shows its back again, nothing is learned
                // about it; otherwise its image is remembered.
                if (shown != "DorsoCarta.png") seen[second] = shown;
            }
            Assert.Contains("alert: Memory: Congratulations, you have completed the game", phone.Screen);
        }
    }
}
