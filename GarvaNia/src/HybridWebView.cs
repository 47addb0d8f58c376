/*
 * Declares HybridWebView, a Xamarin.Forms WebView subclass with no added members.
 */
namespace GarvaNia
{
    public class HybridWebView : Xamarin.Forms.WebView
    {

    }
}
