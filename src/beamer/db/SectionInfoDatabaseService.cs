/*
 * Holds parsed section records grouped by section type. Each group is kept both as an array and as
 * a dictionary keyed by designationId. loadIntoDBAndCache first fills the search tokens on every
 * record and then replaces the whole grouping, so data from an earlier load is dropped.
 */
using System;
using System.Collections.Generic;
using beamer.model.shape;
using beamer.parser;
using jalrofen.util.collections;

namespace beamer.db;

internal class SectionInfoDatabaseService {
    internal Dictionary<string, (ShapeInfo[] rawList, Dictionary<string, ShapeInfo> lookup)> dataByCategory 
        = new();
    public void loadIntoDBAndCache(List<ShapeInfo> sectionInfos) {
        sectionInfos.forEach(a => {
            a.tokenStrings = ShapeInfoSearchTokenizer.generateSearchTokens(a);
        });

        dataByCategory = sectionInfos
            .map(sectionInfo => (key: sectionInfo.sectionType, value: sectionInfo))
            .groupBy(a => a.key)
            .map(a => {
                var sectionType = a.Item1;
                var rawList = a.Item2.map(__ => __.Item2).toArray();
                var lookup = rawList
                    .map(e => (key: e.designationId, value: e))
                    .toDictionary();
                return (key: sectionType, value: (rawList, lookup));
            })
            .toDictionary();
    }

    /// <summary>
    /// An unknown section type gives an empty array here, and getLookup gives a new empty
    /// dictionary, rather than null.
    /// </summary>
    public ShapeInfo[] getList(string shafterSectionType) => 
        dataByCategory.maybeGet(shafterSectionType)?.rawList ?? Array.Empty<ShapeInfo>();
    
    public Dictionary<string, ShapeInfo> getLookup(string shafterSectionType) => 
        dataByCategory.maybeGet(shafterSectionType)?.lookup ?? new();
}
