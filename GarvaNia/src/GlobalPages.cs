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
    /// Assumes both colour resources exist; otherwise the casts throw.
    /// </summary>
    public static void InitializePage(ContentPage page, bool hasNavigationBar = true)
    {
      if (hasNavigationBar)
      {
        // While App builds its first page, MainPage is not set yet and there is no bar to colour.
        if (Application.Current.MainPage is NavigationPage navigationPage)
        {
          navigationPage.BarBackgroundColor = (Color)Application.Current.Resources["BackGroundPrimaryColor"];
          navigationPage.BarTextColor = (Color)Application.Current.Resources["LabelPrimaryColor"];
        }
      }
      else
      {
        NavigationPage.SetHasNavigationBar(page, false);
      }
      // Pages that contain an ImgHotel promotional image get it refreshed for the page.
      if (page.Content.FindByName("ImgHotel") is ImgPromocionalSkia imgHotel)
      {
        imgHotel.UpdatePage(page);
      }
    }
  }
}
