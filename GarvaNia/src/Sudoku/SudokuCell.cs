/*
 * Holds one square of a block: the target digit in Number, the displayed digit in NumberToShow (0
 * is blank), selection, fixed and collision flags, and nine Possibles slots.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorviDex;

namespace Sudoku
{
    public class SudokuCell
    {
        public SudokuCell(SudokuGroup group, int x, int y)
        {
            Group = group;
            X = x;
            Y = y;
        }
        public SudokuGroup Group;
        public bool Selected = false;
        public byte Number = 0;
        public byte NumberToShow = 0;
        public bool Fixed = true;
        public bool Collide = false;
        public int X, Y;
        public byte[] Possibles = { 0, 0, 0, 0, 0, 0, 0, 0, 0 };
        /// <summary>
        /// Clears only Number and Possibles; NumberToShow and the flags keep their values.
        /// </summary>
        public void Init()
        {
            Number = 0;
            for (int i = 0; i < 9; i++)
                Possibles[i] = 0;

        }


    }
}
