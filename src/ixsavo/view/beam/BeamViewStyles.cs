/*
 * Builds the beam_view_stylesheet variants a beam view can be drawn with: a read-only view, an
 * editable view, two simplified "create new" cards and a design preview card. Every property
 * getter constructs and fills a new stylesheet on each access. It reads Presentation.Current and
 * ShafterPresentation.Current at that moment, so the result follows the current dark-mode flag and
 * theme. An instance a caller keeps is not updated when these change. Fields a getter does not
 * assign keep whatever beam_view_stylesheet gives them by default.
 */
using ixtaro.numerics;
using beamer.model.render;
using beamer.common.render;
using jalrofen.vectors;
using jalrofen.drawing;
using jalrofen.config;
using jalrofen.app;
using ixsavo.view.app;
using ixsavo.model.beam;
using jalrofen.core.config;
using beamer.model.material;
using beamer.view.drawing;


namespace ixsavo.view.beam
{
    ///<summary>
    /// Contains stylesheets for the Beam View component
    /// see <see cref="beam_view_stylesheet"/>
    ///</summary>
    static class BeamViewStyles
    {

        /// <summary>
        /// Style for a beam view that is only displayed: the beam is centred, bounding boxes are
        /// drawn, and the large-label styles have no textbox border, unlike editable.
        /// </summary>
        public static beam_view_stylesheet readOnly
        {
            get
            {
                // darkMode is read once, so every colour choice below uses the same mode; th is
                // the light alpha theme in both modes, and only the explicit darkMode branches
                // differ.
                bool darkMode = Presentation.Current.darkMode;
                theme th = ShafterPresentation.Current.lightThemeAlpha;
                beam_view_stylesheet bvs = new beam_view_stylesheet();
                bvs.isSimplified = false;
                bvs.centerBeam = true;
                bvs.drawBoundingBoxes = true;
                bvs.whitening = 0.4;
                bvs.loadIconThickness = 3;
                // The load, support and support-load colours use the same darkMode expressions as
                // editable and designPreviewCard, so a change to one should be made in all three.
                bvs.loadColor = darkMode ?
                    ShafterPresentation.Current.blue.shifted(0.2).modulateAlpha(0.8) :
                    ShafterPresentation.Current.blue.shifted(0.1).maxTransparencyOnWhite();
                // supportColor is the supportLoadColor choice with modulateAlpha(0.7) applied
                // after the branch, so the extra modulation affects both the dark and the light
                // result.
                bvs.supportColor = (darkMode ? ShafterPresentation.Current.darkModeForeground.center.modulateAlpha(0.8) : ShafterPresentation.Current.darkThemeBackground.maxTransparencyOnWhite()).modulateAlpha(0.7);
                bvs.supportLoadColor = darkMode ? ShafterPresentation.Current.darkModeForeground.center.modulateAlpha(0.8) : ShafterPresentation.Current.darkThemeBackground.maxTransparencyOnWhite();
                bvs.draggedColor = ShafterPresentation.Current.orange.shifted(0.1);
                // The ?. and ?? handle a theme whose highlighted background is null: in either
                // mode the result falls back to colors.Transparent instead of leaving
                // boundingBoxColor null.
                bvs.boundingBoxColor = (darkMode ? th.highlighted.background : th.highlighted.background?.modulateAlpha(0.5)) ?? colors.Transparent;
                bvs.title = new stylesheet { Font = Presentation.Current.SmallFont, ForegroundColor = th.subtle.foreground };
                bvs.small =
                    new stylesheet
                    {
                        ForegroundColor = th.none.foreground,
                        BackgroundColor = colors.Transparent,
                        Font = Presentation.Current.SmallFont
                    };
                bvs.largeUnselected =
                    new stylesheet
                    {
                        ForegroundColor = th.none.foreground,
                        BackgroundColor = th.solidBackground,
                        Font = th.baseStyle.Font,
                        cornerRadius = Presentation.Current.CornerRadius
                    };
                // An empty stylesheet: the read-only view assigns no preselection properties of
                // its own.
                bvs.largePreselected = new stylesheet();
                bvs.largeSelected = new stylesheet
                {
                    ForegroundColor = th.none.foreground,
                    Font = th.baseStyle.Font,
                };
                // The read-only label styles draw with a transparent, zero-width border and bold
                // fonts; smallReadOnly also gets the solid theme background at alpha 0.3.
                bvs.smallReadOnly =
                    new stylesheet
                    {
                        ForegroundColor = th.none.foreground,
                        BackgroundColor = th.solidBackground.withAlpha(0.3),
                        Border = new Pen ( colors.Transparent , 0 ) ,
                        Font = Presentation.Current.SmallFontBold,
                    };
                bvs.largeReadonly =
                    new stylesheet
                    {
                        ForegroundColor = th.none.foreground,
                        BackgroundColor = colors.Transparent,
                        Border = new Pen ( colors.Transparent , 0 ) ,
                        Font = Presentation.Current.MediumFontBold,
                    };
                // Pen widths here use the scaled sizes from Presentation.Current (fiveScaled,
                // oneScaled, twoScaled) rather than literals.
                bvs.crossSectionlessBeam = new Pen()
                {
                    Color = ShafterPresentation.Current.black.shifted(0.7),
                    Width = Presentation.Current.fiveScaled
                };
                bvs.deflectionLine = new Pen
                {
                    Color = ShafterPresentation.Current.dimensionLineColor,
                    Width = Presentation.Current.oneScaled
                };
                bvs.verticalLinePen = new Pen
                {
                    Color = ShafterPresentation.Current.dimensionLineColor,
                    Width = Presentation.Current.oneScaled
                };
                // The dash pattern uses fiveScaled for both the dash and the gap, cast to float
                // because DashLineLengths is a float array.
                bvs.horizontalLine = new Pen
                {
                    Width = Presentation.Current.twoScaled,
                    Color = ShafterPresentation.Current.dimensionLineColor,
                    DashStyle = DashStyle.Dash,
                    DashLineLengths = new float[] { (float)Presentation.Current.fiveScaled, (float)Presentation.Current.fiveScaled }
                };
                return bvs;
            }
        }


