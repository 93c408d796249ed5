// Stand-in for Revit's API (Autodesk.Revit.DB walls and their inserts), written from the add-in's
// calls: Revit is the host and cannot run here. A wall is a box along its location line; doors,
// windows, openings and embedded walls cut rectangular holes through it, and its solid carries the
// faces of those holes. A curved wall has only its two cylindrical sides. Walls are not joined.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum WallKind
    {
        Basic,
        Curtain,
        Stacked,
        Partitioning
    }

    public enum ShellLayerType
    {
        Exterior,
        Interior
    }

    public class Location
    {
    }

    public class LocationCurve : Location
    {
        internal LocationCurve(Curve curve)
        {
            Curve = curve;
        }

        public Curve Curve { get; }
    }

    public class WallType : ElementType
    {
        public WallKind Kind { get; internal set; }
    }

    public class HostObject : Element
    {
    }

    public class FamilyInstance : Element
    {
        /// <summary>A door or window cut through host; start and end are distances along its location line.</summary>
        public static FamilyInstance Create(Document document, BuiltInCategory category, Wall host, double start, double end, double bottom, double top)
        {
            var instance = document.Add(new FamilyInstance { Category = document.Settings.Categories.get_Item(category) });
            host.Cut(instance, start, end, bottom, top);
            return instance;
        }
    }

    public class Opening : Element
    {
        public static Opening Create(Document document, Wall host, double start, double end, double bottom, double top)
        {
            var opening = document.Add(new Opening());
            host.Cut(opening, start, end, bottom, top);
            return opening;
        }
    }

    public static class HostObjectUtils
    {
        public static IList<Reference> GetSideFaces(HostObject hostObject, ShellLayerType side)
        {
            var solid = (Solid)hostObject.get_Geometry(new Options { ComputeReferences = true })[0];
            return new List<Reference> { solid.Faces[side == ShellLayerType.Exterior ? 0 : 1].Reference };
        }
    }

    public class Wall : HostObject
    {
        private readonly List<Hole> _hosted = new List<Hole>();
        private double _height;

        public double Width { get; private set; }
        public WallType WallType { get; private set; }
        public XYZ Orientation => XYZ.BasisZ.CrossProduct(Line.Direction);
        private Line Line => (Line)((LocationCurve)Location).Curve;

        /// <summary>The exterior side lies on the left of the location curve's direction.</summary>
        public static Wall Create(Document document, Curve location, double width, double height, WallKind kind = WallKind.Basic)
        {
            return document.Add(new Wall
            {
                Width = width,
                _height = height,
                WallType = new WallType { Kind = kind, Name = kind.ToString() },
                Location = new LocationCurve(location),
                Category = document.Settings.Categories.get_Item(BuiltInCategory.OST_Walls)
            });
        }

        public IList<ElementId> FindInserts(bool addRectOpenings, bool includeShadows, bool includeEmbeddedWalls, bool includeSharedEmbeddedInserts)
        {
            return Holes().Where(h => h.Insert is Wall ? includeEmbeddedWalls : addRectOpenings || !(h.Insert is Opening))
                .Select(h => h.Insert.Id).ToList();
        }

        public ICollection<ElementId> GetGeneratingElementIds(GeometryObject geometryObject)
        {
            return new List<ElementId> { ((PlanarFace)geometryObject).Generator };
        }

        /// <summary>One solid whose faces are: exterior side, interior side, start and end, bottom, top,
        /// then each hole's two jambs and its sill and head where they lie inside the wall.</summary>
        public override GeometryElement get_Geometry(Options options)
        {
            var solid = new Solid();
            if (((LocationCurve)Location).Curve is Arc arc)
            {
                double inwards = Math.Sign(arc.Sweep) * Width / 2;
                AddFace(solid, new CylindricalFace(arc, arc.Radius - inwards, _height));
                AddFace(solid, new CylindricalFace(arc, arc.Radius + inwards, _height));
                return new GeometryElement { solid };
            }
            XYZ along = Line.Direction * Line.Length, across = Orientation * Width, up = XYZ.BasisZ * _height;
            XYZ corner = Line.Origin - across * 0.5;
            AddFace(solid, Id, corner + across, up, along);
            AddFace(solid, Id, corner, along, up);
            AddFace(solid, Id, corner, up, across);
            AddFace(solid, Id, corner + along, across, up);
            AddFace(solid, Id, corner, across, along);
            AddFace(solid, Id, corner + up, along, across);
            foreach (Hole hole in Holes())
            {
                XYZ holeCorner = corner + Line.Direction * hole.Start + XYZ.BasisZ * hole.Bottom;
                XYZ holeAlong = Line.Direction * (hole.End - hole.Start), holeUp = XYZ.BasisZ * (hole.Top - hole.Bottom);
                AddFace(solid, hole.Insert.Id, holeCorner, across, holeUp);
                AddFace(solid, hole.Insert.Id, holeCorner + holeAlong, holeUp, across);
                if (hole.Bottom > XYZ.Tolerance)
                {
                    AddFace(solid, hole.Insert.Id, holeCorner, holeAlong, across);
                }
                if (hole.Top < _height - XYZ.Tolerance)
                {
                    AddFace(solid, hole.Insert.Id, holeCorner + holeUp, across, holeAlong);
                }
            }
            return new GeometryElement { solid };
        }

        internal void Cut(Element insert, double start, double end, double bottom, double top)
        {
            _hosted.Add(new Hole { Insert = insert, Start = start, End = end, Bottom = bottom, Top = top });
        }

        private void AddFace(Solid solid, ElementId generator, XYZ origin, XYZ u, XYZ v)
        {
            AddFace(solid, new PlanarFace(origin, u, v, generator));
        }

        private void AddFace(Solid solid, Face face)
        {
            face.Reference = new Reference(Id, face);
            solid.Faces.Add(face);
        }

        /// <summary>The hosted inserts still in the document, then every wall whose location line lies
        /// on this one's and within it: such a wall is embedded and cuts this one up to its height.</summary>
        private IEnumerable<Hole> Holes()
        {
            foreach (Hole hole in _hosted.Where(h => Document.GetElement(h.Insert.Id) != null))
            {
                yield return hole;
            }
            foreach (Wall other in new FilteredElementCollector(Document).OfClass(typeof(Wall)).Cast<Wall>())
            {
                if (other != this && ((LocationCurve)other.Location).Curve is Line && Holds(other.Line.Origin, out double a) && Holds(other.Line.GetEndPoint(1), out double b))
                {
                    yield return new Hole { Insert = other, Start = Math.Min(a, b), End = Math.Max(a, b), Top = other._height };
                }
            }
        }

        private bool Holds(XYZ point, out double distance)
        {
            distance = (point - Line.Origin).DotProduct(Line.Direction);
            return (Line.Origin + Line.Direction * distance - point).GetLength() < XYZ.Tolerance && Line.Covers(distance);
        }

        private class Hole
        {
            public Element Insert;
            public double Start, End, Bottom, Top;
        }
    }
}
