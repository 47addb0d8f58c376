/*
 * A popup page that shows a weather widget inside a web view, with a drop-down to switch between
 * Celsius and Fahrenheit. The constructor binds the page to itself and builds the widget's HTML in
 * code. Each lifecycle and animation override only calls the base popup behaviour.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarvaNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ElTiempoPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Created in the constructor before the XAML loads, so bindings in the markup can read its
        /// font sizes.
        /// </summary>
        public FontSizeProvider FontSizeProvider { get; set; }

        public ElTiempoPopup()
        {
            this.FontSizeProvider = new FontSizeProvider();
            
            // The page is set as its own binding context before InitializeComponent, so bindings
            // made while the XAML loads already resolve against this page and its
            // FontSizeProvider.
            this.BindingContext = this;

            // This must run before webView is touched, because the named XAML element is only
            // assigned here.
            InitializeComponent();
            

            HtmlWebViewSource sthtml = new HtmlWebViewSource();
            // On load, the page shows the Celsius widget and moves the absolutely placed
            // divantiClick div to that widget's top offset. Choosing index 0 in the select shows
            // Celsius and hides Fahrenheit; any other index does the reverse. Both widgets come
            // from remote scripts, so their content depends on network access.
            sthtml.Html = "<!DOCTYPE HTML>\r\n<html>\r\n<head>\r\n<meta name='viewport' content='initial-scale=1.0'/>\r\n<script type='text/javascript'>\r\nfunction celsius()\r\n{\r\n\tdocument.getElementById('c_FAHRENHEIT_WIDGET_ID').style.display ='none';\r\n\tdocument.getElementById('c_CELSIUS_WIDGET_ID').style.display ='block';\r\n}\r\nfunction farenheit()\r\n{\r\n\tdocument.getElementById('c_CELSIUS_WIDGET_ID').style.display ='none';\r\n\tdocument.getElementById('c_FAHRENHEIT_WIDGET_ID').style.display ='block';\r\n}\r\nfunction setTop()\r\n{\r\nvar top=document.getElementById('c_CELSIUS_WIDGET_ID').offsetTop;\r\ndocument.getElementById('divantiClick').style.top =top + 'px';\r\n}\r\n</script>\r\n</head>\r\n<body onload='celsius();setTop();'>\r\n<select name='Tipo' onchange='if (this.selectedIndex==0) celsius(); else farenheit();'>\r\n<option value ='Celsius'>Celsius</option>\r\n<option value ='Farenheit'>Farenheit</option>\r\n</select>\r\n<div id='c_FAHRENHEIT_WIDGET_ID' class='normal' style='display:none'></div><script type='text/javascript' src='https://www.eltiempo.es/widget/widget_loader/FAHRENHEIT_WIDGET_ID'></script>\r\n<div id='c_CELSIUS_WIDGET_ID' class='normal' style='display:none'></div><script type='text/javascript' src='https://www.eltiempo.es/widget/widget_loader/CELSIUS_WIDGET_ID'></script></body>\r\n<div  id='divantiClick' style='position:absolute;top:20px;left:0;width:200px;Height:400px'>\r\n</div></html>";
            webView.Source = sthtml;

            
        }


        /// <summary>
        /// These overrides add nothing yet and keep the base popup behaviour; any new code should
        /// still call base.
        /// </summary>
        protected override void OnAppearing()
        {   base.OnAppearing();
        }

        protected override void OnDisappearing()
        {            
            base.OnDisappearing();
        }

        protected override void OnAppearingAnimationBegin()
        {
            base.OnAppearingAnimationBegin();
        }

        protected override void OnAppearingAnimationEnd()
        {
            base.OnAppearingAnimationEnd();
        }

        protected override void OnDisappearingAnimationBegin()
        {
            base.OnDisappearingAnimationBegin();
        }

        protected override void OnDisappearingAnimationEnd()
        {
            base.OnDisappearingAnimationEnd();
        }

        protected override Task OnAppearingAnimationBeginAsync()
        {
            return base.OnAppearingAnimationBeginAsync();
        }

        protected override Task OnAppearingAnimationEndAsync()
        {
            return base.OnAppearingAnimationEndAsync();
        }

        protected override Task OnDisappearingAnimationBeginAsync()
        {
            return base.OnDisappearingAnimationBeginAsync();
        }

        protected override Task OnDisappearingAnimationEndAsync()
        {
            return base.OnDisappearingAnimationEndAsync();
        }

        /// <summary>
        /// The base result decides whether the back button closes the popup.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Return true if you don't want to close this popup page when a back button is pressed
            return base.OnBackButtonPressed();
        }

        // Invoked when background is clicked
        protected override bool OnBackgroundClicked()
        {
            // Return false if you don't want to close this popup page when a background of the popup page is clicked
            return base.OnBackgroundClicked();
        }

    }
}