        /// <summary>
        /// Style for a beam view whose labels can be edited: the beam is not centred, and load
        /// icons are drawn at 3.5 instead of 3. The large-label styles get textbox borders and
        /// selection colours.
        /// </summary>
        public static beam_view_stylesheet editable
        {
            get
            {
                theme th = ShafterPresentation.Current.lightThemeAlpha;
                var darkMode = Presentation.Current.darkMode;
                beam_view_stylesheet bvs = new beam_view_stylesheet();
                bvs.centerBeam = false;
                bvs.drawBoundingBoxes = true;
                bvs.loadIconThickness = 3.5;
                bvs.whitening = 0.4;
                bvs.title = new stylesheet { Font = Presentation.Current.SmallFont, ForegroundColor = th.subtle.foreground };
                bvs.smallReadOnly =
                    new stylesheet
                    {
                        ForegroundColor = th.none.foreground,
                        BackgroundColor = th.solidBackground.withAlpha(0.3),
                        Border = new Pen(colors.Transparent, 0),
                        Font = Presentation.Current.SmallFontBold,
                    };
                bvs.largeReadonly =
                    new stylesheet
                    {
                        ForegroundColor = th.none.foreground,
                        BackgroundColor = colors.Transparent,
                        Border = new Pen(colors.Transparent, 0),
                        Font = Presentation.Current.MediumFontBold,
                    };
                bvs.small =
                    new stylesheet
                    {
                        ForegroundColor = th.none.foreground,
                        BackgroundColor = colors.Transparent,
                        Border = new Pen(colors.Transparent, 0),
                        Font = Presentation.Current.SmallFont
                    };
                // Unselected large labels take the textbox border colour and width, with a
                // background computed by prerenderAlpha from editableLabelBackgroundAlpha and
                // applicationPanelBackground.
                bvs.largeUnselected =
                    new stylesheet
                    {
                        Font = th.baseStyle.Font,
                        ForegroundColor = th.none.foreground,
                        BackgroundColor = ShafterPresentation.Current.editableLabelBackgroundAlpha.prerenderAlpha(ShafterPresentation.Current.applicationPanelBackground),
                        Border = new Pen(Presentation.Current.textboxBorderColor, Presentation.Current.textboxBorderWidth),
                        cornerRadius = Presentation.Current.CornerRadius
                    };
                // Only the background is set for the preselected state; if the theme's clickable
                // background is null, the ?. leaves BackgroundColor null and supplies no fallback
                // colour.
                bvs.largePreselected =
                    new stylesheet
                    {
                        BackgroundColor = th.clickable.background?.prerenderAlpha(th.solidBackground),
                    };
                // Selected large labels take the application's selection colours and a transparent
                // border, with the same corner radius as the unselected style.
                bvs.largeSelected =
                    new stylesheet
                    {
                        BackgroundColor = Presentation.Current.SelectedBackground,
                        ForegroundColor = Presentation.Current.SelectedForeground,
                        Border = colors.Transparent.asPen(),
                        cornerRadius = Presentation.Current.CornerRadius
                    };
                bvs.loadColor = (darkMode ?
                    ShafterPresentation.Current.blue.shifted(0.2).modulateAlpha(0.8) :
                    ShafterPresentation.Current.blue.shifted(0.1).maxTransparencyOnWhite());
                bvs.supportColor = (darkMode ? ShafterPresentation.Current.darkModeForeground.center.modulateAlpha(0.8) : ShafterPresentation.Current.darkThemeBackground.maxTransparencyOnWhite()).modulateAlpha(0.7);
                bvs.supportLoadColor = darkMode ? ShafterPresentation.Current.darkModeForeground.center.modulateAlpha(0.8) : ShafterPresentation.Current.darkThemeBackground.maxTransparencyOnWhite();
                bvs.draggedColor = ShafterPresentation.Current.orange.shifted(0.1);
                bvs.boundingBoxColor = (darkMode ? th.highlighted.background : th.highlighted.background?.modulateAlpha(0.5)) ?? colors.Transparent;
                // Here the pen width is the literal 2.5, whereas the other styles use fiveScaled
                // for this pen.
                bvs.crossSectionlessBeam = new Pen()
                {
                    Color = ShafterPresentation.Current.black.shifted(0.7),
                    Width = 2.5
                };
                bvs.deflectionLine = new Pen
                {
                    Color = ShafterPresentation.Current.dimensionLineColor,
                    Width = Presentation.Current.oneScaled
                };
                bvs.verticalLinePen = new Pen
                {
                    Color = ShafterPresentation.Current.dimensionLineColor,
                    Width = Presentation.Current.oneScaled
                };
                bvs.horizontalLine = new Pen
                {
                    Width = Presentation.Current.twoScaled,
                    Color = ShafterPresentation.Current.dimensionLineColor,
                    DashStyle = DashStyle.Dash,
                    DashLineLengths = new float[] { (float)Presentation.Current.fiveScaled, (float)Presentation.Current.fiveScaled }
                };
                return bvs;
            }
        }

