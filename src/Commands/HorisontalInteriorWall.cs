using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace WallMeasurementChecker.Commands
{
    /// <summary>
    /// Dimensions the selected wall along its interior side.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class HorisontalInteriorWall : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return HorisontalWall.DrawDimension(commandData, ref message, elements, false);
        }
    }
}
