using System;

namespace NorroRex.Constants
{
    /// <summary>
    /// Values class holds various constants that are used throughout the solver and the API.
    /// </summary>
    public static class Values
    {

        /// <summary>
        /// Get the epsilon tolerance value used during calculations.
        /// </summary>
        public const double EPS = 0.0001;
        public const double PolygonPlanarityTolerance = 0.01;
        public const double LinkPointOnEdgeTolerance = 0.01;
        /// <summary>
        /// Unlike the const members, static readonly values are read at runtime rather than copied
        /// into calling assemblies at compile time.
        /// </summary>
        public static readonly double isColumnLimit = 0.00001;
        public static readonly double EPS_LINE = 2.0;
        public static readonly string NumericFormat = "N2";
        public static readonly Guid DefaultOwner = Guid.Parse("037221d1-0e44-4da2-8c23-6795207e0e6b");



    }
}