        /// <summary>
        /// Simplified card style for a dark background. It uses darkThemeAlpha and never reads the
        /// dark-mode flag, and it draws no bounding boxes. It hides the deflection line with a
        /// transparent zero-width pen.
        /// </summary>
        public static beam_view_stylesheet readonlyCreateNewCard
        {
            get
            {

                theme th = ShafterPresentation.Current.darkThemeAlpha;
                beam_view_stylesheet bvs = new beam_view_stylesheet();
                bvs.isSimplified = true;
                bvs.drawBoundingBoxes = false;
                bvs.loadIconThickness = 3;
                bvs.loadColor = th.subtle.foreground;
                bvs.supportColor = ShafterPresentation.Current.darkThemeBackground;
                // styleOverride comes from MaterialRenderUtils.createForMaterial called with null
                // rather than with any beam's material.
                bvs.styleOverride = MaterialRenderUtils.createForMaterial(null);
                bvs.crossSectionlessBeam = new Pen()
                {
                    Color = ShafterPresentation.Current.black.shifted(0.8),
                    Width = Presentation.Current.fiveScaled
                };
                bvs.centerBeam = true;
                // small sets only a font and leaves ForegroundColor unassigned;
                // DisplacementMarkerView.drawLabels uses colors.Black whenever that colour is
                // null.
                bvs.small = new stylesheet { Font = Presentation.Current.SmallFont };
                bvs.deflectionLine = new Pen { Color = colors.Transparent, Width = 0 };
                return bvs;
            }
        }

