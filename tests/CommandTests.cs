/*
 * Exercises the add-in's wall dimensioning commands against the stubbed Revit model. Each test
 * builds walls and inserts with the Example helpers, runs a command through Run or calls
 * Horisontal.CreateDimensionElement directly, and compares Describe's strings for the document's
 * dimensions with an expected list. The strings read as label, width in millimetres and colour.
 * Horisontal yields lower-case labels, while HorisontalExteriorWall and HorisontalInteriorWall
 * yield capitalised ones. The last test checks FailHandling on its own, without a model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WallMeasurementChecker.Commands;
using Xunit;
using static WallMeasurementChecker.Example.Program;

namespace WallMeasurementChecker.Tests
{
    public class CommandTests
    {
        /// <summary>
        /// Every command must put this message in the message argument when the selection is not
        /// exactly one wall.
        /// </summary>
        private const string Prompt = "Der kan kun vælges én væg";

        /// <summary>
        /// The same label can go either way on width: pile is green at 710 but red at 715.
        /// </summary>
        [Theory]
        [InlineData("pile", 710, "green")]
        [InlineData("pile", 715, "red")]
        [InlineData("sten", 720, "green")]
        [InlineData("hul", 970, "green")]
        public void TheBrickRuleColoursTheSpanBetweenTwoJambs(string type, double width, string colour)
        {
            Document document = new Document();
            Wall wall = Wall.Create(document, LineMm(0, 0, 5000, 0), Mm(350), Mm(2800));
            // The opening runs from 1000 mm to 1000 + width. Its bottom is 0, so the wall's solid
            // gets no sill face for it.
            Opening opening = Opening.Create(document, wall, Mm(1000), Mm(1000 + width), 0, Mm(2100));
            // The opening's head has a vertical normal, so keeping faces with Z = 0 leaves only
            // its two jambs. The start jamb comes first, then the end jamb.
            PlanarFace[] jambs = ((Solid)wall.get_Geometry(new Options())[0]).Faces.Cast<PlanarFace>()
                .Where(f => wall.GetGeneratingElementIds(f).Contains(opening.Id) && f.FaceNormal.Z == 0).ToArray();

            Horisontal.CreateDimensionElement(document.ActiveView, jambs[0].Origin, jambs[0].Reference, jambs[1].Origin, jambs[1].Reference, type);

            // The dimension between the jambs measures exactly the opening's width. For example,
            // 710 gives "pile 710 green".
            Assert.Equal(new[] { $"{type} {width} {colour}" }, Describe(document));
        }

        [Fact]
        public void HorisontalDimensionsTheExteriorSideOfTheSelectedWall()
        {
            Wall wall = BuildModel();
            string message = null;

            Assert.Equal(Result.Succeeded, Run(new Horisontal(), wall.Document, ref message, wall.Id));

            // Horisontal on BuildModel's wall yields five dimensions, and only the last span, 1000
            // mm, is red.
            Assert.Equal(new[] { "pile 710 green", "hul 970 green", "pile 1190 green", "hul 1210 green", "pile 1000 red" }, Describe(wall.Document));
        }

        [Theory]
        [InlineData(typeof(Horisontal))]
        [InlineData(typeof(HorisontalExteriorWall))]
        [InlineData(typeof(HorisontalInteriorWall))]
        public void ACommandRefusesASelectionThatIsNotOneWall(Type commandType)
        {
            Wall wall = BuildModel();
            Document document = wall.Document;
            // Two failing selections are tried: two walls together, and a single door, which is
            // not a wall.
            ElementId otherWall = new FilteredElementCollector(document).OfClass(typeof(Wall)).First(e => e.Id != wall.Id).Id;
            ElementId door = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).First().Id;

            foreach (ElementId[] selection in new[] { new[] { wall.Id, otherWall }, new[] { door } })
            {
                string message = null;
                Assert.Equal(Result.Failed, Run((IExternalCommand)Activator.CreateInstance(commandType), document, ref message, selection));
                Assert.Equal(Prompt, message);
            }
            // A refused selection must leave the document without any dimension.
            Assert.Empty(Describe(document));
        }

        [Theory]
        [InlineData(typeof(Horisontal))]
        [InlineData(typeof(HorisontalExteriorWall))]
        public void TheDimensionTypeIsMadeOnceAndReusedByLaterDimensions(Type commandType)
        {
            Wall wall = BuildModel();
            string message = null;
            Run((IExternalCommand)Activator.CreateInstance(commandType), wall.Document, ref message, wall.Id);

            // Single also asserts that exactly one type with this name exists, so a command making
            // one type per dimension fails here.
            DimensionType dimensionType = new FilteredElementCollector(wall.Document).OfClass(typeof(DimensionType)).Cast<DimensionType>()
                .Single(t => t.Name == "mur dimesionType");
            Dimension[] dimensions = new FilteredElementCollector(wall.Document).OfClass(typeof(Dimension)).Cast<Dimension>().ToArray();
            Assert.Equal(5, dimensions.Length);
            // Assert.Same requires the very same DimensionType object on all five dimensions, not
            // merely an equal one.
            Assert.All(dimensions, d => Assert.Same(dimensionType, d.DimensionType));
        }

        [Theory]
        [InlineData(true, 175, "Pille 710 green", "Hul 970 green", "Pille 1190 green", "Hul 1210 green", "Pille 1000 red")]
        [InlineData(false, -175, "Sten 360 red", "Hul 970 green", "Pille 1190 green", "Hul 1210 green", "Sten 650 red")]
        public void HorisontalWallDimensionsTheChosenSideWithTheLineSetOffTowardsTheExterior(bool exterior, double sideY, params string[] expected)
        {
            Wall wall = BuildModel();
            IExternalCommand command = exterior ? (IExternalCommand)new HorisontalExteriorWall() : new HorisontalInteriorWall();
            string message = null;

            Assert.Equal(Result.Succeeded, Run(command, wall.Document, ref message, wall.Id));

            Assert.Equal(expected, Describe(wall.Document));
            foreach (Dimension dimension in new FilteredElementCollector(wall.Document).OfClass(typeof(Dimension)))
            {
                Line line = (Line)dimension.Curve;
                // The line sits 2 × 350 mm beyond the chosen side. That is 175 + 700 = 875 mm for
                // the exterior and -175 + 700 = 525 mm for the interior, so both lie towards +Y.
                Assert.Equal(Mm(sideY + 2 * 350), line.Origin.Y, 9);
                // A zero Y direction keeps the dimension line parallel to the wall, along X.
                Assert.Equal(0, line.Direction.Y, 9);
            }
        }

        [Theory]
        [InlineData(0, 5000, 0, 0)]
        [InlineData(0, 0, 0, 5000)]
        [InlineData(5000, 0, 0, 0)]
        public void TheDimensionLineIsSetOffTowardsTheSideTheWallFaces(double x1, double y1, double x2, double y2)
        {
            Line location = LineMm(x1, y1, x2, y2);
            Wall wall = Wall.Create(new Document(), location, Mm(350), Mm(2800));
            Opening.Create(wall.Document, wall, Mm(1000), Mm(1970), 0, Mm(2100));
            string message = null;

            Run(new HorisontalExteriorWall(), wall.Document, ref message, wall.Id);

            Assert.Equal(new[] { "Hul 970 green" }, Describe(wall.Document));
            Line line = (Line)new FilteredElementCollector(wall.Document).OfClass(typeof(Dimension)).Cast<Dimension>().Single().Curve;
            // Projected on the wall's Orientation, the line lies at 175 + 700 = 875 mm from the
            // location line in every direction. For a wall running towards -Y, Orientation is Z ×
            // (-Y) = +X.
            Assert.Equal(Mm(175 + 2 * 350), (line.Origin - location.Origin).DotProduct(wall.Orientation), 9);
        }

        [Theory]
        [InlineData(typeof(Horisontal), WallKind.Curtain, "hul 970 green")]
        [InlineData(typeof(Horisontal), WallKind.Partitioning)]
        [InlineData(typeof(HorisontalExteriorWall), WallKind.Partitioning, "Hul 970 green")]
        [InlineData(typeof(HorisontalExteriorWall), WallKind.Curtain)]
        public void AnEmbeddedWallIsDimensionedOnlyWhenOfTheCommandsKind(Type commandType, WallKind kind, params string[] expected)
        {
            Wall wall = Wall.Create(new Document(), LineMm(0, 0, 5000, 0), Mm(350), Mm(2800));
            // This wall lies on the host's location line from 1000 mm to 1970 mm, so the host's
            // geometry cuts a 970 mm hole for it up to 2100 mm.
            Wall.Create(wall.Document, LineMm(1000, 0, 1970, 0), Mm(100), Mm(2100), kind);
            string message = null;

            Run((IExternalCommand)Activator.CreateInstance(commandType), wall.Document, ref message, wall.Id);

            Assert.Equal(expected, Describe(wall.Document));
        }

        [Theory]
        [InlineData(typeof(Horisontal), false, "hul 970 green")]
        [InlineData(typeof(Horisontal), true, "hul 970 green")]
        [InlineData(typeof(HorisontalExteriorWall), true, "Hul 970 green")]
        public void AWallWhoseSideCannotBeDimensionedOnTheFaceIsLeftOut(Type commandType, bool curved, string expected)
        {
            Wall wall = Wall.Create(new Document(), LineMm(0, 0, 5000, 0), Mm(350), Mm(2800));
            Opening.Create(wall.Document, wall, Mm(1000), Mm(1970), 0, Mm(2100));
            // A curved wall crossing at x = 3300, or a wall that meets the interior side at x = 4000 and
            // stops at the location line, short of the exterior face.
            Curve location = curved ? (Curve)Arc.Create(new XYZ(Mm(3000), Mm(-1000), 0), new XYZ(Mm(3000), Mm(1000), 0), new XYZ(Mm(3300), 0, 0))
                : LineMm(4000, 0, 4000, -3000);
            Wall.Create(wall.Document, location, Mm(350), Mm(2800));
            string message = null;

            // The command still succeeds, and the other wall adds no dimension, leaving only the
            // opening's 970 mm.
            Assert.Equal(Result.Succeeded, Run((IExternalCommand)Activator.CreateInstance(commandType), wall.Document, ref message, wall.Id));

            Assert.Equal(new[] { expected }, Describe(wall.Document));
        }

        [Fact]
        public void HorisontalWallTellsPiersFromHolesBetweenInsertsAndUpToACrossingWall()
        {
            Wall wall = Wall.Create(new Document(), LineMm(0, 0, 5000, 0), Mm(350), Mm(2800));
            // A door and a window above it to the right, so that their jambs alternate along the wall.
            FamilyInstance.Create(wall.Document, BuiltInCategory.OST_Doors, wall, Mm(1000), Mm(1960), 0, Mm(2100));
            FamilyInstance.Create(wall.Document, BuiltInCategory.OST_Windows, wall, Mm(1490), Mm(2450), Mm(2300), Mm(2700));
            // Crossing walls whose exterior faces lie at x = 3160 and x = 4840.
            Wall.Create(wall.Document, LineMm(3335, -3000, 3335, 175), Mm(350), Mm(2800));
            // This wall runs towards -Y, so its exterior faces +X at 4665 + 175 = 4840 mm.
            Wall.Create(wall.Document, LineMm(4665, 175, 4665, -3000), Mm(350), Mm(2800));
            string message = null;

            Run(new HorisontalExteriorWall(), wall.Document, ref message, wall.Id);

            // Jambs at 1000, 1490, 1960 and 2450 mm, and crossing faces at 3160 and 4840 mm, give
            // spans of 490, 470, 490, 2450 → 3160 = 710 and 3160 → 4840 = 1680 mm.
            Assert.Equal(new[] { "Hul 490 green", "Pille 470 green", "Hul 490 green", "Pille 710 green", "Sten 1680 green" }, Describe(wall.Document));
        }

        [Fact]
        public void FailHandlingDeletesTheWarningsAndLeavesTheErrors()
        {
            var error = new FailureMessageAccessor(FailureSeverity.Error);
            var failures = new List<FailureMessageAccessor> { new FailureMessageAccessor(FailureSeverity.Warning), error };

            // PreprocessFailures must return Continue even though an error is left.
            Assert.Equal(FailureProcessingResult.Continue, new FailHandling().PreprocessFailures(new FailuresAccessor(failures)));

            // The list handed to the accessor is checked afterwards, so the warning's deletion has
            // to show in it while the error stays.
            Assert.Equal(new[] { error }, failures);
        }
    }
}
