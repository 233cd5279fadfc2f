/*
 * Front end for finding section records. wireUp builds and wires the data services, loadSync loads
 * resource files, and the lookup and search methods then read the grouped records.
 * findByBase64Uuid checks each section type's lookup before asking the loader for the single
 * record. rawList narrows a category by enabled databases and then by a parsed user query matched
 * against each record's search tokens.
 */
using System.Collections.Generic;
using System.Linq;
using beamer.model.shape;

using static jalrofen.util.collections.SystemCollectionsExtensions;
using beamer.parser;
using beamer.model.db;
using beamer.model.parser;

namespace beamer.db;

internal partial class SectionSearchService {
    public static SectionSearchService instance { get; set; }

    internal DataServices dataServices { get; set; }

    /// <summary>
    /// Must run before any other member, since they all go through dataServices.
    /// </summary>
    public SectionSearchService wireUp() {
        dataServices = new DataServices().createBeans();
        dataServices.wireUp();

        return this;
    }

    public void loadSync(string[] resourceFiles) {
        dataServices.DataLoadingService.loadSync(resourceFiles);
    }

    public ShapeInfo findByBase64Uuid(in string crossSectionUuid) {
        foreach (var sectionType in SectionTypes.values) {
            var db = dataServices.SectionInfoDatabaseService.getLookup(sectionType);
            if (db.TryGetValue(crossSectionUuid, out var shapeInfo)) return shapeInfo;
        }

        // Only reached when no loaded section type holds the id.
        return dataServices.DataLoadingService.tryLoadRecord(in crossSectionUuid);
    }

    public List<ShapeInfo> rawList(string category, string? maybeUserQuery, string[] enabledDbs) {
        // Lowercased and trimmed, so a query of only spaces counts as empty and returns every
        // record that passes the database filter.
        maybeUserQuery = maybeUserQuery?.ToLower().Trim();
        var filtered = dataServices.SectionInfoDatabaseService.getList(category).filter(a => cch(a, enabledDbs));

        if (string.IsNullOrEmpty(maybeUserQuery)) return filtered.ToList();

        // The query is parsed once and reused for every record.
        var parsedQuery = UserQueryService.instance.parseUserQuery(maybeUserQuery!);

        return filtered.filter(cci).ToList();

        bool cci(ShapeInfo e) => matchesFilter(e, parsedQuery);
    }

    private static bool matchesFilter(ShapeInfo e, TokenString parsedUserQuery) {
        return e.tokenStrings.any(a => matches(parsedUserQuery, a));
    }

    /// <summary>
    /// A null token string never matches.
    /// </summary>
    internal static bool matches(TokenString parsedUserQuery, TokenString? tokenStrings) =>
        tokenStrings is { } nonNullTokens
        && QueryEvaluationService.instance.matches(parsedUserQuery, nonNullTokens);
}
