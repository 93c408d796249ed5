using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;
using static WallMeasurementChecker.Example.Program;

namespace WallMeasurementChecker.Tests
{
    public class CommandTests
    {
        private const string Prompt = "Der kan kun vælges én væg";

        [Theory]
        [InlineData("pile", 710, "green")]
        [InlineData("pile", 715, "red")]
        [InlineData("sten", 720, "green")]
        [InlineData("hul", 970, "green")]
        public void TheBrickRuleColoursTheSpanBetweenTwoJambs(string type, double width, string colour)
        {
            Document document = new Document();
            Wall wall = Wall.Create(document, LineMm(0, 0, 5000, 0), Mm(350), Mm(2800));
            Opening opening = Opening.Create(document, wall, Mm(1000), Mm(1000 + width), 0, Mm(2100));
            PlanarFace[] jambs = ((Solid)wall.get_Geometry(new Options())[0]).Faces.Cast<PlanarFace>()
                .Where(f => wall.GetGeneratingElementIds(f).Contains(opening.Id) && f.FaceNormal.Z == 0).ToArray();

            Horisontal.CreateDimensionElement(document.ActiveView, jambs[0].Origin, jambs[0].Reference, jambs[1].Origin, jambs[1].Reference, type);

            Assert.Equal(new[] { $"{type} {width} {colour}" }, Describe(document));
        }

        [Fact]
        public void HorisontalDimensionsTheExteriorSideOfTheSelectedWall()
        {
            Wall wall = BuildModel();
            string message = null;

            Assert.Equal(Result.Succeeded, Run(new Horisontal(), wall.Document, ref message, wall.Id));

            Assert.Equal(new[] { "pile 710 green", "hul 970 green", "pile 1190 green", "hul 1210 green", "pile 1000 red" }, Describe(wall.Document));
        }

        [Fact]
        public void HorisontalRefusesASelectionThatIsNotOneWall()
        {
            Wall wall = BuildModel();
            Document document = wall.Document;
            ElementId otherWall = new FilteredElementCollector(document).OfClass(typeof(Wall)).First(e => e.Id != wall.Id).Id;
            ElementId door = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).First().Id;

            foreach (ElementId[] selection in new[] { new[] { wall.Id, otherWall }, new[] { door } })
            {
                string message = null;
                Assert.Equal(Result.Failed, Run(new Horisontal(), document, ref message, selection));
                Assert.Equal(Prompt, message);
            }
            Assert.Empty(Describe(document));
        }

        [Fact]
        public void TheDimensionTypeIsMadeOnceAndReusedByLaterDimensions()
        {
            Wall wall = BuildModel();
            string message = null;
            Run(new Horisontal(), wall.Document, ref message, wall.Id);

            DimensionType dimensionType = new FilteredElementCollector(wall.Document).OfClass(typeof(DimensionType)).Cast<DimensionType>()
                .Single(t => t.Name == "mur dimesionType");
            Dimension[] dimensions = new FilteredElementCollector(wall.Document).OfClass(typeof(Dimension)).Cast<Dimension>().ToArray();
            Assert.Equal(5, dimensions.Length);
            Assert.All(dimensions, d => Assert.Same(dimensionType, d.DimensionType));
        }
    }
}
