/*
 * Builds a 9×9 board from nine SudokuGroup blocks and answers whole-board questions by asking each
 * group in turn. InitGame must run first: it creates the groups and copies each of the 81 values
 * read from SudoGen.Sudoku into both Number and NumberToShow, so every digit starts visible.
 * HideAllNumbers then blanks them. The win, remaining-count and collision checks all compare
 * NumberToShow with Number or with other shown digits.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorviDex;

namespace Sudoku
{
    public class SudokuGame
    {

        /// <summary>
        /// Indexed by block; GetCellFromXY treats indexes 0–2 as the top band of blocks, left to
        /// right.
        /// </summary>
        public SudokuGroup[] Groups = new SudokuGroup[9];

        public void InitGame()
        {
            SudoGen.GenerateGrid();
            for (int i = 0; i < 9; i++)
                Groups[i] = new SudokuGroup();
            for (int s = 0; s < 81; s++)
            {
                var square = SudoGen.Sudoku[s];
                // Region is used as 1-based, so subtracting one gives a 0–8 group index.
                var groupIndex = square.Region - 1;
                // Across 7 and Down 4 give x=1 and y=1, which GetIndexFromXY turns into cell 4 of
                // the block.
                var x = (square.Across) % 3;
                var y = (square.Down) % 3;

                var cell = Groups[groupIndex].Cells[GetIndexFromXY(x, y)];
                cell.Number = (byte)square.Value;

                    cell.NumberToShow = cell.Number;
            }
        }

        public void HideAllNumbers()
        {
            foreach (var group in Groups)
            {
                foreach (var cell in group.Cells)
                {
                    cell.NumberToShow = 0;
                    cell.Fixed = false;
                }
            }
        }

        /// <summary>
        /// Same layout as SudokuGroup.Init, which gives cell i the coordinates X=i%3 and Y=i/3.
        /// </summary>
        int GetIndexFromXY(int x, int y)
        {
            return x + y * 3;
        }

        SudokuCell GetCellFromXY(int x, int y)
        {
            // Maps board column x and row y to a block and a cell: x=7, y=4 gives block 1*3+2=5
            // and cell 1*3+1=4.
            return Groups[(y / 3) * 3 + x / 3].Cells[(y % 3) * 3 + x % 3]; ;
        }

        public bool CheckWin()
        {
            foreach (var group in Groups)
            {
                if (!group.CheckWin())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// True only when no group has a cell whose Number equals number but is not yet shown.
        /// </summary>
        public bool CheckNumberNotNeeded(byte number)
        {
            foreach (var group in Groups)
            {
                if (!group.CheckNumberNotNeeded(number))
                    return false;
            }
            return true;
        }

        public int CellsLeft()
        {
            var left = 0;
            foreach (var group in Groups)
            {
                // Each group counts its cells whose shown digit differs from Number, and blank
                // cells are included.
                left += group.CellsLeft();
            }
            return left;
        }

        public void RemoveNumberAsPossible(byte number)
        {
            foreach (var group in Groups)
            {
                group.RemoveNumberAsPossible(number);
            }
        }
      
        /// <summary>
        /// All flags are cleared before any pass, because each pass only sets them. A cell ends up
        /// marked if any block or line pass finds a match; empty cells (0) never match.
        /// </summary>
        public void CheckCollide()
        {
            foreach (var group in Groups)
            {
                group.ClearCollide();
            }
            foreach (var group in Groups)
            {
                group.CheckCollide();
            }


            // This pass compares the cells of each row.
            for (int row = 0; row < 9; row++)
            {
                for (int col = 0; col < 9; col++)
                {
                    // Rows run across blocks, so cells are looked up through GetCellFromXY rather
                    // than through one group's own array.
                    var cellSource = GetCellFromXY(col, row);
                    for (int col2 = col + 1; col2 < 9; col2++)
                    {
                        var cellCol = GetCellFromXY(col2, row);
                        if (cellSource.NumberToShow != 0 && cellSource.NumberToShow == cellCol.NumberToShow)
                        {
                            cellSource.Collide = cellCol.Collide = true;
                        }
                    }

                }
            }

            // This pass compares the cells of each column.
            for (int col = 0; col < 9; col++)
            {
                for (int row = 0; row < 9; row++)
                {
                    var cellSource = GetCellFromXY(col, row);
                    for (int row2 = row + 1; row2 < 9; row2++)
                    {
                        var cellCol = GetCellFromXY(col, row2);
                        if (cellSource.NumberToShow != 0 && cellSource.NumberToShow == cellCol.NumberToShow)
                        {
                            cellSource.Collide = cellCol.Collide = true;
                        }
                    }

                }
            }
        }
    }
}
