using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace WallMeasurementChecker
{
    /// <summary>
    /// A face of the wall's solid and the ids of the elements that generated it.
    /// </summary>
    public class FaceInfo
    {
        public List<ElementId> ElementIds { get; set; }
        public Face face { get; set; }
    }
}
