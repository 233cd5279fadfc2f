namespace beamer.view.render
{
    /// <summary>
    /// Responsible for taking a 2D section and drawing it on a Graphics with constraints on possible positions & sizes.
    /// 
    /// This class acts to facade two different services: Drawing it, and transforming it.
    /// </summary>
    internal class SectionRenderingService
    {

        public static SectionRenderingService instance { get; }

        /// <summary>
        /// This builds the single instance.
        /// </summary>
        static SectionRenderingService()
        {
            var obj = new SectionRenderingService()
            {
                transformer = new SectionLayoutService(),
                drawer = new SectionDrawingService()
            };
            // The layout service is wired to the same drawer the facade exposes, so both share one
            // SectionDrawingService.
            obj.transformer.drawer = obj.drawer;
            instance = obj;
        }

        public SectionLayoutService transformer { get; private set; }
        public SectionDrawingService drawer { get; private set; }
    }
}
