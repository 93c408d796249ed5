using System;
using System.Linq;
using Autodesk.Revit.DB;
using Xunit;

namespace WallMeasurementChecker.Tests
{
    public class CommandTests
    {
        private static double Mm(double millimetres)
        {
            return UnitUtils.ConvertToInternalUnits(millimetres, UnitTypeId.Millimeters);
        }

        [Theory]
        [InlineData("pile", 710, true)]
        [InlineData("pile", 715, false)]
        [InlineData("sten", 720, true)]
        [InlineData("hul", 970, true)]
        public void TheBrickRuleColoursTheSpanBetweenTwoJambs(string type, double width, bool green)
        {
            Document document = new Document();
            Wall wall = Wall.Create(document, Line.CreateBound(new XYZ(0, 0, 0), new XYZ(Mm(5000), 0, 0)), Mm(350), Mm(2800));
            Opening opening = Opening.Create(document, wall, Mm(1000), Mm(1000 + width), 0, Mm(2100));
            PlanarFace[] jambs = ((Solid)wall.get_Geometry(new Options())[0]).Faces.Cast<PlanarFace>()
                .Where(f => wall.GetGeneratingElementIds(f).Contains(opening.Id) && f.FaceNormal.Z == 0).ToArray();

            Horisontal.CreateDimensionElement(document.ActiveView, jambs[0].Origin, jambs[0].Reference, jambs[1].Origin, jambs[1].Reference, type);

            Dimension dimension = new FilteredElementCollector(document).OfClass(typeof(Dimension)).Cast<Dimension>().Single();
            Assert.Equal(type, dimension.Above);
            Assert.Equal(width, Math.Round(UnitUtils.ConvertFromInternalUnits(dimension.Value.Value, UnitTypeId.Millimeters)));
            Color color = document.ActiveView.GetElementOverrides(dimension.Id).ProjectionLineColor;
            Assert.Equal(green ? new byte[] { 0, 255, 0 } : new byte[] { 255, 0, 0 }, new[] { color.Red, color.Green, color.Blue });
        }
    }
}
