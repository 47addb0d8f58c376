/*
 * Draws a 9x9 sudoku board from SudokuPage.Game with SkiaSharp and turns taps into a selected
 * cell. Each paint recomputes the box and cell sizes from the surface size, and the touch handler
 * reuses them. A touch before the first paint therefore sees zero sizes and selects nothing. Touch
 * stores the tapped cell and its shown number, and painting shades that cell and every cell
 * showing the same number. Empty cells show their candidates in a 3x3 mini grid, and set digits
 * are coloured by the fixed, collide and mismatch rules. Reset clears the selection and ReDraw
 * requests a repaint.
 */
using Xamarin.Forms;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace GarvaNia.Views
{
    public class MyCanvas : SKCanvasView
    {
        /// <summary>
        /// Size of one 3x3 box; it is written only by OnPainting and read by the touch handler.
        /// </summary>
        float width = 0;   
        float height = 0;  
        /// <summary>
        /// One third of a box, the size of a single cell.
        /// </summary>
        float cellWidth = 0;    
        float cellHeight = 0;

        /// <summary>
        /// Zero means no number is highlighted.
        /// </summary>
        public byte numberSelected = 0;
        public Sudoku.SudokuCell cellSelected = null;    

        public void Reset()
        {
            cellSelected = null;
            numberSelected = 0;
        }

        public void ReDraw()
        {
            InvalidateSurface();
        }

        public bool ShowMistakes = true;

        public MyCanvas()
        {
            PaintSurface += OnPainting;
            Touch += MyCanvas_Touch;
        }

        private void MyCanvas_Touch(object sender, SKTouchEventArgs e)
        {
            // A touch released on the right or bottom edge, or outside the board, selects nothing.
            if (e.ActionType == SKTouchAction.Released && e.Location.X >= 0 && e.Location.Y >= 0 && e.Location.X < width * 3 && e.Location.Y < height * 3)
            {
                var point = e.Location;
                //Get Grid
                int gridX = (int)(point.X / width);
                int gridY = (int)(point.Y / height);
                Sudoku.SudokuGame game = SudokuPage.Game;
                //Get Cell
                int cellX = (int)((point.X - (gridX * width)) / cellWidth);
                int cellY = (int)((point.Y - (gridY * height)) / cellHeight);
                // Groups are stored row-major as 3x3 boxes, and each group's Cells row-major
                // inside the box, so index = x + y*3.
                Sudoku.SudokuCell cell = game.Groups[gridX + gridY * 3].Cells[cellX + cellY * 3];
                // An empty cell leaves numberSelected at 0, so only the tapped cell itself gets
                // shaded.
                if (cell.NumberToShow == 0)
                    numberSelected = 0;
                else
                    numberSelected = cell.NumberToShow;
                //Aclarar esta celda
                cellSelected = cell;                
            }
            // Marked handled for every action, including Pressed, so later events of the same
            // touch such as Released keep arriving; the board repaints even when nothing changed.
            e.Handled = true;
            InvalidateSurface();
        }
        private void OnPainting(object sender, SKPaintSurfaceEventArgs e)
        {
            SKCanvas canvas = e.Surface.Canvas;
            canvas.Clear(SKColors.White);

            Sudoku.SudokuGame game = SudokuPage.Game;

            float left0 = 0;
            float top0 = 0;

            // Recomputed on each paint, so the board follows any resize of the view.
            width = e.Info.Width / 3f;
            height = e.Info.Height / 3f;

            cellWidth = width / 3;
            cellHeight = height / 3;

            float left = left0;
            float top = top0;
            int indexGrid = 0;

            float densidad = (float)Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density;
            // Scaled by display density so digits keep a similar physical size on the pixel
            // surface.
            float fontSizeCell = 24 * densidad;
            float fontSizePossible = 10 * densidad;

            foreach (Sudoku.SudokuGroup grid in game.Groups)
            {
                using var paint = new SKPaint
                {
                    IsAntialias = false,
                    Style = SKPaintStyle.Stroke,
                    Color = SKColors.Black,
                    StrokeWidth = 2
                };
                canvas.DrawRect(left, top, width, height, paint);

                float lc = left;
                float tc = top;
                int indexCell = 0;
                foreach (Sudoku.SudokuCell cell in grid.Cells)
                {
                    using var paintC = new SKPaint
                    {
                        IsAntialias = false,
                        Style = SKPaintStyle.Fill,
                        Color = SKColors.Black,
                        StrokeWidth = 1
                    };
                    //Color de fondp celda
                    var color = SKColors.Transparent;
                    // Either rule gives the LightGray shade, and otherwise the cell stays
                    // transparent so the white clear shows through.
                    if (cell.NumberToShow == numberSelected && numberSelected != 0)
                        color = SKColors.LightGray;
                    if (cell == cellSelected)
                    {
                        color = SKColors.LightGray;
                    }
                    paintC.Color = color;
                    canvas.DrawRect(lc, tc, cellWidth, cellHeight, paintC);

                    // The same paint is switched to stroke to draw the cell border over its fill.
                    paintC.Style = SKPaintStyle.Stroke;
                    paintC.Color = SKColors.Black;
                    canvas.DrawRect(lc, tc, cellWidth, cellHeight, paintC);

                    if (cell.NumberToShow == 0)
                    {
                        //Posible number
                        float wc = cellWidth / 3;
                        float hc = cellHeight / 3;
                        float lp = lc;
                        float tp = tc;
                        int index = 0;
                        foreach (byte number in cell.Possibles)
                        {
                            float xp = lp + wc / 2;
                            float yp = tp + hc / 2;

                            // DrawText places the baseline at y, so shifting it down by a fifth of
                            // the font size roughly centres the digit vertically.
                            yp += fontSizePossible / 5;

                            if (number != 0)
                            {
                                using var paintP = new SKPaint
                                {
                                    IsAntialias = true,
                                    Style = SKPaintStyle.Fill,
                                    Color = SKColors.Black,
                                    TextSize = fontSizePossible
                                };
                                //Centrarlo sobre la posicion
                                SKRect sizeP = new SKRect();
                                paintP.MeasureText(number.ToString(), ref sizeP);

                                // Moving left by half the measured width centres the digit
                                // horizontally.
                                xp -= sizeP.Width / 2;
                                canvas.DrawText(number.ToString(), xp, yp, paintP);
                            }

                            index++;
                            if (index % 3 == 0)
                            {
                                lp = lc;
                                tp += hc;
                            }
                            else
                                lp += wc;
                        }

                    }
                    else
                    {
                        //CENTRAR EL NUMERON DENTRO DE LA CELDA            
                        float xc = lc + cellWidth / 2;
                        float yc = tc + cellHeight / 2;

                        if (cell.NumberToShow != 0)
                        {
                            //Color del text
                            var colorText = (cell.Fixed ? SKColors.Orange : SKColors.Black);
                            if (cell.Collide)
                            {
                                colorText = SKColors.Red;
                            }

                            if (ShowMistakes && cell.Number != cell.NumberToShow)
                            {
                                colorText = SKColors.Red;
                            }

                            using var paintText = new SKPaint
                            {
                                IsAntialias = true,
                                Style = SKPaintStyle.Fill,
                                Color = colorText,
                                TextSize = fontSizeCell
                            };
                            //Centrarlo sobre la posicion
                            string textoC = cell.NumberToShow.ToString();
                            SKRect size = new SKRect();
                            paintText.MeasureText(textoC, ref size);

                            xc = lc + ((cellWidth - size.Width) / 2);
                            // This equals tc + (cellHeight + size.Height)/2, which puts the
                            // baseline below the centre by half the text height; for example, a
                            // cell 100 high with text 30 high gives a baseline at tc+65.
                            yc = tc + size.Height - ((size.Height - cellHeight) / 2);

                            canvas.DrawText(textoC, xc, yc, paintText);
                        }

                    }

                    indexCell++;
                    // Cells are walked row-major: after every third cell, lc returns to the box's
                    // left edge and drops one row.
                    if (indexCell % 3 == 0)
                    {
                        lc = left;
                        tc += cellHeight;
                    }
                    else
                        lc += cellWidth;
                }


                indexGrid++;
                // Boxes follow the same row-major walk across the board, dropping one box height
                // after every third box.
                if (indexGrid % 3 == 0)
                {
                    left = left0;
                    top += height;
                }
                else
                    left += width;
            }

        }

    }
}
