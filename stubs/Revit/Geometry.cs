// Stand-in for Revit's API (Autodesk.Revit.DB geometry), written from the add-in's calls: Revit is the
// host and cannot run here. Points, bound lines, horizontal arcs, bounded planar faces and the
// cylindrical sides of curved walls, with the intersections the add-in asks for, computed from the
// model that the caller built. Lengths are in feet.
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

        /// <summary>A bound line with a bound line or an arc: one result for each point where they meet;
        /// null when they miss each other, or two lines are parallel or collinear.</summary>
        public void Intersect(Curve other, out IntersectionResultArray results)
        {
            results = null;
            var a = (Line)this;
            if (other is Arc arc)
            {
                XYZ offset = a.Origin - arc.Center;
                double along = offset.DotProduct(a.Direction), discriminant = along * along - offset.DotProduct(offset) + arc.Radius * arc.Radius;
                foreach (double distance in discriminant < 0 ? new double[0] : new[] { -along - Math.Sqrt(discriminant), -along + Math.Sqrt(discriminant) })
                {
                    XYZ meeting = a.Origin + a.Direction * distance;
                    if (a.Covers(distance) && arc.Spans(meeting))
                    {
                        (results = results ?? new IntersectionResultArray()).Add(new IntersectionResult { XYZPoint = meeting });
                    }
                }
                return;
            }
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

    /// <summary>A circular arc in a horizontal plane.</summary>
    public class Arc : Curve
    {
        private readonly XYZ _start, _end;
        private readonly double _startAngle;

        private Arc(XYZ start, XYZ end, XYZ center, XYZ pointOnArc)
        {
            _start = start;
            _end = end;
            Center = center;
            Radius = (start - center).GetLength();
            _startAngle = AngleOf(start);
            double sweep = Turn(end);
            Sweep = Turn(pointOnArc) < sweep ? sweep : sweep - 2 * Math.PI;
        }

        public XYZ Center { get; }
        public double Radius { get; }

        /// <summary>Positive when the arc turns anticlockwise, that is towards its centre on the left.</summary>
        internal double Sweep { get; }

        /// <summary>The arc from end0 to end1 that passes through pointOnArc.</summary>
        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            double a = end0.DotProduct(end0), b = end1.DotProduct(end1), c = pointOnArc.DotProduct(pointOnArc);
            double d = 2 * (end0.X * (end1.Y - pointOnArc.Y) + end1.X * (pointOnArc.Y - end0.Y) + pointOnArc.X * (end0.Y - end1.Y));
            var center = new XYZ((a * (end1.Y - pointOnArc.Y) + b * (pointOnArc.Y - end0.Y) + c * (end0.Y - end1.Y)) / d,
                (a * (pointOnArc.X - end1.X) + b * (end0.X - pointOnArc.X) + c * (end1.X - end0.X)) / d, end0.Z);
            return new Arc(end0, end1, center, pointOnArc);
        }

        public override XYZ GetEndPoint(int index)
        {
            return index == 0 ? _start : _end;
        }

        /// <summary>True when the direction from the centre to point lies within the arc.</summary>
        internal bool Spans(XYZ point)
        {
            double turn = Turn(point);
            return Sweep > 0 ? turn < Sweep + XYZ.Tolerance : turn == 0 || turn > 2 * Math.PI + Sweep - XYZ.Tolerance;
        }

        private double AngleOf(XYZ point)
        {
            return Math.Atan2(point.Y - Center.Y, point.X - Center.X);
        }

        /// <summary>The anticlockwise angle from the arc's start to point, from 0 up to 2 pi.</summary>
        private double Turn(XYZ point)
        {
            double turn = (AngleOf(point) - _startAngle) % (2 * Math.PI);
            return turn < 0 ? turn + 2 * Math.PI : turn;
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
            result = Cross((PlanarFace)face);
            return result == null ? FaceIntersectionFaceResult.NonIntersecting : FaceIntersectionFaceResult.Intersecting;
        }

        internal abstract Line Cross(PlanarFace other);
    }

    /// <summary>The side of a curved wall: a vertical cylinder about the arc's centre, over the arc and
    /// from 0 up to the wall's height.</summary>
    public class CylindricalFace : Face
    {
        private readonly Arc _arc;
        private readonly double _radius, _height;

        internal CylindricalFace(Arc arc, double radius, double height)
        {
            _arc = arc;
            _radius = radius;
            _height = height;
        }

        /// <summary>With a vertical rectangle: the first vertical segment where the two meet, or null.</summary>
        internal override Line Cross(PlanarFace other)
        {
            XYZ normal = other.FaceNormal;
            double distance = normal.DotProduct(other.Origin - _arc.Center);
            if (Math.Abs(normal.Z) > XYZ.Tolerance || Math.Abs(distance) > _radius)
            {
                return null;
            }
            XYZ foot = _arc.Center + normal * distance, along = XYZ.BasisZ.CrossProduct(normal) * Math.Sqrt(_radius * _radius - distance * distance);
            foreach (XYZ point in new[] { foot - along, foot + along })
            {
                double low = 0, high = _height;
                if (_arc.Spans(point) && other.Clip(point, XYZ.BasisZ, ref low, ref high) && high - low >= Line.ShortCurveTolerance)
                {
                    return Line.CreateBound(point + XYZ.BasisZ * low, point + XYZ.BasisZ * high);
                }
            }
            return null;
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
        internal override Line Cross(PlanarFace other)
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
            return !Clip(point, direction, ref low, ref high) || !other.Clip(point, direction, ref low, ref high) || high - low < Line.ShortCurveTolerance
                ? null : Line.CreateBound(point + direction * low, point + direction * high);
        }

        /// <summary>Narrows low..high to the part of the line point + direction * t that lies on this
        /// rectangle; false when the line runs beside it.</summary>
        internal bool Clip(XYZ point, XYZ direction, ref double low, ref double high)
        {
            foreach (XYZ edge in new[] { _u, _v })
            {
                double length = edge.GetLength();
                XYZ unit = edge.Normalize();
                double start = (point - Origin).DotProduct(unit), rate = direction.DotProduct(unit);
                if (Math.Abs(rate) < 1e-9)
                {
                    if (start < -XYZ.Tolerance || start > length + XYZ.Tolerance)
                    {
                        return false;
                    }
                    continue;
                }
                double t1 = -start / rate, t2 = (length - start) / rate;
                low = Math.Max(low, Math.Min(t1, t2));
                high = Math.Min(high, Math.Max(t1, t2));
            }
            return true;
        }
    }
}
