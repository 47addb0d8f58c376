namespace GarvaNia
{
  using Xamarin.Forms;
  using Xamarin.Essentials;
  using GarvaNia.Views;

  //
  // Diferentes utilidades que guardamos globales pero utlizadad por páginas
  //
  public static class GlobalPages
  {
    /// <summary>
    /// Assumes MainPage is a NavigationPage and that both colour resources exist; otherwise the
    /// casts throw.
    /// </summary>
    public static void InitializePage(ContentPage page, bool hasNavigationBar = true)
    {
      if (hasNavigationBar)
      {
        ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["BackGroundPrimaryColor"];
        ((NavigationPage)Application.Current.MainPage).BarTextColor = (Color)Application.Current.Resources["LabelPrimaryColor"];
      }
      else
      {
        NavigationPage.SetHasNavigationBar(page, false);
      }
      // Pages that contain an ImgHotel promotional image get it refreshed for the page.
      object o = ((ContentPage)page).Content.FindByName("ImgHotel");
      if ( o != null && o is ImgPromocionalSkia)
      {
        ((ImgPromocionalSkia)o).UpdatePage(page);
      }
    }
  }
}
