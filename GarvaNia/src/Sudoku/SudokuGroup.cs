/*
 * Holds one 3×3 block of nine SudokuCell objects stored row by row, with index = X + Y*3. It
 * answers the per-block questions that SudokuGame adds up: whether the shown digits match Number,
 * how many do not, and whether a digit still has to be shown. It also flags repeated shown digits
 * inside the block.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorviDex;

namespace Sudoku
{
    public class SudokuGroup
    {
        public SudokuCell[] Cells = new SudokuCell[9];

        public SudokuGroup()
        {
            Init();
        }

        public void Init()
        {
            for (int i = 0; i < 9; i++)
            {
                // Existing cells are kept and only reset, so repeated Init calls keep the same
                // objects and their shown digits and flags.
                if (Cells[i] == null)
                    Cells[i] = new SudokuCell(this, i % 3, i / 3);
                Cells[i].Init();
            }
        }

        public bool CheckNumberNotNeeded(byte number)
        {
            foreach (var cell in Cells)
            {
                if (cell.Number == number && cell.Number != cell.NumberToShow)
                    return false;
            }
            return true;
        }

        public bool CheckWin()
        {
            foreach (var cell in Cells)
            {
                if (cell.Number != cell.NumberToShow)
                    return false;
            }
            return true;
        }

        public int CellsLeft()
        {
            var left = 0;
            foreach (var cell in Cells)
            {
                if (cell.Number == cell.NumberToShow)
                    left++;
            }
            // Counts matching cells, then subtracts: 7 matching cells leave 2.
            return 9 - left;
        }

        public void CheckCollide()
        {
            for (int i = 0; i < 9; i++)
            {
                var cellSource = Cells[i];

                for (int j = i + 1; j < 9; j++)
                {
                    var cellCol = Cells[j];
                    // Empty cells (0) never collide.
                    if (cellSource.NumberToShow != 0 && cellSource.NumberToShow == cellCol.NumberToShow)
                    {
                        // Only sets flags, so ClearCollide must run first for old marks to go
                        // away.
                        cellSource.Collide = cellCol.Collide = true;
                    }
                }
            }
        }

        public void ClearCollide()
        {
            foreach (var cell in Cells)
            {
                cell.Collide = false;
            }
        }

        public void RemoveNumberAsPossible(byte number)
        {
            foreach (var cell in Cells)
            {
                // number must be 1–9; slot number-1 is zeroed in every cell.
                cell.Possibles[number - 1] = 0;
            }
        }
    }
}
