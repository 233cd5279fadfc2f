/*
 * Builds the database-layer services in two phases. createBeans instantiates each service, giving
 * ReferenceShapeService its database reference at construction, and wireUp then injects the
 * remaining references. The calls must come in that order, because wireUp dereferences the
 * properties that createBeans fills.
 */
namespace beamer.db
{
    class DataServices
    {
        public SectionInfoDatabaseService SectionInfoDatabaseService { get; private set; }
        public ReferenceShapeService ReferenceShapeService { get; private set; }
        public DataLoadingService DataLoadingService { get; private set; }

        SectionInfoParsingService SectionInfoParsingService { get; set; }
        SectionTableLoadingService SectionTableLoadingService { get; set; }

        public DataServices createBeans()
        {
            SectionInfoDatabaseService = new SectionInfoDatabaseService();
            ReferenceShapeService = new ReferenceShapeService() { sectionInfoDatabaseService = SectionInfoDatabaseService };
            DataLoadingService = new();
            SectionInfoParsingService = new();
            SectionTableLoadingService = new();
            return this;
        }

        /// <summary>
        /// Until this runs, DataLoadingService's fields are null and loadSync cannot proceed.
        /// </summary>
        public void wireUp()
        {
            DataLoadingService.referenceShapeService = ReferenceShapeService;
            DataLoadingService.sectionInfoDatabaseService = SectionInfoDatabaseService;
            DataLoadingService.sectionTableLoadingService = SectionTableLoadingService;

            SectionTableLoadingService.sectionInfoParsingService = SectionInfoParsingService;
        }
    }

}
