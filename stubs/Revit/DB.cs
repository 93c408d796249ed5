// Stand-in for Revit's API (Autodesk.Revit.DB document, elements and annotation), written from the
// add-in's calls: Revit is the host and cannot run here. The document keeps its elements in creation
// order; dimensions measure the faces they reference. Model building needs no transaction; what the
// add-in changes does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ElementId
    {
        public ElementId(int id)
        {
            IntegerValue = id;
        }

        public int IntegerValue { get; }

        public static bool operator ==(ElementId a, ElementId b) { return a?.IntegerValue == b?.IntegerValue; }
        public static bool operator !=(ElementId a, ElementId b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj as ElementId; }
        public override int GetHashCode() { return IntegerValue; }
        public override string ToString() { return IntegerValue.ToString(); }
    }

    public class Document
    {
        private readonly List<Element> _elements = new List<Element>();
        private int _nextId = 1;
        internal Transaction OpenTransaction;

        public Document()
        {
            Application = new ApplicationServices.Application();
            Create = new Creation.Document(this);
            ActiveView = Add(new View { Name = "Level 1" });
            var dimensionType = Add(new DimensionType { Name = "Linear" });
            dimensionType.AddParameter("Witness Line Extension");
            dimensionType.AddParameter("Dimension Line Extension");
        }

        public ApplicationServices.Application Application { get; }
        public Creation.Document Create { get; }
        public Settings Settings { get; } = new Settings();
        public View ActiveView { get; }
        internal IEnumerable<Element> Elements => _elements;

        public Element GetElement(ElementId id)
        {
            return _elements.FirstOrDefault(e => e.Id == id);
        }

        public Element GetElement(Reference reference)
        {
            return GetElement(reference.ElementId);
        }

        public void Delete(ElementId id)
        {
            CheckModifiable();
            _elements.RemoveAll(e => e.Id == id);
        }

        internal T Add<T>(T element) where T : Element
        {
            element.Id = new ElementId(_nextId++);
            element.Document = this;
            _elements.Add(element);
            return element;
        }

        internal void CheckModifiable()
        {
            if (OpenTransaction == null)
            {
                throw new InvalidOperationException("The document is modified outside a transaction.");
            }
        }
    }

    public enum BuiltInCategory
    {
        OST_Walls,
        OST_Doors,
        OST_Windows
    }

    public enum CategoryType
    {
        Model
    }

    public class Category
    {
        public ElementId Id { get; internal set; }
        public CategoryType CategoryType { get; internal set; }
    }

    public class Categories
    {
        private readonly Dictionary<BuiltInCategory, Category> _categories = Enum.GetValues(typeof(BuiltInCategory)).Cast<BuiltInCategory>()
            .ToDictionary(c => c, c => new Category { Id = new ElementId(-1 - (int)c), CategoryType = CategoryType.Model });

        public Category get_Item(BuiltInCategory category)
        {
            return _categories[category];
        }
    }

    public class Settings
    {
        public Categories Categories { get; } = new Categories();
    }

    public class Element
    {
        private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();

        public ElementId Id { get; internal set; }
        public Document Document { get; internal set; }
        public string Name { get; internal set; }
        public Category Category { get; internal set; }
        public Location Location { get; internal set; }
        internal IEnumerable<Parameter> Parameters => _parameters.Values;

        public virtual GeometryElement get_Geometry(Options options)
        {
            return null;
        }

        public GeometryObject GetGeometryObjectFromReference(Reference reference)
        {
            return reference.Target;
        }

        public Parameter LookupParameter(string name)
        {
            return _parameters.TryGetValue(name, out Parameter parameter) ? parameter : null;
        }

        internal void AddParameter(string name, double value = 0)
        {
            _parameters[name] = new Parameter(this, name, value);
        }
    }

    public class Parameter
    {
        private readonly Element _owner;

        internal Parameter(Element owner, string name, double value)
        {
            _owner = owner;
            Name = name;
            Value = value;
        }

        internal string Name { get; }
        internal double Value { get; private set; }
        public bool IsReadOnly => false;

        public bool Set(double value)
        {
            _owner.Document.CheckModifiable();
            Value = value;
            return true;
        }
    }

    public class ElementType : Element
    {
    }

    public class ElementSet
    {
    }

    public class Reference
    {
        internal Reference(ElementId elementId, GeometryObject target)
        {
            ElementId = elementId;
            Target = target;
        }

        public ElementId ElementId { get; }
        internal GeometryObject Target { get; }
    }

    public class ReferenceArray : List<Reference>
    {
        public void Append(Reference reference)
        {
            Add(reference);
        }
    }

    public abstract class ElementFilter
    {
        internal abstract bool Passes(Element element);
    }

    public class ElementCategoryFilter : ElementFilter
    {
        private readonly BuiltInCategory _category;

        public ElementCategoryFilter(BuiltInCategory category)
        {
            _category = category;
        }

        internal override bool Passes(Element element)
        {
            return element.Category != null && element.Category == element.Document.Settings.Categories.get_Item(_category);
        }
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        private readonly Document _document;
        private readonly List<Func<Element, bool>> _filters = new List<Func<Element, bool>>();

        public FilteredElementCollector(Document document)
        {
            _document = document;
        }

        public FilteredElementCollector OfClass(Type type)
        {
            _filters.Add(type.IsInstanceOfType);
            return this;
        }

        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            _filters.Add(filter.Passes);
            return this;
        }

        public IList<Element> ToElements()
        {
            return this.ToList();
        }

        public IEnumerator<Element> GetEnumerator()
        {
            return _document.Elements.Where(e => _filters.All(f => f(e))).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Transaction : IDisposable
    {
        private readonly Document _document;
        private FailureHandlingOptions _options = new FailureHandlingOptions();

        public Transaction(Document document, string name)
        {
            _document = document;
        }

        public void Start()
        {
            if (_document.OpenTransaction != null)
            {
                throw new InvalidOperationException("Another transaction is open.");
            }
            _document.OpenTransaction = this;
        }

        public void Commit()
        {
            if (_document.OpenTransaction != this)
            {
                throw new InvalidOperationException("The transaction has not been started.");
            }
            // The stand-in's own changes post no failures, so the preprocessor gets an empty list.
            _options.Preprocessor?.PreprocessFailures(new FailuresAccessor(new List<FailureMessageAccessor>()));
            _document.OpenTransaction = null;
        }

        /// <summary>Closes a transaction left open; Revit would roll it back, the stand-in keeps its changes.</summary>
        public void Dispose()
        {
            if (_document.OpenTransaction == this)
            {
                _document.OpenTransaction = null;
            }
        }

        public FailureHandlingOptions GetFailureHandlingOptions()
        {
            return _options;
        }

        public void SetFailureHandlingOptions(FailureHandlingOptions options)
        {
            _options = options;
        }
    }

    public enum FailureSeverity
    {
        Warning,
        Error
    }

    public enum FailureProcessingResult
    {
        Continue
    }

    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public class FailureHandlingOptions
    {
        internal IFailuresPreprocessor Preprocessor { get; private set; }

        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor)
        {
            Preprocessor = preprocessor;
            return this;
        }
    }

    public class FailureMessageAccessor
    {
        private readonly FailureSeverity _severity;

        public FailureMessageAccessor(FailureSeverity severity)
        {
            _severity = severity;
        }

        public FailureSeverity GetSeverity()
        {
            return _severity;
        }
    }

    /// <summary>The failures posted in a transaction, as the host hands them to a preprocessor.</summary>
    public class FailuresAccessor
    {
        private readonly IList<FailureMessageAccessor> _messages;

        public FailuresAccessor(IList<FailureMessageAccessor> messages)
        {
            _messages = messages;
        }

        public IList<FailureMessageAccessor> GetFailureMessages()
        {
            return _messages.ToList();
        }

        public void DeleteWarning(FailureMessageAccessor message)
        {
            if (message.GetSeverity() != FailureSeverity.Warning)
            {
                throw new ArgumentException("Only warnings can be deleted.");
            }
            _messages.Remove(message);
        }
    }

    public class DimensionType : ElementType
    {
        public ElementType Duplicate(string name)
        {
            Document.CheckModifiable();
            var copy = Document.Add(new DimensionType { Name = name });
            foreach (Parameter parameter in Parameters)
            {
                copy.AddParameter(parameter.Name, parameter.Value);
            }
            return copy;
        }
    }

    public class Dimension : Element
    {
        private string _above;

        public double? Value { get; internal set; }
        public Curve Curve { get; internal set; }
        public DimensionType DimensionType { get; internal set; }
        public IList<DimensionSegment> Segments { get; } = new List<DimensionSegment>();

        public string Above
        {
            get { return _above; }
            set { Document.CheckModifiable(); _above = value; }
        }
    }

    public class DimensionSegment
    {
        private readonly Dimension _dimension;
        private string _above;

        internal DimensionSegment(Dimension dimension)
        {
            _dimension = dimension;
        }

        public string Above
        {
            get { return _above; }
            set { _dimension.Document.CheckModifiable(); _above = value; }
        }
    }

    public class DetailCurve : Element
    {
        public Curve GeometryCurve { get; internal set; }
    }

    public class Color
    {
        public Color(byte red, byte green, byte blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
    }

    public class OverrideGraphicSettings
    {
        public Color ProjectionLineColor { get; private set; }

        public OverrideGraphicSettings SetProjectionLineColor(Color color)
        {
            ProjectionLineColor = color;
            return this;
        }
    }

    public class View : Element
    {
        private readonly Dictionary<ElementId, OverrideGraphicSettings> _overrides = new Dictionary<ElementId, OverrideGraphicSettings>();

        public void SetElementOverrides(ElementId elementId, OverrideGraphicSettings overrideGraphicSettings)
        {
            Document.CheckModifiable();
            _overrides[elementId] = overrideGraphicSettings;
        }

        public OverrideGraphicSettings GetElementOverrides(ElementId elementId)
        {
            return _overrides.TryGetValue(elementId, out OverrideGraphicSettings settings) ? settings : new OverrideGraphicSettings();
        }
    }

    public class ForgeTypeId
    {
        internal ForgeTypeId(double perFoot)
        {
            PerFoot = perFoot;
        }

        internal double PerFoot { get; }
    }

    public static class UnitTypeId
    {
        public static ForgeTypeId Millimeters { get; } = new ForgeTypeId(304.8);
    }

    public static class UnitUtils
    {
        public static double ConvertFromInternalUnits(double value, ForgeTypeId unit)
        {
            return value * unit.PerFoot;
        }

        public static double ConvertToInternalUnits(double value, ForgeTypeId unit)
        {
            return value / unit.PerFoot;
        }
    }
}
