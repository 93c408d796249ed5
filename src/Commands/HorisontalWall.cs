/*
 * Places dimension strings along one selected straight wall in the active view and colours each
 * one by whether its length fits a brick module. DrawDimension takes the chosen side face of the
 * wall, then builds Colide records from the faces of doors, windows, openings and partitioning
 * walls inserted in it, and from the faces of every wall whose location curve crosses it.
 * CreateDimensions sorts these records along the wall, pairs each kept record with the one before
 * it, tags the pair "Pille", "Sten" or "Hul", and passes it to CreateDimensionElement.
 * CreateDimensionElement opens its own transaction for each dimension, makes sure a "mur
 * dimesionType" dimension type exists, and tests the measured value with IsWallMesurementValid
 * against App.wallMeasureSetting. The other three public helpers each open a transaction and draw
 * detail curves or a dimension from the inputs they are given, without that test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using RevitSelection = Autodesk.Revit.UI.Selection.Selection;

namespace WallMeasurementChecker.Commands
{
    /// <summary>
    /// Holds only static methods, and the only value they share is the _prompt constant.
    /// </summary>
    class HorisontalWall
    {
        /// <summary>
        /// Sent back through the ref message parameter when the selection holds no wall or more
        /// than one, or when the wall's location is not a straight line.
        /// </summary>
        const string _prompt = "Der kan kun vælges én væg";
        /// <summary>
        /// Command entry point. exteriorWall chooses which side face is measured, and which
        /// crossing-wall tag ("exterior" or "interior") CreateDimensions uses for the two ends of
        /// the chain. It returns Failed with message set, and otherwise Succeeded, whatever number
        /// of dimensions are actually made.
        /// </summary>
        public static Autodesk.Revit.UI.Result DrawDimension(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, ElementSet elements, bool exteriorWall)
        {
            Wall wall;
            // Get the access to the top most objects.
            UIApplication uiapp = commandData.Application;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Document doc = uidoc.Document;
            RevitSelection sel = uidoc.Selection;

            // The capacity of 2 is only an initial size; a second wall in the selection makes the
            // count check below fail.
            List<Wall> wallist = new List<Wall>(2);

            // Selected elements that are not walls are skipped, so a wall selected together with a
            // door still counts as exactly one wall.
            foreach (ElementId id in sel.GetElementIds())
            {
                Element e = doc.GetElement(id);
                if (e is Wall)
                    wallist.Add(e as Wall);
            }
            // Zero walls and two or more walls are refused in the same way, with the same prompt.
            if (wallist.Count != 1)
            {
                message = _prompt;
                return Result.Failed;
            }
            // Get the wall.
            wall = wallist[0];
            if (wall != null)
            {
                // A straight location line is required because CreateDimensions sorts records
                // along a single axis picked from this line's direction.
                LocationCurve locationCurve = wallist[0].Location as LocationCurve;
                Curve curve = locationCurve.Curve;
                if (!(curve is Line))
                {
                    message = _prompt;
                    return Result.Failed;
                }
                Line line = curve as Line;
                // Get intersections.
                IList<Reference> sideFaces = HostObjectUtils.GetSideFaces(wallist[0], ShellLayerType.Exterior);
                if (!exteriorWall)
                {
                    sideFaces = HostObjectUtils.GetSideFaces(wallist[0], ShellLayerType.Interior);
                }

                // The order of gathering does not matter: insert faces come first and
                // crossing-wall faces are appended, and CreateDimensions sorts the combined list
                // again.
                List<FaceInfo> insertFaces = GetObjectsIncertedInWall(doc, wall);
                List<Colide> intersectionpoint = GetIntersectingObjects(uidoc, insertFaces, sideFaces);
                List<Colide> intersectionWallpoint = GetIntersectingWalls(uidoc, doc, wall, sideFaces);
                intersectionpoint.AddRange(intersectionWallpoint);

                List<FaceInfo> wallFaces = GetWallPlanarFaces(wall);
                List<Colide> wallFacePoints = GetIntersectingObjects(uidoc, wallFaces, sideFaces);
                var elIds = intersectionpoint.Select(y => y.ElementId).Distinct().ToList();
                var noRepeat = wallFacePoints.Where(x => !elIds.Contains(x.ElementId) && wall.Id.IntegerValue == x.ElementId);
                // Create dimensions.
                CreateDimensions(doc, line, intersectionpoint, wall, exteriorWall);
            }
            // Succeeded does not mean every dimension was created, because failures inside
            // CreateDimensionElement are caught there and ignored.
            return Result.Succeeded;
        }

        /// <summary>
        /// Collects every planar face of every solid in the wall's geometry. Each face is paired
        /// with the ids of the elements that generated it, so a face cut by an insert carries that
        /// insert's id.
        /// </summary>
        private static List<FaceInfo> GetWallPlanarFaces(Wall wall)
        {
            List<FaceInfo> returnList = new List<FaceInfo>();
            List<Solid> solids = new List<Solid>();

            Autodesk.Revit.DB.Options opts = wall.Document.Application.Create.NewGeometryOptions();
            // References must be computed so that face.Reference, later stored in each Colide
            // record, can be handed to NewDimension.
            opts.ComputeReferences = true;
            if (opts != null)
            {
                Autodesk.Revit.DB.GeometryElement geom = wall.get_Geometry(opts);

                if (geom != null)
                {
                    foreach (Autodesk.Revit.DB.GeometryObject obj in geom)
                    {
                        if (obj is Autodesk.Revit.DB.Solid)
                            solids.Add(obj as Autodesk.Revit.DB.Solid);
                    }
                }
            }

            foreach (Solid solid in solids)
            {
                foreach (Face face in solid.Faces)
                {
                    if (face is PlanarFace)
                    {
                        // get wall face
                        ICollection<ElementId> ids = wall.GetGeneratingElementIds(face);
                        returnList.Add(new FaceInfo { ElementIds = ids.ToList(), face = face});
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// For each face, intersects it with the first side face. Only results that are a Line with
        /// a vertical component are kept, which are the edges where a jamb or crossing face meets
        /// the wall surface. Each kept result becomes a Colide record tagged "wall" by default, or
        /// "object" when a door, window, opening or partitioning wall generated the face.
        /// </summary>
        private static List<Colide> GetIntersectingObjects(UIDocument uidoc, List<FaceInfo> faceList, IList<Reference> sideFaces)
        {
            List<Colide> intersectionpoint = new List<Colide>();
            // get first planarface
            foreach (FaceInfo fi in faceList)
            {
                try
                {
                    // The side face is looked up again on every pass. If sideFaces is empty, the
                    // index throws, the exception is caught, and no records are produced.
                    Face tmpFace = uidoc.Document.GetElement(sideFaces[0]).GetGeometryObjectFromReference(sideFaces[0]) as Face;

                    Curve line = null;
                    // When the faces do not meet, or meet in something other than a Line, wallLine
                    // is null. GetEndPoint then throws, the exception is caught, and this face is
                    // skipped.
                    fi.face.Intersect(tmpFace, out line);
                    Line wallLine = line as Line;
                    XYZ startpoint = wallLine.GetEndPoint(0);
                    XYZ midpoint = Util.Midpoint(wallLine);
                    Categories revitCats = uidoc.Document.Settings.Categories;
                    ElementId doors = revitCats.get_Item(BuiltInCategory.OST_Doors).Id;
                    ElementId windows = revitCats.get_Item(BuiltInCategory.OST_Windows).Id;
                    int elementId = 0;
                    // A jamb edge with direction (0,0,1) rounds to Z 1 and is kept. A head or sill
                    // edge along the wall, such as (1,0,0), rounds to 0 and is dropped, and so
                    // does a Z of 0.004.
                    if (Math.Round(wallLine.Direction.Z, 2) != 0) // if not horisontal
                    {
                        string type = "wall";

                        // elementId ends up holding the last id visited unless a break stops the
                        // loop. The first door, window or opening wins. The first wall found ends
                        // the loop, and it sets "object" only if it is a partitioning wall. Other
                        // family instances let the loop go on to the next id.
                        foreach (ElementId elementid in fi.ElementIds)
                        {
                            Element curElem = uidoc.Document.GetElement(elementid);
                            elementId = elementid.IntegerValue;
                            if (curElem is FamilyInstance)
                            {
                                FamilyInstance familyInstance = curElem as FamilyInstance;

                                CategoryType ct = familyInstance.Category.CategoryType;
                                Category curCat = familyInstance.Category;
                                if (ct == CategoryType.Model && (curCat.Id == doors || curCat.Id == windows))
                                {
                                    type = "object";
                                    elementId = elementid.IntegerValue;
                                    break;
                                }
                            }
                            else if (curElem is Opening)
                            {
                                type = "object";
                                elementId = elementid.IntegerValue;
                                break;
                            }
                            else if (curElem is Wall)
                            {
                                Wall wall = curElem as Wall;
                                if (wall.WallType.Kind == WallKind.Partitioning)
                                {
                                    type = "object";
                                    elementId = elementid.IntegerValue;
                                }
                                break;
                            }
                        }
                        // Point, the start of the intersection line, is the value CreateDimensions
                        // sorts by. The curve and the face reference become the dimension's end
                        // position and its reference.
                        intersectionpoint.Add(new Colide { curve = line, Reference = fi.face.Reference, Point = startpoint, MidtPoint = midpoint, Type = type, ElementId = elementId });
                    }
                }
                catch (Exception)
                {
                }
            }
            return intersectionpoint;
        }

        /// <summary>
        /// FindInserts is called with rectangular openings and embedded walls included, and with
        /// shadows and shared embedded inserts left out. Only doors, windows, openings and
        /// partitioning walls contribute faces, the same set GetIntersectingObjects tags as
        /// "object".
        /// </summary>
        private static List<FaceInfo> GetObjectsIncertedInWall(Document doc, Wall wall)
        {
            Categories revitCats = doc.Settings.Categories;
            ElementId doors = revitCats.get_Item(BuiltInCategory.OST_Doors).Id;
            ElementId windows = revitCats.get_Item(BuiltInCategory.OST_Windows).Id;
            List<FaceInfo> tmpFaces = new List<FaceInfo>();
            // find insert in wall
            List<ElementId> foundelement = wall.FindInserts(true, false, true, false).ToList();
            foreach (ElementId ids in foundelement)
            {
                Element curElem = doc.GetElement(ids);
                if (curElem is FamilyInstance)
                {
                    FamilyInstance familyInstance = curElem as FamilyInstance;
                    CategoryType ct = familyInstance.Category.CategoryType;
                    Category curCat = familyInstance.Category;
                    // Both the category type and the category id are checked, so a family instance
                    // in any other category adds no faces.
                    if (ct == CategoryType.Model && (curCat.Id == doors || curCat.Id == windows))
                    {
                        tmpFaces.AddRange(GetWallOpeningPlanarFaces(wall, ids));
                    }
                }
                else if (curElem is Opening)
                {
                    tmpFaces.AddRange(GetWallOpeningPlanarFaces(wall, ids));
                }
                else if (curElem is Wall)
                {
                    Wall internalWall = curElem as Wall;
                    if (internalWall.WallType.Kind == WallKind.Partitioning)
                    {
                        tmpFaces.AddRange(GetWallOpeningPlanarFaces(wall, ids));
                    }
                }
            }
            return tmpFaces;
        }

        /// <summary>
        /// Tests every wall in the document, and the location curve of each is intersected with the
        /// host wall's line. For every intersection result, the first interior side face and the
        /// first exterior side face of that wall each give one Colide record, tagged "interior" or
        /// "exterior", with the wall's id.
        /// </summary>
        private static List<Colide> GetIntersectingWalls(UIDocument uidoc, Document doc, Wall wall, IList<Reference> sideFaces)
        {

            LocationCurve hostCurve = wall.Location as LocationCurve;
            Curve hostLine = hostCurve.Curve;
            ElementCategoryFilter filter = new ElementCategoryFilter(BuiltInCategory.OST_Walls);
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            // No view or level filter is applied, so walls anywhere in the model are tested.
            List<Element> elems = collector.WherePasses(filter).ToElements().ToList();
            IntersectionResultArray results;
            List<Colide> intersectionpoint = new List<Colide>();
            foreach (Element e in elems)
            {
                if (e is Wall)
                {
                    Wall nextWall = e as Wall;
                    LocationCurve WallLocation = nextWall.Location as LocationCurve;
                    Curve curve = WallLocation.Curve;

                    hostLine.Intersect(curve, out results);
                    // results stays null when the two curves do not meet, and that wall is then
                    // skipped.
                    if (results is null)
                    {
                        continue;
                    }
                    // This is the host wall's measured side face; the crossing wall's faces are
                    // cut against it.
                    Face tmpFace = uidoc.Document.GetElement(sideFaces[0]).GetGeometryObjectFromReference(sideFaces[0]) as Face;
                    foreach (IntersectionResult iresult in results)
                    {
                        IList<Reference> interiorSideFaces = HostObjectUtils.GetSideFaces(nextWall, ShellLayerType.Interior);
                        IList<Reference> exteriorSideFaces = HostObjectUtils.GetSideFaces(nextWall, ShellLayerType.Exterior);
                        Face IntFace = uidoc.Document.GetElement(interiorSideFaces[0]).GetGeometryObjectFromReference(interiorSideFaces[0]) as Face;
                        // curve stays null when the faces do not meet. CreateDimensions skips any
                        // record whose curve is not a Line, so such a record never becomes a
                        // dimension end.
                        if (IntFace is PlanarFace)
                        {
                            Curve line = null;
                            if (IntFace != null)
                            {
                                IntFace.Intersect(tmpFace, out line);
                            }
                            // Point is the face origin, not the intersection. It only sets where
                            // the record falls in the sort order.
                            intersectionpoint.Add(new Colide { curve = line, Reference = interiorSideFaces[0], Point = ((PlanarFace)IntFace).Origin, Type = "interior", ElementId = nextWall.Id.IntegerValue });
                        }
                        Face ExtFace = uidoc.Document.GetElement(exteriorSideFaces[0]).GetGeometryObjectFromReference(exteriorSideFaces[0]) as Face;
                        if (ExtFace is PlanarFace)
                        {
                            Curve line = null;
                            if (ExtFace != null)
                            {
                                ExtFace.Intersect(tmpFace, out line);
                            }
                            intersectionpoint.Add(new Colide { curve = line, Reference = exteriorSideFaces[0], Point = ((PlanarFace)ExtFace).Origin, Type = "exterior", ElementId = nextWall.Id.IntegerValue });
                        }
                    }
                }
            }
            return intersectionpoint;
        }

        private static List<FaceInfo> GetWallOpeningPlanarFaces(Wall wall, ElementId openingId)
        {
            List<FaceInfo> returnList = new List<FaceInfo>();
            List<Solid> solids = new List<Solid>();

            Autodesk.Revit.DB.Options opts = wall.Document.Application.Create.NewGeometryOptions();
            opts.ComputeReferences = true;
            if (opts != null)
            {
                Autodesk.Revit.DB.GeometryElement geom = wall.get_Geometry(opts);

                if (geom != null)
                {
                    foreach (Autodesk.Revit.DB.GeometryObject obj in geom)
                    {
                        if (obj is Autodesk.Revit.DB.Solid)
                            solids.Add(obj as Autodesk.Revit.DB.Solid);
                    }
                }
            }

            foreach (Solid solid in solids)
            {
                foreach (Face face in solid.Faces)
                {
                    if (face is PlanarFace)
                    {
                        // get wall face
                        ICollection<ElementId> ids = wall.GetGeneratingElementIds(face);
                        if (ids.Any(x => x == openingId))
                        {
                            returnList.Add(new FaceInfo { face = face, ElementIds = new List<ElementId>() { openingId } });
                        }
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// Sorts records along the wall by Y, or by X when the direction's Y rounds to 0. A wall
        /// with direction (1,0,0) sorts by X; one with (0.6,0.8,0) sorts by Y. Records tagged
        /// "wall" never match wallType and are never kept as ends. This walks the sorted list once,
        /// keeping an anchor in previousColide and its position in previousIndex.
        /// </summary>
        private static void CreateDimensions(Document doc, Line l, List<Colide> intersectionpoint, Wall wall, bool exteriorWall)
        {
            string wallType = "exterior";
            if (!exteriorWall) wallType = "interior";
            Colide previousColide = null;
            string previousType = string.Empty;
            int previousIndex = 0;
            List<Colide> orderedCurves = intersectionpoint.OrderBy(x => x.Point.Y).ToList();
            if (Math.Round(l.Direction.Y, 2) == 0)
            {
                orderedCurves = intersectionpoint.OrderBy(x => x.Point.X).ToList();
            }
            // Among crossing-wall faces on the measured side, only the first and last in sorted
            // order can end a dimension. Crossing walls between them are passed over.
            Colide lastcurve = orderedCurves.LastOrDefault(x => x.Type == wallType);
            Colide firstcurve = orderedCurves.FirstOrDefault(x => x.Type == wallType);
            // Create dimension elements.
            for (int i = 0; i < orderedCurves.Count; i++)
            {
                Colide currentColide = orderedCurves[i];
                Line currentLine = currentColide.curve as Line;
                // A record without a Line is ignored completely; it is neither dimensioned nor
                // made the anchor.
                if (currentLine != null)
                {
                    if (previousColide != null)
                    {
                        // && binds tighter than ||, so the test reads: an "object" record, or the
                        // first or last crossing face of the chosen side. A dimension then runs
                        // from the anchor to this record, and this record becomes the new anchor.
                        if (currentColide.Type == "object" || currentColide.Type == wallType && (currentColide == lastcurve || currentColide == firstcurve))
                        {
                            Line previousLine = previousColide.curve as Line;
                            string type = "Pille"; // Pille, Sten, Hul
                            if (currentColide.Type == wallType || previousColide.Type == wallType)
                            {
                                // From the first wall face: a "wallsurface" SubType on either end
                                // gives Pille. Otherwise the very next sorted record gives Sten;
                                // for sorted [A at 0, jamb at 1], the pair (A, jamb) gives Sten.
                                // If the end is lastcurve with nothing kept in between, the result
                                // is Pille only when it is the final record and the anchor sits at
                                // index 0; otherwise it is Sten.
                                if (previousColide == firstcurve)
                                {
                                    if (previousColide.SubType == "wallsurface" || currentColide.SubType == "wallsurface")
                                    {
                                        type = "Pille";
                                    }
                                    else if (i == previousIndex + 1)
                                    {
                                        type = "Sten";
                                    }
                                    else if (currentColide == lastcurve)
                                    {
                                        if (i == orderedCurves.Count - 1 && previousIndex == 0)
                                        {
                                            type = "Pille";
                                        }
                                        else
                                        {
                                            type = "Sten";
                                        }
                                    }
                                    else
                                    {
                                        type = "Pille";
                                    }
                                }
                                else if (currentColide == lastcurve)
                                {
                                    if (i == orderedCurves.Count - 1)
                                    {
                                        type = "Pille";
                                    }
                                    else
                                    {
                                        type = "Sten";
                                    }
                                }
                            }
                            else if (currentColide.Type == "object" && previousColide.Type == "object")
                            {
                                if (currentColide.ElementId == previousColide.ElementId)
                                {
                                    type = "Hul";
                                }
                                else
                                {
                                    if (previousType == "object" && previousIndex == 0)
                                    {
                                        type = "Hul";
                                    }
                                    else if (previousType == "Sten" || previousType == "Pille")
                                    {
                                        type = "Hul";
                                    }
                                    else
                                    {
                                        type = "Pille";
                                    }
                                }
                            }


                            // previousType holds the last emitted tag, or the anchor's Colide type
                            // until the first dimension is made. The rules above read it that way.
                            previousType = type;
                            // The current record is passed first, but CreateDimensionElement
                            // appends r2 before r1, so the references run from the previous record
                            // to the current one.
                            CreateDimensionElement(doc.ActiveView, currentLine.Origin, currentColide.Reference, previousLine.Origin, previousColide.Reference, type, wall);
                            previousColide = currentColide;
                            previousIndex = i;
                        }
                    }
                    else
                    {
                        if (currentColide.Type == wallType || currentColide.Type == "object")
                        {
                            previousColide = currentColide;
                            previousType = currentColide.Type;
                            previousIndex = i;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates one two-reference dimension in the document's active view; the view argument
        /// only supplies the document. The line between the points is flattened to Z 0 and shifted
        /// outward by twice the wall width, on the side the WallDirectionUtil facing tests pick.
        /// With a width of 0.5 (internal feet) on an east-facing wall, both ends move 1.0 in X. If
        /// no facing test matches, the line is not shifted.
        /// </summary>
        public static void CreateDimensionElement(Autodesk.Revit.DB.View view, XYZ p1, Reference r1, XYZ p2, Reference r2, string type, Autodesk.Revit.DB.Wall wall)
        {
            Autodesk.Revit.DB.Document doc = view.Document;
            Autodesk.Revit.Creation.Document docCreate = doc.Create;
            ReferenceArray ra = new ReferenceArray();
            ra.Append(r2);
            ra.Append(r1);
            try
            {
                XYZ dir = WallDirectionUtil.GetExteriorWallDirection(wall);
                double offset = wall.Width * 2;
                // offset points
                Line line = Line.CreateBound(new XYZ(p1.X, p1.Y, 0), new XYZ(p2.X, p2.Y, 0));
                if (WallDirectionUtil.IsEastFacing(dir, 4))
                {
                    line = Line.CreateBound(new XYZ(p1.X + offset, p1.Y, 0), new XYZ(p2.X + offset, p2.Y, 0));
                }
                else if (WallDirectionUtil.IsWestFacing(dir, 4))
                {
                    line = Line.CreateBound(new XYZ(p1.X - offset, p1.Y, 0), new XYZ(p2.X - offset, p2.Y, 0));
                }
                else if (WallDirectionUtil.IsSouthFacing(dir, 4))
                {
                    line = Line.CreateBound(new XYZ(p1.X, p1.Y - offset, 0), new XYZ(p2.X, p2.Y - offset, 0));
                }
                else if (WallDirectionUtil.IsNorthFacing(dir, 4))
                {
                    line = Line.CreateBound(new XYZ(p1.X, p1.Y + offset, 0), new XYZ(p2.X, p2.Y + offset, 0));
                }
                // Each dimension gets its own transaction with the FailHandling preprocessor. A
                // failure in the inner try is ignored, and whatever was done before it is still
                // committed.
                using (Transaction t = new Transaction(doc, "Dimension Two Walls"))
                {
                    FailureHandlingOptions failOpt = t.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(new FailHandling());
                    t.SetFailureHandlingOptions(failOpt);
                    t.Start();
                    try
                    {
                        FilteredElementCollector collector2 = new FilteredElementCollector(doc);
                        collector2.OfClass(typeof(DimensionType));
                        // The named type is created only once: it is a copy of the first dimension
                        // type in the document, with witness line extension and dimension line
                        // extension set to 2 mm. Later calls find it by name. If that parameter is
                        // missing or read-only, it is left unchanged.
                        DimensionType dt = collector2.Cast<DimensionType>().ToList().FirstOrDefault(x => x.Name == "mur dimesionType");
                        if (dt is null)
                        {
                            DimensionType tmpdt = collector2.Cast<DimensionType>().ToList().FirstOrDefault();
                            dt = tmpdt.Duplicate("mur dimesionType") as DimensionType;
                            Parameter witness = dt.LookupParameter("Witness Line Extension");
                            double wl = UnitUtils.ConvertToInternalUnits(2, UnitTypeId.Millimeters);
                            if (witness != null && !witness.IsReadOnly)
                            {
                                witness.Set(wl);
                            }

                            Parameter dimensionLineExtension = dt.LookupParameter("Dimension Line Extension");
                            if (dimensionLineExtension != null && !dimensionLineExtension.IsReadOnly)
                            {
                                dimensionLineExtension.Set(wl);
                            }
                        }
                        // A dimension whose Value has no value keeps valid false and is shown in
                        // red.
                        var dim = docCreate.NewDimension(doc.ActiveView, line, ra, dt);
                        WallMeasureSetting settings = App.wallMeasureSetting;
                        bool valid = false;
                        if (dim.Value.HasValue)
                        {
                            valid = IsWallMesurementValid(dim, settings, valid, type);
                        }


                        // Both branches write the tag as the text above the dimension. The two
                        // branches differ only in the projection line colour override set in the
                        // active view: green for a valid length, red otherwise.
                        if (valid)
                        {
                            dim.Above = type;
                            Autodesk.Revit.DB.OverrideGraphicSettings ogs = new OverrideGraphicSettings();
                            Color green = new Color(0, 255, 0);
                            ogs = ogs.SetProjectionLineColor(green);
                            doc.ActiveView.SetElementOverrides(dim.Id, ogs);
                        }
                        else
                        {
                            dim.Above = type;
                            Autodesk.Revit.DB.OverrideGraphicSettings ogs = new OverrideGraphicSettings();
                            Color red = new Color(255, 0, 0);
                            ogs = ogs.SetProjectionLineColor(red);
                            doc.ActiveView.SetElementOverrides(dim.Id, ogs);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    t.Commit();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rounds the measured length to whole millimetres, then tries j = 2, 3, … with a module
        /// for the tag: Pille j*BrickMeasure − JointMeasure, Sten j*BrickMeasure, Hul
        /// j*BrickMeasure + JointMeasure. It returns true on the first exact match and false once
        /// the module passes the length. With BrickMeasure 240 and JointMeasure 10, 470 is valid as
        /// Pille (2*240−10) but not as Sten (480 &gt; 470).
        /// </summary>
        private static bool IsWallMesurementValid(Dimension dim, WallMeasureSetting settings, bool valid, string type)
        {
            double result = Math.Round(UnitUtils.ConvertFromInternalUnits((double)dim.Value, UnitTypeId.Millimeters));
            double calc = 0;
            // If the rounded length is 2 or less, or the tag is none of the three, nothing breaks
            // out of the loop early, and the incoming valid value, false from the caller, is
            // returned.
            for (double j = 2; j < result; j++)
            {
                if (type == "Pille")
                {
                    calc = j * settings.BrickMeasure - settings.JointMeasure;
                }
                else if (type == "Sten")
                {
                    calc = j * settings.BrickMeasure;
                }
                else if (type == "Hul")
                {
                    calc = j * settings.BrickMeasure + settings.JointMeasure;
                }

                if (calc == result)
                {
                    valid = true;
                    break;
                }
                if (calc > result)
                {
                    valid = false;
                    break;
                }
            }

            return valid;
        }

        /// <summary>
        /// Draws one detail line from p1 to p2 with their Z kept, in its own transaction, after
        /// making sure "mur dimesionType" exists. A type created here does not get the 2 mm
        /// extensions that CreateDimensionElement sets. Exceptions are caught and ignored, and the
        /// transaction is still committed.
        /// </summary>
        public static void CreateDimensionElementline(Autodesk.Revit.DB.View view, XYZ p1, Reference r1, XYZ p2, Reference r2, string type)
        {
            Autodesk.Revit.DB.Document doc = view.Document;
            Autodesk.Revit.Creation.Document docCreate = doc.Create;
            ReferenceArray ra = new ReferenceArray();
            ra.Append(r1);
            ra.Append(r2);
            try
            {
                Line line = Line.CreateBound(new XYZ(p1.X, p1.Y, p1.Z), new XYZ(p2.X, p2.Y, p2.Z));
                using (Transaction t = new Transaction(doc, "Dimension Two Walls"))
                {
                    t.Start();
                    try
                    {
                        FilteredElementCollector collector2 = new FilteredElementCollector(doc);
                        collector2.OfClass(typeof(DimensionType));
                        DimensionType dt = collector2.Cast<DimensionType>().ToList().FirstOrDefault(x => x.Name == "mur dimesionType");
                        if (dt is null)
                        {
                            DimensionType tmpdt = collector2.Cast<DimensionType>().ToList().FirstOrDefault();
                            dt = tmpdt.Duplicate("mur dimesionType") as DimensionType;
                        }

                        docCreate.NewDetailCurve(view, line);
                    }
                    catch (Exception)
                    {
                    }
                    t.Commit();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Draws detail curves for line and lastline and dimensions between their references, using
        /// the document's default dimension type. The dimension line runs from the origin of line
        /// to the origin of lastline in the given view.
        /// </summary>
        public static void CreateDimensionline(Autodesk.Revit.DB.View view, XYZ p1, Reference r1, XYZ p2, Reference r2, Line line, Line lastline)
        {
            Autodesk.Revit.DB.Document doc = view.Document;
            Autodesk.Revit.Creation.Document docCreate = doc.Create;
            try
            {
                using (Transaction t = new Transaction(doc, "Dimension Two Walls"))
                {
                    t.Start();
                    try
                    {
                        FilteredElementCollector collector2 = new FilteredElementCollector(doc);
                        collector2.OfClass(typeof(DimensionType));
                        DimensionType dt = collector2.Cast<DimensionType>().ToList().FirstOrDefault(x => x.Name == "mur dimesionType");
                        if (dt is null)
                        {
                            DimensionType tmpdt = collector2.Cast<DimensionType>().ToList().FirstOrDefault();
                            dt = tmpdt.Duplicate("mur dimesionType") as DimensionType;
                        }


                        docCreate.NewDetailCurve(view, line);
                        DetailCurve l1 = docCreate.NewDetailCurve(view, line);
                        DetailCurve l2 = docCreate.NewDetailCurve(view, lastline);

                        ReferenceArray ra = new ReferenceArray();
                        Line dimensionLine = Line.CreateBound(line.Origin, lastline.Origin);
                        ra.Append(l1.GeometryCurve.Reference);
                        ra.Append(l2.GeometryCurve.Reference);
                        docCreate.NewDimension(view, dimensionLine, ra);
                    }
                    catch (Exception)
                    {
                    }
                    t.Commit();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Dimensions through every reference in ra along the line from p1 to p2, placed in the
        /// document's active view. The text above each segment is set to "test".
        /// </summary>
        public static void CreateDimensionElement(Autodesk.Revit.DB.View view, XYZ p1, ReferenceArray ra, XYZ p2)
        {
            Autodesk.Revit.DB.Document doc = view.Document;
            Autodesk.Revit.Creation.Document docCreate = doc.Create;
            try
            {
                Line line = Line.CreateBound(p1, p2);
                using (Transaction t = new Transaction(doc, "Dimension Two Walls"))
                {
                    t.Start();
                    try
                    {
                        var dim = docCreate.NewDimension(doc.ActiveView, line, ra);

                        foreach (DimensionSegment s in dim.Segments)
                        {
                            s.Above = "test";
                        }
                    }
                    catch (Exception)
                    {
                    }
                    t.Commit();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
