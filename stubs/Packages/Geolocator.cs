// Stand-in for Xam.Plugin.Geolocator (the phone's GPS): returns the position the host last set,
// null before any, as when no fix is found.
using System;
using System.Threading.Tasks;

namespace Plugin.Geolocator
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class CrossGeolocator
    {
        public static CrossGeolocator Current { get; } = new CrossGeolocator();

        public double DesiredAccuracy { get; set; }

        public Position Position { get; set; }

        public Task<Position> GetPositionAsync(TimeSpan timeout)
        {
            return Task.FromResult(Position);
        }
    }
}
