/*
 * Builds a diagnostics page that lists device identity, display metrics, app version values and
 * the current font sizes. After the XAML is loaded, the constructor calls Load. Load reads these
 * values once and writes them as one multi-line text into the ctTexto label. The class also holds
 * a complete HTML document for a panorama viewer.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarvaNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        /// <summary>
        /// A full HTML page for a Marzipano panorama viewer with one scene. Its stylesheets, images
        /// and scripts (vendor files, data.js, index.js) use relative paths, so they only load when
        /// the page's base location holds those files. Because the text starts with "&lt;!DOCTYPE",
        /// Tools.SetWebSource would render it as inline HTML rather than as a URL.
        /// </summary>
        string html = @"<!DOCTYPE html>
<html>
<head>
<title>Project Title</title>
<meta charset='utf-8'>
<meta http-equiv='X-UA-Compatible' content='IE=edge,chrome=1'>
<meta name='viewport' content='target-densitydpi=device-dpi, width=device-width, initial-scale=1.0, maximum-scale=1.0, minimum-scale=1.0, user-scalable=no, minimal-ui' />
<style> @-ms-viewport { width: device-width; } </style>
<link rel='stylesheet' href='vendor/reset.min.css'>
<link rel='stylesheet' href='style.css'>
</head>
<body class='single-scene view-control-buttons'>

<div id='pano'></div>

<div id='sceneList'>
  <ul class='scenes'>
    
      <a href='#' class='scene' data-id='0-clipboard01'>
        <li class='text'>Clipboard01</li>
      </a>
    
  </ul>
</div>

<div id='titleBar'>
  <h1 class='sceneName'></h1>
</div>

<a href='#' id='autorotateToggle'>
  <img class='icon off' src='img/play.png'>
  <img class='icon on' src='img/pause.png'>
</a>

<a href='#' id='fullscreenToggle'>
  <img class='icon off' src='img/fullscreen.png'>
  <img class='icon on' src='img/windowed.png'>
</a>

<a href='#' id='sceneListToggle'>
  <img class='icon off' src='img/expand.png'>
  <img class='icon on' src='img/collapse.png'>
</a>

<a href='#' id='viewUp' class='viewControlButton viewControlButton-1'>
  <img class='icon' src='img/up.png'>
</a>
<a href='#' id='viewDown' class='viewControlButton viewControlButton-2'>
  <img class='icon' src='img/down.png'>
</a>
<a href='#' id='viewLeft' class='viewControlButton viewControlButton-3'>
  <img class='icon' src='img/left.png'>
</a>
<a href='#' id='viewRight' class='viewControlButton viewControlButton-4'>
  <img class='icon' src='img/right.png'>
</a>
<a href='#' id='viewIn' class='viewControlButton viewControlButton-5'>
  <img class='icon' src='img/plus.png'>
</a>
<a href='#' id='viewOut' class='viewControlButton viewControlButton-6'>
  <img class='icon' src='img/minus.png'>
</a>

<script src='vendor/es5-shim.js'></script>
<script src='vendor/eventShim.js'></script>
<script src='vendor/classList.js'></script>
<script src='vendor/requestAnimationFrame.js' ></script>
<script src='vendor/screenfull.min.js' ></script>
<script src='vendor/bowser.min.js' ></script>
<script src='vendor/marzipano.js' ></script>

<script src='data.js'></script>
<script src='index.js'></script>

</body>
</html>
";

        /// <summary>
        /// The label is filled in the constructor, so the values are those present when the page is
        /// created.
        /// </summary>
        public AboutPage()
        {
            // InitializeComponent must run first because it creates ctTexto, which Load writes to.
            // Swapping these two calls would leave the label null when Load uses it.
            InitializeComponent();
            Load();
        }

        void Load()
        {

            // Each value comes from Xamarin.Essentials DeviceInfo and is read once into a local,
            // so later changes are not picked up.
            string deviceModel = DeviceInfo.Model;
            string deviceManufacturer = DeviceInfo.Manufacturer;
            string deviceName = DeviceInfo.Name;
            string deviceVersion = DeviceInfo.VersionString;
            DevicePlatform platform = DeviceInfo.Platform;
            DeviceIdiom idiom = DeviceInfo.Idiom;
            DeviceType devType = DeviceInfo.DeviceType;
            // Display values are read once; a later rotation is not reflected until the page is
            // rebuilt.
            var display = DeviceDisplay.MainDisplayInfo;
            // Width, Height and Density are taken from the same snapshot, so all display figures
            // describe one moment.
            var orientation = display.Orientation;
            var rotation = display.Rotation;
            var density = display.Density;
            // FontSizeProvider and Configuracion must already be set before this page opens,
            // because their members are read here.
            FontSizeProvider FSP = GlobalVars.FontSizeProvider;
            // Each entry is written as "name:value" on its own line, with a blank line between the
            // device block and the font block. The rotation entry has no newline of its own; the
            // following "\n\n" ends that line and adds the blank one. Density and ScaleText use
            // the "0.00" format, so a density of 2.625 shows as "2.63". Width and Height are
            // joined with "x", for example "1080x1920".
            ctTexto.Text = $"VersionAppNumber:{GlobalVars.VersionAppNumber}\n" +
                           $"VersionApp:{GlobalVars.VersionApp}\n" +
                           $"Device:{deviceModel}\n" +
                           $"manufacturer:{deviceManufacturer}\n" +
                           $"deviceName:{deviceName}\n" +
                           $"version:{deviceVersion}\n" +
                           $"platform:{platform.ToString()}\n" +
                           $"idiom:{idiom.ToString()}\n" +
                           $"deviceType:{devType.ToString()}\n" +
                           $"metrics:{display.Width}x{display.Height}. DP:{display.Density:0.00}\n" +
                           $"orientation:{orientation.ToString()}\n" +
                           $"rotation:{rotation.ToString()}" +
                           $"\n\n" +
                           $"Font ExtraLarge:{FSP.ExtraLarge}\n" +
                           $"Font Large:{FSP.Large}\n" +
                           $"Font Medium:{FSP.Medium}\n" +
                           $"Font Small:{FSP.Small}\n" +
                           $"Font Micro:{FSP.Micro}\n" +
                           $"Font Multiplier:{GlobalVars.Configuracion.ScaleText:0.00}";
                           
        }
    }
}
