// Stand-in for the rest of the Mapbox SDK that src/ names: its value types and event arguments,
// and AbstractMap (the map renderer), which projects latitude and longitude with a plain Mercator
// projection around its centre (one world unit a kilometre) and raises OnInitialized once started.
using System;
using UnityEngine;

namespace Mapbox.Utils
{
    public struct Vector2d
    {
        public double x;
        public double y;

        public Vector2d(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }
}

namespace Mapbox.Map
{
    public struct CanonicalTileId
    {
    }
}

namespace Mapbox.Platform
{
    public class Response
    {
    }
}

namespace Mapbox.IO.Compression
{
    public class InputBuffer
    {
    }
}

namespace Mapbox.Unity.Location
{
    public class LocationUpdatedEventArgs : EventArgs
    {
    }

    public class HeadingUpdatedEventArgs : EventArgs
    {
    }
}

namespace Mapbox.Unity.Map
{
    using Mapbox.Utils;

    public class AbstractMap : MonoBehaviour
    {
        private const double EarthRadiusKm = 6378.137;

        /// <summary>x is the latitude, y the longitude.</summary>
        public Vector2d CenterLatitudeLongitude;

        public event Action OnInitialized;

        private void Start()
        {
            OnInitialized?.Invoke();
        }

        private static double Mercator(double latitude)
        {
            return Math.Log(Math.Tan(Math.PI / 4 + latitude * Math.PI / 360));
        }

        public Vector3 GeoToWorldPosition(Vector2d latitudeLongitude, bool queryHeight = true)
        {
            double x = (latitudeLongitude.y - CenterLatitudeLongitude.y) * Math.PI / 180 * EarthRadiusKm;
            double z = (Mercator(latitudeLongitude.x) - Mercator(CenterLatitudeLongitude.x)) * EarthRadiusKm;
            return transform.position + new Vector3((float)x, 0, (float)z);
        }
    }
}
