using Autodesk.Revit.DB;

namespace WallMeasurementChecker
{
    /// <summary>
    /// One place along the measured wall side: the line where a jamb face or a crossing wall's side
    /// face meets that side, the face's reference, and the point that orders it along the wall.
    /// Type is "object", "exterior", "interior" or "wall".
    /// </summary>
    public class Colide
    {
        public Curve curve { get; set; }
        public Reference Reference { get; set; }
        public XYZ Point { get; set; }
        public XYZ MidtPoint { get; set; }
        public string Type { get; set; }
        public string SubType { get; set; }
        public int ElementId { get; set; }
    }
}
