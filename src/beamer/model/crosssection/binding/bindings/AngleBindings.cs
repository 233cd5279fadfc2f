/*
 * Supplies the four dimension bindings for the angle section: the length and thickness of each
 * leg. Each one names the model field it edits, its label, the side its label is drawn on, and two
 * point indices in the first rasterized path.
 */
using beamer.model.db;
using ixtaro.numerics;

namespace beamer.model.crosssection.binding.bindings
{
    class AngleBindings : ICrossSectionBindings
    {
        /// <summary>
        /// The same four Binding objects come back on every call for this instance. Since the
        /// registry builds a new instance each time, separate instances do not share them.
        /// </summary>
        public Binding[] getBindings()
        {
            return new[] {ShortLegLength, ShortLegThickness, LongLegLength, LongLegThickness};
        }

        /// <summary>
        /// Binds horizontalLegLength and measures along the top between points 0 and 1.
        /// </summary>
        readonly Binding ShortLegLength =
            
            new Binding().bind<AngleCrossSection>(model => model.horizontalLegLength, (model, a) => model.horizontalLegLength = a)
                .labelAs(shape_property_key.width)
                .configure(LabelSide.Top, 0)
                .configure(0, 1);

            
        /// <summary>
        /// Binds horizontalLegThickness, labelled on the right between points 1 and 2.
        /// </summary>
        readonly Binding ShortLegThickness =
            new Binding().bind<AngleCrossSection>(model => model.horizontalLegThickness, (model, a) => model.horizontalLegThickness = a)
                .labelAs(shape_property_key.thickness)
                .configure(LabelSide.Right, 0)
                .configure(1, 2);


            
        /// <summary>
        /// Binds verticalLegLength as the depth, labelled on the left across points 0 to 5.
        /// </summary>
        readonly Binding LongLegLength =
            new Binding().bind<AngleCrossSection>(model => model.verticalLegLength, (model, a) => model.verticalLegLength = a)
                .labelAs(shape_property_key.depth)
                .configure(LabelSide.Left, 0)
                .configure(0, 5);

            
        /// <summary>
        /// This second thickness is left out of the summary, so only the horizontal leg's thickness
        /// is listed there.
        /// </summary>
        readonly Binding LongLegThickness =
            new Binding().bind<AngleCrossSection>(model => model.verticalLegThickness, (model, a) => model.verticalLegThickness = a)
                .labelAs(shape_property_key.thickness)
                .configure(LabelSide.Bottom, 0)
                .configure(4, 5)
                ._omitInSummary();
    }
}
