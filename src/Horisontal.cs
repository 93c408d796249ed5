/*
 * Runs as a command on one selected straight wall and dimensions the inserts and crossing walls
 * along it. DrawDimension checks the selection and gathers two lists of Colide entries. One list
 * holds the jamb faces of doors, windows, openings and embedded curtain walls, built by
 * GetObjectsIncertedInWall and GetWallOpeningPlanarFaces and then cut in GetIntersectingObjects.
 * The other holds the side faces of crossing walls, from GetIntersectingWalls. Both lists are cut
 * against the same face, the selected wall's first exterior side face. CreateDimensions sorts the
 * merged list along the wall and pairs neighbouring entries into labelled dimensions. Each
 * dimension is made by CreateDimensionElement in its own transaction and coloured by
 * IsWallMesurementValid.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WallMeasurementChecker
{
    /// <summary>
    /// Manual mode lets each call to CreateDimensionElement open and commit its own Transaction, so
    /// every dimension is a separate undo step.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class Horisontal : IExternalCommand
    {
        /// <summary>
        /// Returned as the failure message in two cases: when the selection does not hold exactly
        /// one wall, and when that wall's location curve is not a straight line.
        /// </summary>
        private const string _prompt = "Der kan kun vælges én væg";

        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            return DrawDimension(commandData, ref message, elements);
        }


        public Result DrawDimension(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            UIApplication uiapp = commandData.Application;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Autodesk.Revit.DB.Document doc = uidoc.Document;
            Autodesk.Revit.UI.Selection.Selection sel = uidoc.Selection;

            var selectedWalls = new List<Wall>(2);

            Wall wall = null;
            // Elements in the selection that are not walls are skipped, so a wall selected
            // together with a door still passes the count check.
            foreach (ElementId elementId in sel.GetElementIds())
            {
                Autodesk.Revit.DB.Element desiredWall = doc.GetElement(elementId);

                if (desiredWall is Wall)
                {
                    selectedWalls.Add(desiredWall as Wall);
                }
            }

            // Zero walls or two or more walls both fail here, and the model is not touched.
            if (1 != selectedWalls.Count)
            {
                message = _prompt;
                return Result.Failed;
            }
            wall = selectedWalls[0];

            if (wall != null)
            {
                var locationCurve = selectedWalls[0].Location as LocationCurve;             
                var wallCurve = locationCurve.Curve;//OriginalWallCurve
                // CreateDimensions reads this Line's Direction to choose the sort axis, so curved
                // walls are refused up front.
                if (!(wallCurve is Line))
                {
                    message = _prompt;
                    return Result.Failed;
                }

                Line contextWallLine = wallCurve as Line;

               // Only sideFaces[0] is used afterwards. Both insert faces and crossing-wall faces
               // are intersected with it, so every reference is positioned on the wall's exterior
               // side.
               IList<Autodesk.Revit.DB.Reference> sideFaces = HostObjectUtils.GetSideFaces(selectedWalls[0], ShellLayerType.Exterior);

                List<FaceInfo> faceList = GetObjectsIncertedInWall(doc, wall);

                //Get reference and intersections points of the planar faces (windows, doors) and the contextwall
                //and return this as a collection of Colides where the intersection is has z = 0;


                List<Colide> intersectingObjects = GetIntersectingObjects(uidoc, faceList, sideFaces);

                List<Colide> intersectingWalls = GetIntersectingWalls(uidoc, doc, wall, sideFaces);

                // The order here does not matter, because CreateDimensions sorts the merged list
                // along the wall before pairing entries.
                intersectingObjects.AddRange(intersectingWalls);


                CreateDimensions(doc, contextWallLine, intersectingObjects);
            }
            // Succeeded is returned even when no entries were found and no dimensions were
            // created.
            return Result.Succeeded;
        }

        /// <summary>
        /// Collects the planar faces of the host wall that were cut by its inserts. FindInserts is
        /// asked for rectangular openings and embedded walls, but not for shadows or shared
        /// embedded inserts.
        /// </summary>
        private static List<FaceInfo> GetObjectsIncertedInWall(Autodesk.Revit.DB.Document doc, Wall wall)
        {
            Categories categories = doc.Settings.Categories;
            ElementId _elementIdDoor = categories.get_Item(BuiltInCategory.OST_Doors).Id;
            ElementId _elementIdWindows = categories.get_Item(BuiltInCategory.OST_Windows).Id;

            List<FaceInfo> faceList = new List<FaceInfo>();
            List<ElementId> inserts = wall.FindInserts(true, false, true, false).ToList();
            foreach (ElementId insertId in inserts)
            {
                Autodesk.Revit.DB.Element e = doc.GetElement(insertId);
                //1. if insert is a doors or window
                if (e is FamilyInstance)
                {
                    var familyInstance = e as FamilyInstance;
                    CategoryType categoryType = familyInstance.Category.CategoryType;
                    Category category = familyInstance.Category;
                    // Hosted family instances of other categories, or of non-model categories, add
                    // no faces.
                    if ((categoryType == CategoryType.Model) && (category.Id == _elementIdDoor || category.Id == _elementIdWindows))
                    {
                        faceList.AddRange(GetWallOpeningPlanarFaces(wall, insertId));
                    }
                }
                // 2. if insert is an opening   
                else if (e is Opening)
                {
                    faceList.AddRange(GetWallOpeningPlanarFaces(wall, insertId));
                }
                 // 3. if insert is an wall
                else if (e is Wall)
                {
                    var insertedWall = e as Wall;
                    var kind = insertedWall.WallType.Kind;

                    // Embedded walls are used only when they are curtain walls. Other embedded
                    // walls add nothing.
                    if (kind == WallKind.Curtain)
                    {
                        faceList.AddRange(GetWallOpeningPlanarFaces(wall, insertId));
                    }
                }
            }
            return faceList;
        }

        /// <summary>
        /// Cuts each insert face against the wall's exterior face and keeps only the resulting
        /// lines that are not horizontal, which are the jamb edges. Head and sill faces give
        /// horizontal lines and are dropped.
        /// </summary>
        private static List<Colide> GetIntersectingObjects(UIDocument uidoc, List<FaceInfo> faceList, IList<Autodesk.Revit.DB.Reference> sideFaces)
        {
            List<Colide> intersectingObjects = new List<Colide>();


            foreach (FaceInfo faceInfo in faceList)
            {
                try
                {
                    Face faceOverWall = faceInfo.face;

                    //"sideFaces[0]" => we use the first face of the exterior side of the wall
                    Face wallSide = uidoc.Document.GetElement(sideFaces[0])
                        .GetGeometryObjectFromReference(sideFaces[0]) as Face;
                    Curve boundaryCurve = null;

                    //Intersect a planarfaces with a face of the wall, return al lines inside the face
                    faceOverWall.Intersect(wallSide, out boundaryCurve);

                    //return the two points of the line

                    Line singleLine = boundaryCurve as Line;

                    XYZ p1 = singleLine.GetEndPoint(0);
                    XYZ p2 = singleLine.GetEndPoint(1);

                    int compare = p1.Z.CompareTo(p2.Z);

                    // Direction is a unit vector, so rounding its Z to two decimals treats nearly
                    // level lines as horizontal. For example, a jamb line from z=0 to z=2.1 has
                    // Direction.Z 1 and is kept, while a sill line has Direction.Z 0 and is
                    // skipped.
                    if (Math.Round(singleLine.Direction.Z, 2) != 0)
                    {
                        // Point is always the lower endpoint, whichever way the line happens to
                        // run. Equal Z values cannot reach this branch, because the Direction test
                        // above already excluded level lines.
                        if (compare < 0)
                        {
                            // ElementId is the integer value of the single insert id that
                            // GetWallOpeningPlanarFaces stores in each FaceInfo.
                            intersectingObjects.Add(new Colide
                            {
                                curve = boundaryCurve,
                                Reference = faceOverWall.Reference,
                                Point = p1,
                                Type="object",
                                ElementId = faceInfo.ElementIds.FirstOrDefault().IntegerValue
                            });
                        }
                        else if (compare > 0)
                        {
                            intersectingObjects.Add(new Colide
                            {
                                curve = boundaryCurve,
                                Reference = faceOverWall.Reference,
                                Point = p2,
                                Type="object",
                                ElementId = faceInfo.ElementIds.FirstOrDefault().IntegerValue
                            });
                        }

                    }                
                       
                }
                catch (Exception e)
                {

                }
            }
            return intersectingObjects;
        }

        /// <summary>
        /// For every wall whose location curve meets the selected wall's location line, adds two
        /// entries per intersection result. One comes from the crossing wall's interior side face
        /// and one from its exterior side face, each cut against the selected wall's exterior face.
        /// A curved wall's side faces are not planar and add no entries.
        /// </summary>
        private static List<Colide> GetIntersectingWalls(UIDocument uidoc, Autodesk.Revit.DB.Document doc, Wall wall, IList<Autodesk.Revit.DB.Reference> sideFaces)
        {
            var locationCurve = wall.Location as LocationCurve;
            var OriginalWallCurve = locationCurve.Curve as Line;

            //Access all the walls from the model
            ElementCategoryFilter wallcategory = new ElementCategoryFilter(BuiltInCategory.OST_Walls);
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            // The `is Wall` test below drops any element the category filter returns that is not a
            // Wall instance. The selected wall itself is also visited.
            List<Autodesk.Revit.DB.Element> walls = collector.WherePasses(wallcategory)
                .ToElements().ToList();

            List<Colide> intersectingWalls = new List<Colide>();

            foreach (Autodesk.Revit.DB.Element e in walls)
            {
                if (e is Wall) 
                {
                    var wallElement = e as Wall;
                    var currentWallLocation = wallElement.Location as LocationCurve;
                    var currentWallcurve = currentWallLocation.Curve;
                    IntersectionResultArray results;
                    OriginalWallCurve.Intersect(currentWallcurve, out results);

                    //make sure the walls intersected
                    if (null == results)
                    {
                        continue;
                    }

                    var side = uidoc.Document.GetElement(sideFaces[0])
                    .GetGeometryObjectFromReference(sideFaces[0]) as Face;                    


                    // Each intersection result adds its own pair of entries, so a wall that meets
                    // the line more than once contributes several pairs.
                    foreach (IntersectionResult iResult in results)
                    {

                        var sideFaceInterior = HostObjectUtils.GetSideFaces(wallElement, ShellLayerType.Interior);
                        var sideFaceExterior = HostObjectUtils.GetSideFaces(wallElement, ShellLayerType.Exterior);
                        var wallSideInterior = uidoc.Document.GetElement(sideFaceInterior[0])
                    .GetGeometryObjectFromReference(sideFaceInterior[0]) as Face;


                        if (wallSideInterior is PlanarFace)
                        {
                            PlanarFace wallface1 = wallSideInterior as PlanarFace;
                            Curve boundarycurvef1 = null;
                            if (wallSideInterior != null)
                            {
                                wallSideInterior.Intersect(side, out boundarycurvef1);
                            }

                            // Point is the crossing face's Origin, not where it meets the selected
                            // wall. Sorting in CreateDimensions uses this Origin, while the
                            // dimension line uses the start of curve. Interior entries leave
                            // ElementId unset.
                            intersectingWalls.Add(new Colide
                            {
                                curve = boundarycurvef1,
                                Reference = sideFaceInterior[0],
                                Point = wallface1.Origin,
                                Type = "interior"
                            });
                        }


                        var wallSideExterior = uidoc.Document.GetElement(sideFaceExterior[0])
                    .GetGeometryObjectFromReference(sideFaceExterior[0]) as Face;


                        if (wallSideExterior is PlanarFace)
                        {
                            Curve boundarycurvef2 = null;
                            if (wallSideExterior != null)
                            {
                                wallSideExterior.Intersect(side, out boundarycurvef2);
                            }
                            PlanarFace wallface2 = wallSideExterior as PlanarFace;

                            // Only exterior entries record the crossing wall's id, and only
                            // exterior entries can become firstItem or lastItem in
                            // CreateDimensions.
                            intersectingWalls.Add(new Colide
                            {
                                curve = boundarycurvef2,
                                Reference = sideFaceExterior[0],
                                Point = wallface2.Origin,
                                Type = "exterior",
                                ElementId= wallElement.Id.IntegerValue
                            });
                        }
                    }
                }
            }
            return intersectingWalls;
        }

        /// <summary>
        /// Reads the wall's own solids and keeps each planar face whose generating elements include
        /// openingId. Those are the faces cut into the wall by that insert. Only top-level Solid
        /// objects are inspected.
        /// </summary>
        private static List<FaceInfo> GetWallOpeningPlanarFaces(Wall wall, ElementId openingId)
        {
            var openings = new List<FaceInfo>();

            var geometryElements = new List<GeometryElement>();
            var solids = new List<Solid>();

            var options = wall.Document.Application.Create.NewGeometryOptions();
            // ComputeReferences must be on so that each face carries a Reference, because those
            // references become the dimension anchors.
            options.ComputeReferences = true;
            if (options != null)
            {
                GeometryElement geometryElement = wall.get_Geometry(options);
                if (geometryElement != null)
                {
                    foreach (GeometryObject geometryObject in geometryElement)
                    {
                        if (geometryObject is Solid)
                        {
                            solids.Add(geometryObject as Solid);
                        }
                    }
                }
            }
            foreach (Solid solid in solids)
            {
                foreach (Face face in solid.Faces)
                {
                    if (face is PlanarFace)
                    {                        
                        if (wall.GetGeneratingElementIds(face).Any(x => x == openingId))
                        {
                            openings.Add(new FaceInfo {face = face as PlanarFace, ElementIds = new List<ElementId>() { openingId } });
                        }
                    }
                }
            }
            return openings;
        }
        /// <summary>
        /// Walks the entries in order along the wall and dimensions each kept entry against the
        /// previously kept one, labelling it "sten", "pile" or "hul". Only object entries and the
        /// outermost exterior entries are kept. The rest only take up index positions.
        /// </summary>
        private static void CreateDimensions(Autodesk.Revit.DB.Document doc, Line l, List<Colide> intersectionpoint)
        {
            Colide previousIntersectionPoint = null;

            string previousType = string.Empty;
            int previousTypeIndex = 0;

            List<Colide> intersectionpoints = intersectionpoint.OrderBy(x => x.Point.Y).ToList();

            // Entries are sorted by Y unless the wall runs along X. For example, Direction (1,0,0)
            // rounds to Y 0 and sorts by X, while Direction (0.6,0.8,0) sorts by Y.
            if (Math.Round(l.Direction.Y, 2) == 0)
            {
                intersectionpoints = intersectionpoint.OrderBy(x => x.Point.X).ToList();
            }


            // firstItem and lastItem are the first and last exterior faces in sorted order. Other
            // exterior entries and all interior entries are never dimensioned.
            var lastItem = intersectionpoints.LastOrDefault(x => x.Type == "exterior");
            var firstItem = intersectionpoints.FirstOrDefault(x => x.Type == "exterior");
            for (int index = 0; index < intersectionpoints.Count; index++)
            {
                Colide currentIntersectionPoint = intersectionpoints[index];
                Line currentLine = currentIntersectionPoint.curve as Line;
                // A crossing wall's face that does not reach the exterior face has no line there, so
                // it is neither dimensioned nor an anchor, and only takes up its index position.
                if (currentLine == null)
                {
                    continue;
                }

                if (previousIntersectionPoint != null)
                {
                    if (currentIntersectionPoint.Type == "object" || (currentIntersectionPoint.Type == "exterior" && (currentIntersectionPoint == lastItem || currentIntersectionPoint == firstItem)))
                    {
                        Line previousLine = previousIntersectionPoint.curve as Line;
                        string type = "pile";

                        // When an exterior end is involved, the label depends on adjacency. If the
                        // previous entry is firstItem and is the entry directly before this one,
                        // the label is "sten". If this entry is lastItem, the label is "pile" only
                        // when this is the final list entry and the span starts at index 0. Every
                        // other case stays "pile".
                        if (currentIntersectionPoint.Type == "exterior" || previousIntersectionPoint.Type == "exterior")
                        {

                            if (previousIntersectionPoint == firstItem)
                            {
                                // `index == previousTypeIndex + 1` is true only when no skipped
                                // entry, such as an interior face, lies between the two ends.
                                if (index == previousTypeIndex + 1)
                                {
                                    type = "sten";
                                }
                                else if (currentIntersectionPoint == lastItem)
                                {
                                    if (index == intersectionpoints.Count - 1 && previousTypeIndex == 0)
                                    {
                                        type = "pile";
                                    }
                                    else
                                    {
                                        type = "sten";
                                    }
                                    
                                }
                                else
                                {                                    
                                    type = "pile";
                                }
                            }
                            else if (currentIntersectionPoint == lastItem)
                            {
                                if (index == intersectionpoints.Count -1)
                                {
                                    type = "pile";
                                }
                                else
                                {
                                    type = "sten";
                                }
                            }

                        }
                        else  if (currentIntersectionPoint.Type == "object" && previousIntersectionPoint.Type == "object")
                        {
                            // Between two jamb faces the labels alternate. The first pair after an
                            // object anchor at index 0 gets "hul", the next gets "pile", then
                            // "hul" again, because a previous label of "hul" falls to the else
                            // branch. An object anchor at a later index starts with "pile"
                            // instead.
                            if (previousType == "object" && previousTypeIndex == 0)
                            {
                                type = "hul";

                            }
                            else if ( previousType == "sten" || previousType == "pile")
                            {
                                type = "hul";
                            }
                            else
                            {
                                type ="pile";
                            }
                        }
                        // From here on previousType holds the last label, not an entry Type, which
                        // is what the alternation above depends on.
                        previousType = type;
                        // Both curves are cast to Line and their start points set the dimension
                        // line. CreateDimensionElement flattens that line to z=0.
                        CreateDimensionElement(doc.ActiveView, currentLine.Origin, currentIntersectionPoint.Reference, previousLine.Origin, previousIntersectionPoint.Reference, type);   
                        previousIntersectionPoint = currentIntersectionPoint;
                        // previousTypeIndex records the anchor's position in the sorted list,
                        // which the adjacency tests above compare against.
                        previousTypeIndex = index;
                    }
                }
                else
                {
                    // Interior entries are never the first anchor, so nothing is dimensioned until
                    // an exterior or object entry appears.
                    if (currentIntersectionPoint.Type == "exterior" || currentIntersectionPoint.Type == "object")
                    {
                        previousIntersectionPoint = currentIntersectionPoint;
                        previousType = currentIntersectionPoint.Type;
                        previousTypeIndex = index;
                    }
                }
            }
            
        }


        /// <summary>
        /// Creates one two-reference dimension in its own transaction, writes type as its Above
        /// text and colours its lines green when IsWallMesurementValid accepts the length,
        /// otherwise red.
        /// </summary>
        public static void CreateDimensionElement(Autodesk.Revit.DB.View view, XYZ p1, Autodesk.Revit.DB.Reference r1, XYZ p2, Autodesk.Revit.DB.Reference r2, string type)
         {
            Autodesk.Revit.DB.Document document = view.Document;
            Autodesk.Revit.Creation.Document document1 = document.Create;

            ReferenceArray referenceArray = new ReferenceArray();
            referenceArray.Append(r1);
            referenceArray.Append(r2);

            try
            {
                // Z is zeroed so that the line lies at level zero. Line.CreateBound throws when
                // the points coincide within Revit's short-curve tolerance, and the outer catch
                // then skips this pair before any transaction starts.
                Autodesk.Revit.DB.Line line = Autodesk.Revit.DB.Line.CreateBound(new XYZ(p1.X, p1.Y, 0), new XYZ(p2.X, p2.Y, 0));

                Transaction trans = new Transaction(document, "Dimension Two Walls");
                trans.Start();
                try
                {
                    FilteredElementCollector collectorTypeHorizontal = new FilteredElementCollector(document);
                    collectorTypeHorizontal.OfClass(typeof(DimensionType));

                    // The first call in a document duplicates the first DimensionType under this
                    // exact name. Later calls find that type and reuse it.
                    DimensionType dimensionTypeHorizontal = collectorTypeHorizontal.Cast<DimensionType>().ToList().FirstOrDefault(x => x.Name == "mur dimesionType");

                    if (dimensionTypeHorizontal == null)
                    {
                        DimensionType tempTypeHorizontal = collectorTypeHorizontal.Cast<DimensionType>().ToList().FirstOrDefault();
                        dimensionTypeHorizontal = tempTypeHorizontal.Duplicate("mur dimesionType") as DimensionType;
                    }

                    Autodesk.Revit.DB.Dimension dimension = document1.NewDimension(document.ActiveView, line, referenceArray, dimensionTypeHorizontal);

                    // The settings are read again on every call, so a change to them affects the
                    // next dimension created.
                    WallMeasureSetting settings = App.wallMeasureSetting;
                    bool valid = false;

                    // When Value is null, valid stays false, so the dimension is still labelled
                    // but drawn red.
                    if (dimension.Value != null)
                    {
                        valid = IsWallMesurementValid(dimension, settings, valid, type);
                    }

                    if (valid)
                    {
                        dimension.Above = type;

                        OverrideGraphicSettings ogs = new OverrideGraphicSettings();
                        Color c = new Autodesk.Revit.DB.Color(0, 255, 0);
                        ogs = ogs.SetProjectionLineColor(c);
                        document.ActiveView.SetElementOverrides(dimension.Id, ogs);
                    }
                    else
                    {
                        dimension.Above = type;


                        OverrideGraphicSettings ogs = new OverrideGraphicSettings();
                        Color c = new Autodesk.Revit.DB.Color(255, 0, 0);
                        ogs = ogs.SetProjectionLineColor(c);
                        document.ActiveView.SetElementOverrides(dimension.Id, ogs);
                    }
                }
                catch (Exception f)
                {
                    // Any failure after Start is swallowed and the transaction is still committed.
                    // Work done before the failure, such as a duplicated type, stays in the
                    // document.
                    ;
                }
                trans.Commit();
            }
            catch (Exception f)
            {
                ;
            }
        }

        /// <summary>
        /// Accepts a length equal to i bricks for some i of at least 2, adjusted by the joint
        /// according to type: "pile" subtracts one joint, "sten" adds nothing and "hul" adds one
        /// joint.
        /// </summary>
        private static bool IsWallMesurementValid(Autodesk.Revit.DB.Dimension dim, WallMeasureSetting settings, bool valid, string type)
        {
            //Round off to nearest whole number removes the smallest unit which is in millimeters
            double test = Math.Round(UnitUtils.ConvertFromInternalUnits(dim.Value.Value, UnitTypeId.Millimeters));            
            double tempMeasurements = 0;

            // With brick 240 and joint 10, a "pile" length of 710 fails at i=2 (470) and matches
            // at i=3 (710). A length of 715 passes 710 at i=3, and i=4 gives 950, which overshoots
            // and stops the loop as false.
            for (double i = 2; i < test; i++)
            {
                if (type == "pile")
                {
                    tempMeasurements = (i * settings.BrickMeasure) - (settings.JointMeasure);
                }
                else if (type == "sten")
                {
                    tempMeasurements = (i * settings.BrickMeasure);
                }
                else if (type == "hul")
                {
                    tempMeasurements = (i * settings.BrickMeasure) + (settings.JointMeasure);
                }
                // test is a whole number, so a candidate matches only when it equals that whole
                // number exactly.
                if (tempMeasurements == test)
                {
                    valid = true;
                    break;
                }
                if (tempMeasurements > test)
                {
                    valid = false;
                    break;
                }
            }
            // When the loop never runs (test of 2 or less) or ends without a match, the caller's
            // valid value is returned.
            return valid;
        }

        /// <summary>
        /// Dimensions every reference in ra along an unflattened line from p1 to p2, using the
        /// default dimension type. Each segment is labelled "test", inside its own transaction with
        /// the same swallow-and-commit handling as the other overload.
        /// </summary>
        public static void CreateDimensionElement(Autodesk.Revit.DB.View view, XYZ p1, Autodesk.Revit.DB.ReferenceArray ra, XYZ p2)
        {
            Autodesk.Revit.DB.Document document = view.Document;
            Autodesk.Revit.Creation.Document document1 = document.Create;
            try
            {
                Autodesk.Revit.DB.Line l = Autodesk.Revit.DB.Line.CreateBound(p1, p2);
                Transaction trans = new Transaction(document, "Dimension Two Walls");
                trans.Start();

                try
                {
                  Autodesk.Revit.DB.Dimension dimension = document1.NewDimension(document.ActiveView, l, ra);

                    foreach (DimensionSegment u in dimension.Segments)
                    {
                        u.Above = "test";
                    }

                }
                catch (Exception f)
                {
                    ;
                }
                trans.Commit();
            }
            catch (Exception f)
            {
                ;
            }
        }  
    }
}
