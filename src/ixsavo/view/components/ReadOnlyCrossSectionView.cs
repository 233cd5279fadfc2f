/*
 * Paints a cross-section sprite for display only. On each paint it computes a transform from the
 * sprite and the layout options, has the section drawer render the section in the user's units and
 * number notation, and then draws each label the drawer returns. Nothing is painted until the
 * sprite has rasterized data.
 */
using jalrofen.view;

using jalrofen.util.collections;

using jalrofen.drawing;
using jalrofen.util;
using beamer.common.render;
using jalrofen.vectors;
using beamer.view.render;
using beamer.view.drawing;
using beamer.model.crosssection.binding;
using jalrofen.app;
using beamer.model.db;
using jalrofen.config;

namespace ixsavo.view.components {

    class ReadOnlyCrossSectionView : APortableView {
        // ** Passed Props ** 

        /** Passed from parent component as required vibe updates. */
        public BeamSprite BeamSprite = new BeamSprite{
            labelSettings = new label_settings {
                Font      = Presentation.Current.SmallFont,
                Foreground        = colors.White,
                PaddingX  = 8,
                PaddingY  = 1,
                cornerRadius = Presentation.Current.CornerRadius,
                centeredX = true,
                centeredY = true,
                Background = LandaraPalette.LandaraBlue.asBrush()
            }
        };

        public SectionLayoutOptions layoutOptions = new SectionLayoutOptions();
        
        /// <summary>
        /// When set, every paint overwrites layoutOptions.clientRectangle with the current
        /// renderFrame, replacing any rectangle the parent put there.
        /// </summary>
        public bool autoSetClientRectangleOnSprite { get; set; }

        /// <summary>
        /// Forwarded to the drawer as the selected shape property; it may be null.
        /// </summary>
        public shape_property_key? selectedColumn;

        /// <summary>
        /// These defaults are read from App.Current.UserSettings once, when the view is
        /// constructed, not on each paint.
        /// </summary>
        public number_display_formatting notation { get; set; } = App.Current.UserSettings.notation;

        public LightweightUserUnitsFacade userUnits { get; set; } = App.Current.UserSettings.UnitSettings;

        public override void paint(IGraphics g) {
            base.paint(g);
            
            var sprite = BeamSprite;
            // Returns early when the sprite is null or has no rasterized data.
            if (sprite?.rasterized is not {} rasterized) return;

            if (autoSetClientRectangleOnSprite) {
                layoutOptions.clientRectangle = renderFrame;
            }

            var matrix = SectionRenderingService.instance.transformer.computeTransform(sprite, layoutOptions);
            var labels = SectionRenderingService.instance.drawer.draw(IGInstance.current, g, sprite, layoutOptions, matrix, userUnits, notation, selectedColumn);
            // The binding half of each pair is ignored. Labels are drawn after the section, so
            // they appear on top of it.
            foreach (var (binding, labelRenderInfo) in labels) {
                EngineeringDrawing.DrawLabel(g, labelRenderInfo);
            }
        }
    }
}
