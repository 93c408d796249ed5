using Autodesk.Revit.DB;

namespace WallMeasurementChecker
{
    public static class Util
    {
        /// <summary>
        /// The point halfway between the line's two end points.
        /// </summary>
        public static XYZ Midpoint(Line line)
        {
            return (line.GetEndPoint(0) + line.GetEndPoint(1)) * 0.5;
        }
    }
}
