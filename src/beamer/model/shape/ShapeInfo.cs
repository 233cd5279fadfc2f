using System.Collections.Generic;
using System.Linq;
using beamer.crosssection;
using beamer.model.crosssection;
using beamer.model.db;
using beamer.model.parser;
using jalrofen.util.collections;
using ixtaro.beamer.common.crosssection;
using ixtaro.numerics;

namespace beamer.model.shape
{
    /// <summary>
    /// A section of the section library: one row of a section table, with its designations and values.
    /// </summary>
    class ShapeInfo
    {
        /// <summary> The shape family, as the cross-section models name it ("i_beam", "round_pipe"...). </summary>
        public string sectionType { get; set; }
        public Row sourceData { get; set; }
        /// <summary> The databases (regions) the section belongs to, lower case ("us", "eu"...). </summary>
        public string[] standards { get; set; }
        /// <summary> The text columns of the row, by column name. </summary>
        public Dictionary<string, string?> stringValues { get; set; }
        /// <summary> The search tokens of each designation, for the library search. </summary>
        public TokenString[] tokenStrings { get; set; }

        /// <summary>
        /// Every row is expected to have a uuid. The string is non-nullable only by declaration.
        /// </summary>
        public string designationId => getString(shape_property_key.uuid);
        public string? designationSI => getString(shape_property_key.designation_si);
        public string? designationSIAlt => getString(shape_property_key.designation_si_alt);
        public string? designationFPS => getString(shape_property_key.designation_fps);
        public string? designationFPSAlt => getString(shape_property_key.designation_fps_alt);
        /// <summary>
        /// There are no separate US or EU columns: US reads the FPS designation and EU the SI one.
        /// </summary>
        public string? designationUS => designationFPS;
        public string? designationEU => designationSI;
        /// <summary> The material category of the section (see MaterialCategory). </summary>
        public string material => getString(shape_property_key.material);
        /// <summary>
        /// Example: standards {"us", "eu"} are shown as {"US", "EU"}.
        /// </summary>
        public string[] dbDisplayString => standards.map(a => a.ToUpper()).toArray();

        public value_with_units Width => getValue(shape_property_key.width);
        /// <summary>
        /// Height reads the depth column.
        /// </summary>
        public value_with_units Height => getValue(shape_property_key.depth);
        public value_with_units Area => getValue(shape_property_key.area);
        public value_with_units Ix => getValue(shape_property_key.inertia_xx);
        public value_with_units Iy => getValue(shape_property_key.inertia_yy);

        /// <summary>
        /// An entry in stringValues overrides the row's cell. The result is null only when both
        /// lack the key.
        /// </summary>
        private string? getString(shape_property_key key) => stringValues.tryGet(key.ToString()) ?? sourceData.getString(key);

        /// <summary> The value of a numeric column, if the row has one. </summary>
        public value_with_units? get(shape_property_key key) => sourceData.tryGetValueForProperty(key);

        /// <summary>
        /// Throws when the row has no usable value. Width, Height, Area, Ix and Iy rely on this, so
        /// their columns must be filled for every section they are read from.
        /// </summary>
        public value_with_units getValue(shape_property_key key) => get(key)!.Value;

        /// <summary> The value of a property: the row's, or one derived from it (see PropertyLookup). </summary>
        public value_with_units? tryGetValue(shape_property_key key) => PropertyLookup.tryGetValue(this, key);

        /// <summary> Every numeric value of the row, with its column name. </summary>
        public (string, value_with_units)[] getAvailableValues() =>
            sourceData.columnIndex.Keys
                .map(column => (column, sourceData.getLazyValueForProperty(column)))
                .filter(a => a.Item2.HasValue)
                .map(a => (a.column, a.Item2!.Value))
                .toArray();

        /// <summary>
        /// The tag goes through getString, so an entry in stringValues overrides the row's tag here
        /// too.
        /// </summary>
        public shape_descriptor getDescriptor() => new shape_descriptor
        {
            type = sectionType,
            tag = getString(shape_property_key.tag),
            standards = standards,
            material = material
        };

        public CrossSectionModel createModel() => SectionModelFactory.createModel(this);

        /// <summary> The string keys of what else describes the section (how it was formed). </summary>
        public static string[] additionalDescriptionAttributes(ShapeInfo shape) =>
            new[] { shape.getString(shape_property_key.formed) }.notNull().toArray();
    }
}
