/*
 * Maps column names to shape property metadata and turns that metadata into render information.
 * One shared instance builds an index from property key to PropertyInfo once, when the class is
 * first used. maybeGetPropertyInfoForColumn parses a column name into a shape_property_key and
 * looks it up. getRenderInfo builds on that lookup, picking a per-database symbol and a localized
 * label chosen by render hint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using beamer.model.db;
using beamer.model.shape;
using jalrofen.app;
using ixtaro.drawing.structuredtext;

using static jalrofen.util.collections.SystemCollectionsExtensions;

namespace beamer.db;

internal class PropertyToColumnMappingService {
    public static readonly PropertyToColumnMappingService instance = new PropertyToColumnMappingService().init();
    private readonly Dictionary<shape_property_key, PropertyInfo> propertyKeyIndex = new();

    private PropertyToColumnMappingService init() {
        add(SectionTablePropertyInfos.createPropertyInfos());
        return this;
    }

    private void add(PropertyInfo[] infos) {
        foreach (var info in infos) {
            // Dictionary.Add throws on a repeated key, and the ! dereference throws for an info
            // without a key, so every created PropertyInfo must carry its own distinct key.
            propertyKeyIndex.Add(info.key!.Value, info);
        }
    }

    internal PropertyInfo? maybeGetPropertyInfoForColumn(string col) {
        // Case-sensitive parse of the column name into the enum, so "width" can match a key but
        // "Width" cannot; an unparsable name, or a key with no registered info, yields null.
        if (!Enum.TryParse(col, out shape_property_key key)) return null;
        if (!propertyKeyIndex.TryGetValue(key, out var info)) return null;
        return info;
    }

    public (shape_property_key key, StructuredText symbol, string label, category? category)? getRenderInfo(
        string col,
        string renderHint,
        string db,
        user_context userContext
    ) {
        var maybe = maybeGetPropertyInfoForColumn(col);
        if (maybe?.key is not { } shape_property_key) return null;

        var propInfo = maybe!;
        var view = propInfo.view;
        // The first override whose database equals db wins; without a match, or with no overrides
        // at all, the view's default symbol is used.
        var symbol = view.symbolOverrides?.filter(a => a.Item1 == db).map(a => a.Item2).FirstOrDefault() ?? view.symbol;

        var label = view.descriptions is { } descriptions
            ? getDescriptionStringKey(descriptions, renderHint)?.toLocalized(userContext) ?? ""
            : "";

        return (
            shape_property_key,
            symbol,
            label,
            propInfo.category
        );
    }

    private static jalrofen.localization.LocalizableString? getDescriptionStringKey(ShapeToDescription desc, string sectionType) {
        // A render hint with no mapped string key falls back to the default key.
        if (!desc.sectionTypeToStringKeys.TryGetValue(sectionType, out var key)) key = desc._default;
        return jalrofen.apps.nls.NLStrings.Current[key];
    }
}
