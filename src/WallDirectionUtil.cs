using System;
using Autodesk.Revit.DB;

namespace WallMeasurementChecker
{
    /// <summary>
    /// Which way a wall faces. A direction counts as east, west, north or south when its components,
    /// rounded to the given number of decimals, are +X, -X, +Y or -Y.
    /// </summary>
    public static class WallDirectionUtil
    {
        public static XYZ GetExteriorWallDirection(Wall wall)
        {
            return wall.Orientation;
        }

        public static bool IsEastFacing(XYZ direction, int digits)
        {
            return IsFacing(direction, digits, 1, 0);
        }

        public static bool IsWestFacing(XYZ direction, int digits)
        {
            return IsFacing(direction, digits, -1, 0);
        }

        public static bool IsNorthFacing(XYZ direction, int digits)
        {
            return IsFacing(direction, digits, 0, 1);
        }

        public static bool IsSouthFacing(XYZ direction, int digits)
        {
            return IsFacing(direction, digits, 0, -1);
        }

        private static bool IsFacing(XYZ direction, int digits, double x, double y)
        {
            return Math.Round(direction.X, digits) == x && Math.Round(direction.Y, digits) == y && Math.Round(direction.Z, digits) == 0;
        }
    }
}
