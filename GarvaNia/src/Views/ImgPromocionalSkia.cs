/*
 * Paints the header banner with SkiaSharp: the current promotional photo stretched to the whole
 * view, with its caption in white near the bottom. UpdatePage picks the photo at
 * SoftVars.PhotoIndex, advances that shared index, loads the image through CachedImage and then
 * requests a repaint.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace GarvaNia.Views
{
    /// <summary>
    /// Cabecera de las páginas: la foto promocional del hotel (Guion.SubGuion.FotosGenerales) con
    /// su texto en el idioma actual. Cada UpdatePage pasa a la foto siguiente.
    /// </summary>
    public class ImgPromocionalSkia : SKCanvasView
    {
        SKBitmap foto;
        string texto;

        public ImgPromocionalSkia()
        {
            PaintSurface += OnPainting;
        }

        public async void UpdatePage(Page page)
        {
            var fotos = GlobalVars.Guion?.SubGuion?.FotosGenerales;
            if (fotos == null || fotos.Count == 0)
                return;

            // The modulo on reading also covers a list that has shrunk. For example, with 3 photos
            // and PhotoIndex 4, fotos[1] is shown and 2 is stored.
            Guion_Accion accion = fotos[GlobalVars.SoftVars.PhotoIndex % fotos.Count];
            GlobalVars.SoftVars.PhotoIndex = (GlobalVars.SoftVars.PhotoIndex + 1) % fotos.Count;

            texto = accion.TextoFoto?.GetText(GlobalVars.Configuracion.IdiomaInt);
            // Only a UriImageSource is decoded. For another source type, or a null stream, the
            // earlier bitmap stays while the caption changes.
            if (Storage.LoadPromocionPhoto(accion.Foto) is UriImageSource source)
            {
                var stream = await CachedImage.LoadAsync(source.Uri.AbsoluteUri);
                if (stream != null)
                    foto = SKBitmap.Decode(stream.ToArray());
            }
            InvalidateSurface();
        }

        private void OnPainting(object sender, SKPaintSurfaceEventArgs e)
        {
            SKCanvas canvas = e.Surface.Canvas;
            canvas.Clear(SKColors.White);
            if (foto != null)
                canvas.DrawBitmap(foto, new SKRect(0, 0, e.Info.Width, e.Info.Height));

            if (!string.IsNullOrEmpty(texto))
            {
                // The text size is one eighth of the height, and the baseline sits one text size
                // above the bottom, 10 px from the left. For example, a height of 400 gives size
                // 50 and a baseline at y 350.
                using (var paint = new SKPaint { Color = SKColors.White, TextSize = e.Info.Height / 8f, IsAntialias = true })
                {
                    canvas.DrawText(texto, 10, e.Info.Height - paint.TextSize, paint);
                }
            }
        }
    }
}
