/*
 * Shows a scrolling column of editing cards for a beam design: material, geometry, beam and
 * cross-section editing. create builds the four cards and gives each the same focus context and
 * controller, so the controller must be assigned before create runs. LayoutSubviews stacks the
 * cards vertically with no gap and sizes the scrollable content to the stack's height plus the
 * vertical padding. receiveCardProps pushes a new model and view into the cards, then lays them
 * out again.
 */
using jalrofen.drawing;
using jalrofen.view;
using jalrofen.vectors;
using jalrofen.utils;
using ixsavo.view.design.cards;
using jalrofen.util.collections;
using ixsavo.view.design.controller;
using ixsavo.view.design.materialcard;
using ixsavo.view.client;
using ixsavo.view.design.geometrycard;
using ixsavo.view.design.shapeeditor;
using ixsavo.model.design;

namespace ixsavo.view.design.editor;

internal class PaletteContentScrollView : PortableVerticalScrollView
{
    public BeamDesignViewController? controller { get; set; }

    public MaterialCard? materialCard { get; set; }
    public GeometryCardView? geometryCardView { get; set; }
    public CrossSectionEditCard? crossSectionEditCard { get; set; }
    BeamCard? beamCard { get; set; }

    public override void create()
    {
        base.create();
        nativeInit(() =>
        {
            this.nativeView.disableScrollsToTop();
        });

        this.adjustForKeyboard = true;

        this.materialCard = new MaterialCard
        {
            focusContext = this.focusContext,
            controller = this.controller
        };
        this.geometryCardView = new GeometryCardView
        {
            focusContext = this.focusContext,
            controller = this.controller
        };
        this.crossSectionEditCard = new CrossSectionEditCard
        {
            focusContext = this.focusContext,
            designViewController = this.controller,
        };
        this.beamCard = new BeamCard
        {
            focusContext = this.focusContext,
            controller = this.controller,
            hideLengthAndAngle = true,
        };

        this.addSubviews(new IPortableView?[] { this.materialCard, this.geometryCardView, this.beamCard, this.crossSectionEditCard }.notNull().toArray());
    }

    public override void LayoutSubviews()
    {
        base.LayoutSubviews();
        // The cross-section card is hidden whenever the controller's displayShapeEditor is false;
        // this runs on every layout, so the controller must be set by then.
        crossSectionEditCard!.hidden = !controller!.displayShapeEditor;

        var renderFrame = this.renderFrame!;
        // The stack order here is beam, material, geometry, cross-section, which differs from the
        // order the cards were added as subviews.
        var beamCardSize = VerticalStackLayout.layout([
            beamCard,
            materialCard,
            geometryCardView,
            crossSectionEditCard
        ],
            renderFrame.A,
            renderFrame.Width,
            spacing: 0);

        var spacing = 0;
        this.contentSize = Vector.ofValues(
            this.frame.Width,
            beamCardSize.Y + spacing + padding!.Vertical
        );
    }

    public void receiveCardProps((IPortableView, BeamAnalysisModel) cardProps)
    {
        this.materialCard!.receiveProps(cardProps.Item2);
        this.beamCard?.receiveProps();
        this.geometryCardView!.receiveProps(cardProps.Item2);
        this.crossSectionEditCard!.receiveProps(cardProps.Item1);
        // This second call to geometryCardView runs after the model call above, so the computed
        // profile reaches it last.
        this.geometryCardView!.receiveProps(CalculationClient.createProfile(cardProps.Item2.material, cardProps.Item2.crossSection, controller!.model!.maybeCrossSectionModel));
        relayout();
    }
}
