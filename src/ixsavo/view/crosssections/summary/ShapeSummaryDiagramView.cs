/*
 * Shows one cross-section shape as a read-only diagram with rulers, axes, centroid axis labels and
 * summary bindings, and lets the user rotate it in quarter turns. The owner calls
 * updateViewWithModel to rebuild the sprite's styling, recreate the bindings for the model and
 * rasterize it. Rotation, column highlighting and layout then change that sprite in place. Taps on
 * the inner view are forwarded to viewTappedAction. rotateShape animates the sprite's angle toward
 * the new target and rasterizes again on every frame.
 */
using System;
using beamer.common.render;
using beamer.crosssection;
using beamer.model.db;
using beamer.model.render;
using beamer.view.drawing;
using jalrofen.app;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.utils;
using jalrofen.util.collections;
using jalrofen.view;
using jalrofen.vectors;
using beamer.model.crosssection.binding;
using beamer.model.crosssection;
using ixsavo.view.components;
using ixsavo.view.client;

namespace ixsavo.view.crosssections.summary
{
    class ShapeSummaryDiagramView : PortableGroupView
    {
        public ReadOnlyCrossSectionView crossSectionView;
        /// <summary>
        /// Its result becomes the handled flag of the inner view's user action, and a null action
        /// counts as not handled.
        /// </summary>
        public Func<bool>? viewTappedAction = null;

        private CrossSectionModel model;
        ICrossSectionBindings boundView;
        /// <summary>
        /// Supplies the render rectangle and scale that LayoutSubviews uses to place and inset the
        /// diagram.
        /// </summary>
        public readonly ShrinkableViewController shrinkableViewController = new();
        private jalrofen.core.config.theme theme { get; } = Presentation.Current.lightThemeAlpha;
        private color? materialColor;
        public color? labelBackground { get; set; }
        /// <summary>
        /// Grows by 90 on each rotateShape call and is never wrapped, so it can pass 360;
        /// getRotation reduces it for callers.
        /// </summary>
        private int rotation { get; set; }

        public override void create()
        {
            base.create();
            clickThroughBackground = true;
            crossSectionView = new ReadOnlyCrossSectionView();
            addSubviews(crossSectionView);
        }

        public override void wireEvents()
        {
            base.wireEvents();
            crossSectionView.userAction = _ => viewTappedAction?.Invoke() ?? false;
        }

        public override void unwireEvents()
        {
            base.unwireEvents();
            crossSectionView.userAction = null;
        }
        public void updateViewWithModel(CrossSectionModel model, int? degreesClockwise, string materialHint, jalrofen.app.number_display_formatting notation, jalrofen.config.LightweightUserUnitsFacade units)
        {
            this.model = model;
            // A null angle keeps the accumulated rotation, so updating the model does not undo a
            // rotation the user made.
            rotation = degreesClockwise ?? rotation;
            // The fill colour is kept in a field so highlightSelectedColumn can restore it after
            // the area highlight is cleared.
            materialColor = MaterialRenderUtils.suggestedColorForShapeInfo(materialHint);
            var labelStyle = default(stylesheet).@with(theme.none, default(color?));
            labelStyle.BackgroundColor = labelBackground ?? theme.solidBackground;
            crossSectionView.notation = notation;
            crossSectionView.userUnits = units;
            // The sprite has to exist before rasterizeModel runs, because that method reads its
            // angle and stores its results on it.
            crossSectionView.BeamSprite = new BeamSprite()
            {
                degreesClockwise = rotation,
                stylesheet = new SectionStylesheet()
                {
                    FrontFaceFill = materialColor,
                    drawRulers = true,
                    RulerInset = 0.5 * Presentation.Current.RowHeight,
                    ShapeInset = 1.5 * Presentation.Current.RowHeight,
                    RulerPen = new Pen(theme.subtle.foreground.modulateAlpha(0.25), 1),
                    DashedRulerPen = new Pen(theme.subtle.foreground.modulateAlpha(0.25), 1),
                    axesPen = new Pen()
                    {
                        Color = theme.none.foreground.modulateAlpha(0.5),
                        Width = 0.5,
                        DashStyle = DashStyle.Dash,
                        DashLineLengths = Presentation.Current.dashLengths
                    },
                },
                labelSettings = new label_settings
                {
                    Font = Presentation.Current.SmallFont,
                    PaddingX = 8,
                    PaddingY = 1,
                    cornerRadius = Presentation.Current.CornerRadius,
                    centeredX = true,
                    centeredY = true
                }.apply(labelStyle),
                drawAxes = true
            };

            // The bindings depend on the model's render hint and are read by rasterizeModel, so
            // they are rebuilt first.
            boundView = CrossSectionBindings.create(model.renderHint);

            rasterizeModel();

            crossSectionView.invalidate();
        }

