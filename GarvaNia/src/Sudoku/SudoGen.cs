using System;
using System.Linq;

namespace Sudoku
{
    /// <summary>
    /// Generador de tableros completos: cada llamada a GenerateGrid rellena Sudoku con una
    /// solución nueva al azar, leída por filas (índice = Down * 9 + Across).
    /// </summary>
    public static class SudoGen
    {
        public class Square
        {
            /// <summary>Columna, 0-8.</summary>
            public int Across;
            /// <summary>Fila, 0-8.</summary>
            public int Down;
            /// <summary>Bloque de 3x3, 1-9, contado por filas.</summary>
            public int Region;
            public int Value;
        }

        public static Square[] Sudoku = new Square[81];

        static readonly Random random = new Random();

        public static void GenerateGrid()
        {
            var values = new int[81];
            Fill(values, 0);
            for (int i = 0; i < 81; i++)
            {
                int across = i % 9, down = i / 9;
                Sudoku[i] = new Square { Across = across, Down = down, Region = (down / 3) * 3 + across / 3 + 1, Value = values[i] };
            }
        }

        // Vuelta atrás: prueba los números en orden aleatorio en cada casilla.
        static bool Fill(int[] values, int index)
        {
            if (index == 81) return true;
            foreach (int number in Enumerable.Range(1, 9).OrderBy(n => random.Next()))
            {
                if (!Fits(values, index, number)) continue;
                values[index] = number;
                if (Fill(values, index + 1)) return true;
            }
            values[index] = 0;
            return false;
        }

        static bool Fits(int[] values, int index, int number)
        {
            int across = index % 9, down = index / 9;
            for (int i = 0; i < 9; i++)
            {
                if (values[down * 9 + i] == number || values[i * 9 + across] == number) return false;
                int blockIndex = ((down / 3) * 3 + i / 3) * 9 + (across / 3) * 3 + i % 3;
                if (values[blockIndex] == number) return false;
            }
            return true;
        }
    }
}
