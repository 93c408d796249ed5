// Stand-in for Revit's API (Autodesk.Revit.DB geometry), written from the add-in's calls: Revit is the
// host and cannot run here. Points, bound lines and bounded planar faces, with the intersections the
// add-in asks for, computed from the model that the caller built. Lengths are in feet.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        internal const double Tolerance = 1e-6;

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static XYZ BasisZ { get; } = new XYZ(0, 0, 1);

        public static XYZ operator +(XYZ a, XYZ b) { return new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static XYZ operator -(XYZ a, XYZ b) { return new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static XYZ operator *(XYZ a, double f) { return new XYZ(a.X * f, a.Y * f, a.Z * f); }

        public double DotProduct(XYZ o) { return X * o.X + Y * o.Y + Z * o.Z; }
        public XYZ CrossProduct(XYZ o) { return new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X); }
        public double GetLength() { return Math.Sqrt(DotProduct(this)); }
        public XYZ Normalize() { return this * (1 / GetLength()); }
    }

    public abstract class GeometryObject
    {
    }

    public class Options
    {
        public bool ComputeReferences { get; set; }
    }

    public class GeometryElement : List<GeometryObject>
    {
    }

    public class Solid : GeometryObject
    {
        public IList<Face> Faces { get; } = new List<Face>();
    }

    public class IntersectionResult
    {
        public XYZ XYZPoint { get; internal set; }
    }

    public class IntersectionResultArray : List<IntersectionResult>
    {
    }

    public abstract class Curve : GeometryObject
    {
        public Reference Reference { get; internal set; }

        public abstract XYZ GetEndPoint(int index);

        /// <summary>Bound lines only: one result where the two segments meet in one point; null when
        /// they miss each other, are parallel or collinear.</summary>
        public void Intersect(Curve other, out IntersectionResultArray results)
        {
            results = null;
            var a = (Line)this;
            var b = (Line)other;
            XYZ normal = a.Direction.CrossProduct(b.Direction);
            double n2 = normal.DotProduct(normal);
            if (n2 < XYZ.Tolerance)
            {
                return;
            }
            XYZ w = b.Origin - a.Origin;
            double s = w.CrossProduct(b.Direction).DotProduct(normal) / n2;
            double t = w.CrossProduct(a.Direction).DotProduct(normal) / n2;
            XYZ point = a.Origin + a.Direction * s;
            if ((point - (b.Origin + b.Direction * t)).GetLength() < XYZ.Tolerance && a.Covers(s) && b.Covers(t))
            {
                results = new IntersectionResultArray { new IntersectionResult { XYZPoint = point } };
            }
        }
    }

    public class Line : Curve
    {
        internal const double ShortCurveTolerance = 0.00256;
        private readonly XYZ _end;

        private Line(XYZ start, XYZ end)
        {
            Origin = start;
            _end = end;
            Length = (end - start).GetLength();
            Direction = (end - start).Normalize();
        }

        public XYZ Origin { get; }
        public XYZ Direction { get; }
        public double Length { get; }

        public static Line CreateBound(XYZ start, XYZ end)
        {
            if ((end - start).GetLength() < ShortCurveTolerance)
            {
                throw new ArgumentException("Curve length is too small for Revit's tolerance.");
            }
            return new Line(start, end);
        }

        public override XYZ GetEndPoint(int index)
        {
            return index == 0 ? Origin : _end;
        }

        internal bool Covers(double distance)
        {
            return distance > -XYZ.Tolerance && distance < Length + XYZ.Tolerance;
        }
    }

    public enum FaceIntersectionFaceResult
    {
        NonIntersecting,
        Intersecting
    }

    public abstract class Face : GeometryObject
    {
        public Reference Reference { get; internal set; }

        public FaceIntersectionFaceResult Intersect(Face face, out Curve result)
        {
            result = ((PlanarFace)this).Cross((PlanarFace)face);
            return result == null ? FaceIntersectionFaceResult.NonIntersecting : FaceIntersectionFaceResult.Intersecting;
        }
    }

    /// <summary>A rectangle: Origin is one corner, the two edges from it are U and V, edges included.</summary>
    public class PlanarFace : Face
    {
        private readonly XYZ _u, _v;

        internal PlanarFace(XYZ origin, XYZ u, XYZ v, ElementId generator)
        {
            Origin = origin;
            _u = u;
            _v = v;
            FaceNormal = u.CrossProduct(v).Normalize();
            Generator = generator;
        }

        public XYZ Origin { get; }
        public XYZ FaceNormal { get; }
        internal ElementId Generator { get; }

        /// <summary>The segment where the two rectangles cross, or null.</summary>
        internal Line Cross(PlanarFace other)
        {
            XYZ direction = FaceNormal.CrossProduct(other.FaceNormal);
            if (direction.GetLength() < XYZ.Tolerance)
            {
                return null;
            }
            direction = direction.Normalize();
            double k = FaceNormal.DotProduct(other.FaceNormal);
            double h1 = FaceNormal.DotProduct(Origin), h2 = other.FaceNormal.DotProduct(other.Origin);
            XYZ point = FaceNormal * ((h1 - h2 * k) / (1 - k * k)) + other.FaceNormal * ((h2 - h1 * k) / (1 - k * k));
            double low = double.NegativeInfinity, high = double.PositiveInfinity;
            foreach (PlanarFace face in new[] { this, other })
            {
                foreach (XYZ edge in new[] { face._u, face._v })
                {
                    double length = edge.GetLength();
                    XYZ unit = edge.Normalize();
                    double start = (point - face.Origin).DotProduct(unit), rate = direction.DotProduct(unit);
                    if (Math.Abs(rate) < 1e-9)
                    {
                        if (start < -XYZ.Tolerance || start > length + XYZ.Tolerance)
                        {
                            return null;
                        }
                        continue;
                    }
                    double t1 = -start / rate, t2 = (length - start) / rate;
                    low = Math.Max(low, Math.Min(t1, t2));
                    high = Math.Min(high, Math.Max(t1, t2));
                }
            }
            return high - low < Line.ShortCurveTolerance ? null : Line.CreateBound(point + direction * low, point + direction * high);
        }
    }
}