        private void rasterizeModel()
        {
            // The drawn path follows the sprite's current angle at high quality, and the centroid
            // is taken from that rotated path; a second, unrotated pass at minimal quality gives
            // the reference path.
            var tuple = CrossSectionApi.rasterizeForDrawing(model, crossSectionView.BeamSprite.degreesClockwise, RasterQuality.drawing_high);
            var refTuple = CrossSectionApi.rasterizeForDrawing(model, 0, RasterQuality.unsafe_minimal);
            var centroid = CrossSectionApi.getCentroid(tuple.Item1);
            crossSectionView.BeamSprite.rasterized = tuple;
            crossSectionView.BeamSprite.referenceRasterizedPath = refTuple.Item1;
            crossSectionView.BeamSprite.centroid = centroid;
            // Only bindings not marked omitInSummary go to the sprite, paired with the model they
            // describe.
            crossSectionView.BeamSprite.binding = (model, boundView.getBindings().filter(a => !a.omitInSummary).toArray());
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            crossSectionView.frame = shrinkableViewController.getRenderRectangle();
            var lx = 0.5 * Presentation.Current.RowHeight;
            var ly = 0.5 * Presentation.Current.RowHeight;
            // Leaves half a row on the left and right and at the bottom; with a row height of 40
            // and a frame 300 wide, the drawing area starts at x 20 and is 260 wide.
            var dioRect = new rectangle(
                lx,
                0,
                crossSectionView.frame.Width - 2 * lx,
                shrinkableViewController.getRenderRectangle().Height - ly
            );
            var sF = shrinkableViewController.getScale();
            crossSectionView.layoutOptions = new()
            {
                EnableScaleAlphaModulation = false,
                drawCentroidAxisLabels = true,
                xaxis = new(1, 0, 0),
                yaxis = new(0, 1, 0),
                zaxis = new(0, 0, 1),
                clientRectangle = dioRect,
                insetScale = sF
            };
        }

        private void beamSpriteRotationAnimation(double rotationTarget)
        {
            // The start angle is read when the promise runs, so a second rotation requested
            // mid-animation starts from the angle currently shown.
            var rotationStart = 0.0;
            Promise.of(() =>
            {
                rotationStart = crossSectionView.BeamSprite.degreesClockwise;
            }).tick(controller =>
            {
                var alpha = controller.Fraction;
                // Linear interpolation rounded to whole degrees: from 0 toward 90, a fraction of
                // 0.5 gives 45.
                crossSectionView.BeamSprite.degreesClockwise = (int)Math.Round(alpha * (rotationTarget - rotationStart) + rotationStart);
                // Rasterizes again on every tick because the path geometry depends on the angle.
                rasterizeModel();
                crossSectionView.invalidate();
            }, crossSectionView.layoutOptions).execute();
        }

        public void highlightSelectedColumn(shape_property_key? aiscColumn)
        {
            crossSectionView.selectedColumn = aiscColumn;
            // Only the area column recolours the shape's front face; any other key, or null,
            // restores the material colour.
            crossSectionView.BeamSprite.stylesheet.FrontFaceFill = aiscColumn == shape_property_key.area
                ? Presentation.Current.SelectedBackground
                : materialColor;
            crossSectionView.invalidate();
        }

        public void rotateShape()
        {
            // Targets are cumulative, so from 270 the next target is 360 and the shape keeps
            // turning clockwise rather than swinging back to 0.
            rotation += 90;
            beamSpriteRotationAnimation(rotation);
        }

        public int getRotation()
        {
            // Reduces the cumulative angle for callers: 450 gives 90.
            return rotation % 360;
        }
    }
}
