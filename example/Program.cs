// Does Revit's part for the add-in: builds a model in the Revit stand-in, selects its brick wall and
// runs each command that the add-in's manifest registers, on a fresh copy of the model each, then
// prints the dimensions that the command made.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace WallMeasurementChecker.Example
{
    public static class Program
    {
        public static void Main()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            foreach (XElement addIn in XDocument.Load(Path.Combine(folder, "WallMeasurementChecker.addin")).Root.Elements("AddIn"))
            {
                if ((string)addIn.Attribute("Type") != "Command")
                {
                    continue;
                }
                string className = (string)addIn.Element("FullClassName");
                Assembly assembly = Assembly.LoadFrom(Path.Combine(folder, (string)addIn.Element("Assembly")));
                var command = (IExternalCommand)Activator.CreateInstance(assembly.GetType(className, true));
                Wall wall = BuildModel();
                string message = string.Empty;
                Result result = Run(command, wall.Document, ref message, wall.Id);
                Console.WriteLine($"{className}: {result} {message}");
                foreach (string dimension in Describe(wall.Document))
                {
                    Console.WriteLine("  " + dimension);
                }
            }
        }

        public static double Mm(double millimetres)
        {
            return UnitUtils.ConvertToInternalUnits(millimetres, UnitTypeId.Millimeters);
        }

        public static Line LineMm(double x1, double y1, double x2, double y2)
        {
            return Line.CreateBound(new XYZ(Mm(x1), Mm(y1), 0), new XYZ(Mm(x2), Mm(y2), 0));
        }

        /// <summary>
        /// A brick wall along +X, its exterior side towards +Y, between a west and an east wall, with a
        /// door from x = 535 to 1505 and a window from x = 2695 to 3905. Returns the brick wall.
        /// </summary>
        public static Wall BuildModel()
        {
            var document = new Document();
            Wall wall = Wall.Create(document, LineMm(-175, 0, 4905, 0), Mm(350), Mm(2800));
            Wall.Create(document, LineMm(0, -3000, 0, 175), Mm(350), Mm(2800));
            Wall.Create(document, LineMm(4730, 175, 4730, -3000), Mm(350), Mm(2800));
            // Inserts are placed by their distance from the wall's start at x = -175.
            FamilyInstance.Create(document, BuiltInCategory.OST_Doors, wall, Mm(535 + 175), Mm(1505 + 175), 0, Mm(2100));
            FamilyInstance.Create(document, BuiltInCategory.OST_Windows, wall, Mm(2695 + 175), Mm(3905 + 175), Mm(900), Mm(2100));
            return wall;
        }

        /// <summary>
        /// What Revit does when the user selects the elements and clicks the command.
        /// </summary>
        public static Result Run(IExternalCommand command, Document document, ref string message, params ElementId[] selection)
        {
            var application = new UIApplication(document);
            application.ActiveUIDocument.Selection.SetElementIds(selection);
            return command.Execute(new ExternalCommandData(application), ref message, new ElementSet());
        }

        /// <summary>
        /// The dimensions in the order they were made: label, length in millimetres and colour.
        /// </summary>
        public static IEnumerable<string> Describe(Document document)
        {
            return new FilteredElementCollector(document).OfClass(typeof(Dimension)).Cast<Dimension>().Select(d =>
            {
                Color color = document.ActiveView.GetElementOverrides(d.Id).ProjectionLineColor;
                string colour = color == null ? "uncoloured" : color.Green == 255 ? "green" : color.Red == 255 ? "red" : "other";
                return $"{d.Above} {Math.Round(UnitUtils.ConvertFromInternalUnits(d.Value ?? 0, UnitTypeId.Millimeters))} {colour}";
            }).ToList();
        }
    }
}
