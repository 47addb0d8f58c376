using System;

namespace GarvaNia
{
  public class Coordinates
  {
    public double Latitude { get; private set; }

    public double Longitude { get; private set; }

    public Coordinates(double latitude, double longitude)
    {
      Latitude = latitude;
      Longitude = longitude;
    }
  }
  public static class CoordinatesDistanceExtensions
  {
    /// <summary>
    /// Distance in kilometres by default.
    /// </summary>
    public static double DistanceTo(this Coordinates baseCoordinates, Coordinates targetCoordinates)
    {
      return DistanceTo(baseCoordinates, targetCoordinates, UnitOfLength.Kilometers);
    }

    /// <summary>
    /// Spherical law of cosines. Central angle in degrees times 60 gives nautical miles, and times
    /// 1.1515 gives statute miles. Example: 1 degree is 60 × 1.1515 = 69.09 mi, or about 111.2 km.
    /// </summary>
    public static double DistanceTo(this Coordinates baseCoordinates, Coordinates targetCoordinates, UnitOfLength unitOfLength)
    {
      var baseRad = Math.PI * baseCoordinates.Latitude / 180;
      var targetRad = Math.PI * targetCoordinates.Latitude / 180;
      var theta = baseCoordinates.Longitude - targetCoordinates.Longitude;
      var thetaRad = Math.PI * theta / 180;

      double dist =
          Math.Sin(baseRad) * Math.Sin(targetRad) + Math.Cos(baseRad) *
          Math.Cos(targetRad) * Math.Cos(thetaRad);
      // Rounding can push the cosine just above 1 for identical points, so it is capped at 1 and
      // Acos gives 0 instead of NaN.
      dist = Math.Acos(Math.Min(1, dist));

      dist = dist * 180 / Math.PI;
      dist = dist * 60 * 1.1515;

      return unitOfLength.ConvertFromMiles(dist);
    }
  }

  /// <summary>
  /// This class defines units of length to be used by the <see cref="CoordinatesDistanceExtensions.DistanceTo(Coordinates, Coordinates)"/> extension method.
  /// </summary>
  public class UnitOfLength
  {
    /// <summary>
    /// Factors convert from statute miles, e.g. 1 mi = 1.609344 km.
    /// </summary>
    public static UnitOfLength Kilometers = new UnitOfLength(1.609344);
    public static UnitOfLength NauticalMiles = new UnitOfLength(0.8684);
    public static UnitOfLength Miles = new UnitOfLength(1);

    private readonly double _fromMilesFactor;

    private UnitOfLength(double fromMilesFactor)
    {
      _fromMilesFactor = fromMilesFactor;
    }

    public double ConvertFromMiles(double input)
    {
      return input * _fromMilesFactor;
    }
  }
}
