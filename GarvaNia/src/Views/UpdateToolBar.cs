/*
 * Toolbar item whose caption is the localized News_Update text, read once when it is created.
 */
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarvaNia.Views
{
    public class UpdateToolBar : ToolbarItem
    {
        public UpdateToolBar()
        {
            Text = AppLocation.GetTextLocation(TextLocationID.News_Update);
        }
    }
}
