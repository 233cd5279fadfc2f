/*
 * Computes and caches, for each section type, the range of widths and depths found in the loaded
 * section records. determineReferenceShapesNonThreadSafe must run after sectionInfoDatabaseService
 * is assigned and loaded, and before getReferenceShapeView. Otherwise getReferenceShapeView throws
 * KeyNotFoundException for a type not yet computed.
 */
using System;
using System.Collections.Generic;
using beamer.model.db;
using beamer.model.shape;

namespace beamer.db;

internal class ReferenceShapeService {
    private readonly Dictionary<string, ((double min, double max) width, (double min, double max) depth)> referenceShapeCache = new();

    public SectionInfoDatabaseService sectionInfoDatabaseService;

    public ((double min, double max) width, (double min, double max) depth) getReferenceShapeView(string industryShapeType) {
        return referenceShapeCache[industryShapeType];
    }

    public void determineReferenceShapesNonThreadSafe() {
        foreach (var sectionType in SectionTypes.values) {
            double width = double.MinValue;
            double depth = double.MinValue;
            double minWidth = double.MaxValue;
            double minDepth = double.MaxValue;
            foreach (var sectionInfo in sectionInfoDatabaseService.getList(sectionType)) {
                // A record without a width uses its depth as its width, so a record with depth 50
                // and no width counts as 50 by 50.
                var w = sectionInfo.get(shape_property_key.width) ?? sectionInfo.getValue(shape_property_key.depth);
                var d = sectionInfo.getValue(shape_property_key.depth);
                width = Math.Max(width, (double)w);
                depth = Math.Max(depth, (double)d);
                minWidth = Math.Min(minWidth, (double)w);
                minDepth = Math.Min(minDepth, (double)d);
            }
            // A type with no records stores min MaxValue and max MinValue, an inverted range.
            referenceShapeCache[sectionType] = ((minWidth, width), (minDepth, depth));
        }
    }
}
