/*
 * Maps section types to description string keys with a fallback: @default creates an instance
 * holding the default key, and chained calls to with add keys for specific types.
 */
using System.Collections.Generic;

namespace beamer.model.db
{
    class ShapeToDescription
    {
        public string _default { get; private set; }
        public readonly Dictionary<string, string> sectionTypeToStringKeys = new Dictionary<string, string>();

        public ShapeToDescription with(string type, NLPropertyDescription commonStringKey)
        {
            // Dictionary.Add throws if the same type is added twice.
            sectionTypeToStringKeys.Add(type, commonStringKey.ToString());
            return this;
        }

        public static ShapeToDescription @default(NLPropertyDescription _default) => new ShapeToDescription { _default = _default.ToString() };
        public static ShapeToDescription @default(object _default) => new ShapeToDescription { _default = _default.ToString() };
    }
}
