// Stand-in for Revit's API (the application, creation, attribute and UI namespaces), written from
// the add-in's calls: Revit is the host and cannot run here. The constructors of UIApplication and
// ExternalCommandData, and Selection.SetElementIds, let a caller do Revit's part: select elements
// and run a command.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        public Creation.Application Create { get; } = new Creation.Application();
    }
}

namespace Autodesk.Revit.Creation
{
    public class Application
    {
        public Options NewGeometryOptions()
        {
            return new Options();
        }
    }

    public class Document
    {
        private readonly DB.Document _document;

        internal Document(DB.Document document)
        {
            _document = document;
        }

        /// <summary>Every reference must be a planar face, all parallel. Two give Value, the distance
        /// between their planes; more give one segment for each neighbouring pair and no Value.</summary>
        public Dimension NewDimension(View view, Line line, ReferenceArray references, DimensionType dimensionType = null)
        {
            _document.CheckModifiable();
            var faces = references.Select(r => _document.GetElement(r)?.GetGeometryObjectFromReference(r) as PlanarFace).ToList();
            // Revit can also dimension edges, curves and reference planes, but here any reference
            // that is not a planar face parallel to the first throws ArgumentException.
            if (faces.Count < 2 || faces.Any(f => f == null || f.FaceNormal.CrossProduct(faces[0].FaceNormal).GetLength() > XYZ.Tolerance))
            {
                throw new ArgumentException("A dimension needs two or more parallel planar faces.");
            }
            var dimension = new Dimension
            {
                Curve = line,
                DimensionType = dimensionType ?? new FilteredElementCollector(_document).OfClass(typeof(DimensionType)).Cast<DimensionType>().First()
            };
            List<double> positions = faces.Select(f => f.Origin.DotProduct(faces[0].FaceNormal)).OrderBy(p => p).ToList();
            if (positions.Count == 2)
            {
                dimension.Value = positions[1] - positions[0];
            }
            else
            {
                for (int i = 1; i < positions.Count; i++)
                {
                    dimension.Segments.Add(new DimensionSegment(dimension));
                }
            }
            return _document.Add(dimension);
        }

        public DetailCurve NewDetailCurve(View view, Line line)
        {
            _document.CheckModifiable();
            var detailCurve = _document.Add(new DetailCurve { GeometryCurve = line });
            line.Reference = new Reference(detailCurve.Id, line);
            return detailCurve;
        }
    }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode
    {
        /// <summary>
        /// Revit's TransactionMode also has ReadOnly, which this stub leaves out.
        /// </summary>
        Manual
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode)
        {
            Mode = mode;
        }

        public TransactionMode Mode { get; }
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType
    {
        NonStructural
    }
}

namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Succeeded,
        /// <summary>
        /// Revit's Result also has Cancelled, which this stub leaves out.
        /// </summary>
        Failed
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application)
        {
            Application = application;
        }

        public UIApplication Application { get; }
    }

    public class UIApplication
    {
        public UIApplication(Document document)
        {
            ActiveUIDocument = new UIDocument(document);
        }

        public UIDocument ActiveUIDocument { get; }
        public ApplicationServices.Application Application => ActiveUIDocument.Document.Application;
    }

    public class UIDocument
    {
        internal UIDocument(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
        public Selection.Selection Selection { get; } = new Selection.Selection();
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public class Selection
    {
        private List<ElementId> _ids = new List<ElementId>();

        public ICollection<ElementId> GetElementIds()
        {
            return _ids.ToList();
        }

        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            _ids = elementIds.ToList();
        }
    }
}