        /// <summary>
        /// Simplified card style for a light background. Its colours are fixed, with no darkMode
        /// branch and no theme lookup. No title, large-label or horizontal-line styles are
        /// assigned.
        /// </summary>
        public static beam_view_stylesheet readonlyCreateNewCardLightBackground
        {
            get
            {
                beam_view_stylesheet bvs = new beam_view_stylesheet();
                bvs.isSimplified = true;
                bvs.drawBoundingBoxes = false;
                bvs.whitening = 0.4;
                bvs.loadIconThickness = 3;
                bvs.loadColor = ShafterPresentation.Current.blue.shifted(0.1);
                // Supports are drawn with darkThemeBackground after modulateAlpha(0.7), while
                // supports carrying load use it unmodulated.
                bvs.supportColor = ShafterPresentation.Current.darkThemeBackground.modulateAlpha(0.7);
                bvs.supportLoadColor = ShafterPresentation.Current.darkThemeBackground;
                bvs.small = new stylesheet { Font = Presentation.Current.SmallFont };
                bvs.crossSectionlessBeam = new Pen()
                {
                    Color = ShafterPresentation.Current.black.shifted(0.7),
                    Width = Presentation.Current.fiveScaled
                };
                bvs.deflectionLine = new Pen
                {
                    Color = ShafterPresentation.Current.dimensionLineColor,
                    Width = Presentation.Current.oneScaled
                };
                return bvs;
            }
        }

        /// <summary>
        /// Preview card style: it has the same mode-dependent load and support colours as readOnly,
        /// but is simplified, centred and drawn without bounding boxes. Its small and smallReadOnly
        /// labels use the theme's subtle foreground.
        /// </summary>
        public static beam_view_stylesheet designPreviewCard
        {
            get
            {
                theme th = ShafterPresentation.Current.lightThemeAlpha;
                bool darkMode = Presentation.Current.darkMode;
                beam_view_stylesheet bvs = new beam_view_stylesheet();
                bvs.isSimplified = true;
                bvs.drawBoundingBoxes = false;
                bvs.centerBeam = true;
                bvs.whitening = 0.4;
                bvs.loadIconThickness = 3;
                bvs.loadColor = darkMode ?
                    ShafterPresentation.Current.blue.shifted(0.2).modulateAlpha(0.8) :
                    ShafterPresentation.Current.blue.shifted(0.1).maxTransparencyOnWhite();
                bvs.supportColor = (darkMode ?
                    ShafterPresentation.Current.darkModeForeground.center.modulateAlpha(0.8) :
                    ShafterPresentation.Current.darkThemeBackground.maxTransparencyOnWhite()
                ).modulateAlpha(0.7);
                bvs.supportLoadColor = darkMode ?
                    ShafterPresentation.Current.darkModeForeground.center.modulateAlpha(0.8) :
                    ShafterPresentation.Current.darkThemeBackground.maxTransparencyOnWhite();
                bvs.small = new stylesheet { ForegroundColor = th.subtle.foreground, Font = Presentation.Current.SmallFont };
                // Unlike readOnly and editable, this smallReadOnly sets no border and no font.
                bvs.smallReadOnly =
                    new stylesheet
                    {
                        ForegroundColor = th.subtle.foreground,
                        BackgroundColor = th.solidBackground.withAlpha(0.3),
                    };
                bvs.crossSectionlessBeam = new Pen()
                {
                    Color = ShafterPresentation.Current.black.shifted(0.7),
                    Width = Presentation.Current.fiveScaled
                };
                bvs.deflectionLine = new Pen
                {
                    Color = ShafterPresentation.Current.dimensionLineColor,
                    Width = Presentation.Current.oneScaled
                };
                return bvs;
            }
        }

    }

}
