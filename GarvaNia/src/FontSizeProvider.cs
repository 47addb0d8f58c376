/*
 * Provides five font sizes plus a 1.2× Small variant. Update picks a base set by display density,
 * adds one point on iOS at low density, then applies the configured text scale and rounds each
 * size to one decimal. The constructor calls Update once, so it must be called again after
 * ScaleText changes.
 */
namespace GarvaNia
{
  using System;
  using Xamarin.Essentials;
  using GarvaNia;

  public class FontSizeProvider
  {
    double extraLarge;
    double large;
    double medium;
    double small;
    double micro;

    public double ExtraLarge { get { return extraLarge; } }
    public double Large { get { return large; } }
    public double Medium { get { return medium; } }
    public double Smallx1_2 { get { return small * 1.2; } }
    public double Small { get { return small; } }
    public double Micro { get { return micro; } }
    public FontSizeProvider()
    {
      Update();
    }
    public void Update()
    {
      extraLarge = 26;
      large = 22;
      medium = 18;
      small = 14;
      micro = 10;
      // Retrieve the screen density.
      var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
      // Display density.
      double density = mainDisplayInfo.Density;
      // At density 2 or less on iOS the sizes are 24/20/16/12/8. Above 2 and up to 3, the
      // 26/22/18/14/10 defaults set above stay. Above 3 they become 27/23/19/15/11.
      if ( density <= 2)
      {
        extraLarge = 23;
        large = 19;
        medium = 15;
        small = 11;
        micro = 7;
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
          extraLarge += 1;
          large += 1;
          medium += 1;
          small += 1;
          micro += 1;
        }
      }
      else if (density <= 3)
      {
      }
      else
      {
        extraLarge = 27;
        large = 23;
        medium = 19;
        small = 15;
        micro = 11;
      }
      double scalefactor = 1d;
      // With no configuration loaded, or a scale of 0, the unscaled sizes are kept. Otherwise, for
      // example, scale 1.25 turns 24/20/16/12/8 into 30/25/20/15/10.
      if (GlobalVars.Configuracion == null) return;
      scalefactor = GlobalVars.Configuracion.ScaleText;
      if (scalefactor == 0) return;
      extraLarge *= scalefactor;
      large *= scalefactor;
      medium *= scalefactor;
      small *= scalefactor;
      micro *= scalefactor;
      extraLarge = Math.Round(extraLarge, 1);
      large = Math.Round(large, 1);
      medium = Math.Round(medium, 1);
      small = Math.Round(small, 1);
      micro = Math.Round(micro, 1);
    }
  }
}
