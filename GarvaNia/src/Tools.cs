/*
 * Opens the device email composer for a subject, an HTML body and recipients, and points a WebView
 * at either a URL or inline HTML. The string overload of SendEmail splits recipients on ';' and
 * passes them to the list overload. On iOS, the list overload first puts a note naming the
 * recipients at the top of the body. Any failure while composing is caught and ignored, so callers
 * get no signal of it. ViewTools loads hotel icon images, one after another, into whichever of the
 * given images are present and visible.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;
using GarvaNia.Views;
using System.Linq;

namespace GarvaNia
{
    class Tools
    {
        public static async Task SendEmail(string subject, string body, string recipients)
        {
            List<string> recp;
            // "a;b" becomes ["a","b"], a trailing ';' adds an empty entry, and text with no ';'
            // becomes a one-item list. A null recipients string throws here, before any try block.
            if (recipients.Contains(';')) recp = recipients.Split(';').ToList();
            else
            {
                recp = new List<string>();
                recp.Add(recipients);
            }
            await SendEmail(subject, body, recp);
        }
        public static async Task SendEmail(string subject, string body, List<string> recipients)
        {
            try
            {
                // Only iOS gets the HTML note listing the joined addresses.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    string recipientList = null;
                    // Joins the addresses with ';' and then drops the trailing separator, e.g. [a,
                    // b] gives "a;b"; an empty list leaves recipientList null.
                    foreach (string email in recipients) recipientList += email + ";";
                    if (recipientList != null) recipientList = recipientList.Substring(0, recipientList.Length - 1);
                    body = "<p>If <b>to</b> is empty, please, send email to:<b>" + recipientList + "</b></p><br/>" + body;
                }

                var message = new EmailMessage
                {
                    Subject = subject,
                    Body = body,
                    To = recipients,
                    BodyFormat = EmailBodyFormat.Html
                    
                };
                // FeatureNotSupportedException and every other exception are swallowed by the
                // catches below.
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                // Email is not supported on this device
            }
            catch (Exception)
            {
                // Some other exception occurred
            }
        }

        public static void SetWebSource(WebView webView, string sourceString)
        {
            if (sourceString.StartsWith("http", StringComparison.CurrentCultureIgnoreCase) || sourceString.StartsWith("[WEB]"))
            {
                UrlWebViewSource urlWebViewSource = new UrlWebViewSource();
                // Strips the five-character marker, so "[WEB]page.html" loads the URL "page.html".
                if (sourceString.StartsWith("[WEB]")) sourceString = sourceString.Substring(5);
                urlWebViewSource.Url = sourceString;
                webView.Source = urlWebViewSource;
            }
            else webView.Source = new HtmlWebViewSource { Html = sourceString };
        }
    }
    public static class ViewTools
    {
        /// <summary>
        /// Each image is loaded only if it is non-null and visible, and hidden ones keep their
        /// current Source. The loads are awaited in turn, so the total time is the sum of the four.
        /// </summary>
        public static async Task LoadHotelIcons(Image maps, Image web, Image video, Image video360)
        {
            if (maps != null && maps.IsVisible)
            {
                maps.Source = await CachedImage.LoadToFileAsync(Storage.GetImagePathFromHotelFolder("Iconos/GoogleMaps.png", true));
            }
            if (web != null && web.IsVisible)
            {
                web.Source = await CachedImage.LoadToFileAsync(Storage.GetImagePathFromHotelFolder("Iconos/internet.png", true));
            }
            if (video != null && video.IsVisible)            
            {
                video.Source = await CachedImage.LoadToFileAsync(Storage.GetImagePathFromHotelFolder("Iconos/IconoVideo.png", true));
            }
            if (video360 != null && video360.IsVisible)
            {
                video360.Source = await CachedImage.LoadToFileAsync(Storage.GetImagePathFromHotelFolder("Iconos/camara360.png", true));
            }
        }
    }
}
