// Stand-in for the SkiaSharp.Views.Forms package: InvalidateSurface draws for real on a raster
// surface of the view's size; delivering a touch and taking what was drawn is the renderer's
// part, left to the phone host (SendTouch, Snapshot).
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public enum SKTouchAction { Entered, Pressed, Moved, Released, Cancelled, Exited, WheelChanged }

    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }

    public class SKTouchEventArgs : EventArgs
    {
        public SKTouchEventArgs(long id, SKTouchAction type, SKPoint location, bool inContact)
        {
            Id = id;
            ActionType = type;
            Location = location;
            InContact = inContact;
        }

        public long Id { get; }
        public SKTouchAction ActionType { get; }
        public SKPoint Location { get; }
        public bool InContact { get; }
        public bool Handled { get; set; }
    }

    public class SKCanvasView : View
    {
        public static readonly BindableProperty EnableTouchEventsProperty =
            BindableProperty.Create(nameof(EnableTouchEvents), typeof(bool), typeof(SKCanvasView), false);

        public bool EnableTouchEvents
        {
            get => (bool)GetValue(EnableTouchEventsProperty);
            set => SetValue(EnableTouchEventsProperty, value);
        }

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;
        public event EventHandler<SKTouchEventArgs> Touch;

        /// <summary>
        /// What the last InvalidateSurface drew, or null before the view had a size.
        /// </summary>
        public SKImage Snapshot { get; private set; }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }

        public void InvalidateSurface()
        {
            // Like the package's view (IgnorePixelScaling false), the surface is in pixels.
            double scale = Device.Info.ScalingFactor;
            int width = (int)Math.Round(Width * scale), height = (int)Math.Round(Height * scale);
            if (width <= 0 || height <= 0)
                return;
            var info = new SKImageInfo(width, height);
            using (var surface = SKSurface.Create(info))
            {
                PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info));
                Snapshot?.Dispose();
                Snapshot = surface.Snapshot();
            }
        }

        /// <summary>
        /// A touch as the renderer delivers it, at a point in the view's units given in pixels;
        /// nothing arrives unless EnableTouchEvents is set.
        /// </summary>
        public bool SendTouch(SKTouchAction action, SKPoint location)
        {
            if (!EnableTouchEvents)
                return false;
            float scale = (float)Device.Info.ScalingFactor;
            var args = new SKTouchEventArgs(0, action, new SKPoint(location.X * scale, location.Y * scale), action != SKTouchAction.Released);
            Touch?.Invoke(this, args);
            return args.Handled;
        }
    }
}
