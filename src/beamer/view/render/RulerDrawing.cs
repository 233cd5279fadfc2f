/*
 * Draws dimension rulers for a beam section. For each bound column, its two measured points are
 * projected, a marker line is placed on the binding's rotated side and stepped outward by its
 * level, and dashed extension lines join it to the points. Labels are not drawn here: their
 * position, size and direction are returned with each binding for the caller to render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using beamer.common.render;
using beamer.model.crosssection.binding;
using beamer.model.db;
using beamer.view.drawing;
using jalrofen.app;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.utils;
using jalrofen.vectors;
using ixtaro.drawing.structuredtext;
using static jalrofen.utils.DisplayUtils;

namespace beamer.view.render
{
    /// <summary>
    /// This class is responsible for drawing and organizing rulers and ruler labels.
    /// 
    /// This class is arguably very gross -- especially dealing with datums and locations.
    /// </summary>
    internal static class RulerDrawing
    {
        /// <summary>
        /// Returns one binding/label pair per column, in column order. The highlighted pens go to
        /// every ruler whose property keys contain selectedColumn.
        /// </summary>
        public static (Binding binding, label_render_info labelInfo)[] drawRulers(IG graphicsFactory, IGraphics g,
                                                                                  rectangle rect, Matrix T,
                                                                                  BeamSprite _sprite,
                                                                                  SectionLayoutOptions options,
                                                                                  LightweightUserUnitsFacade userUnits,
                                                                                  number_display_formatting notation,
                                                                                  shape_property_key? selectedColumn = null)
        {
            var settings = _sprite.stylesheet;
            int degreesClockwise = _sprite.degreesClockwise;
            // A negative rulerModulation result for the current rotation suppresses all rulers and
            // their labels.
            if (DrawingUtils.rulerModulation(degreesClockwise) < 0)
                return Array.Empty<(Binding, label_render_info)>();
            // After orderComponents, the inset rectangle's corners supply the datum coordinate for
            // each label side in the switch below.
            var actualRect = rect.Inset(settings.RulerInset * options.insetScale);
            actualRect.orderComponents();
            var originalpen = new Pen(settings.RulerPen);
            var originaldashedpen = new Pen(settings.DashedRulerPen);
            var originalhighlightpen = new Pen(settings.HighlightedRulerPen);
            var originalhighlightdashedpen = new Pen(settings.HighlightedDashedRulerPen);

            // With alpha modulation on, each pen's colour alpha is also scaled by insetScale
            // before the width modulation below.
            if (options.EnableScaleAlphaModulation)
            {
                originalpen.Color = originalpen.Color.modulateAlpha(options.insetScale);
                originaldashedpen.Color = originaldashedpen.Color.modulateAlpha(options.insetScale);
                originalhighlightpen.Color = originalhighlightpen.Color.modulateAlpha(options.insetScale);
                originalhighlightdashedpen.Color = originalhighlightdashedpen.Color.modulateAlpha(options.insetScale);
            }




            DrawingUtils.modulatePen(originalpen, options.insetScale);
            DrawingUtils.modulatePen(originaldashedpen, options.insetScale);
            // The highlighted solid pen is modulated by the midpoint between insetScale and 1: an
            // insetScale of 0.5 gives 0.75, and 1 stays 1.
            DrawingUtils.modulatePen(originalhighlightpen, (options.insetScale + 1.0) * 0.5);
            DrawingUtils.modulatePen(originalhighlightdashedpen, options.insetScale);

            var bindingLabelInfoPairs = new List<(Binding binding, label_render_info labelInfo)>();

            foreach (var binding in _sprite.binding.columns)
            {
                var labelSide = DrawingUtils.rotatedLabelSide(binding.labelSide, degreesClockwise);
                // Both points are lifted to 3D, moved along Z by minus half the beam length (for a
                // length of 10, to z = -5), then projected through T.
                double beamCenter = -options.beamLengthWorld / 2.0;
                var _ptA = binding.readPointA(_sprite.rasterized.Value.shape);
                var _ptB = binding.readPointB(_sprite.rasterized.Value.shape);
                var ptA = ((_ptA._3d + new Vector(0, 0, beamCenter)) * T)._2d;
                var ptB = ((_ptB._3d + new Vector(0, 0, beamCenter)) * T)._2d;
                int level = binding.Level;

                var labelString = valueInPreferredUnits(binding.getter(_sprite.binding.props), "dimensions",
                                                        userUnits: userUnits, notation: notation);
                // A null selectedColumn highlights nothing, so more than one ruler can be
                // highlighted only when several bindings share the key.
                var isSelected = selectedColumn != null && binding.propertyKeys.Contains(selectedColumn.Value);

                Pen markerLinePen = isSelected ? originalhighlightpen : originalpen;
                Pen dashedPen = isSelected ? originalhighlightdashedpen : originaldashedpen;
                var linePlacement = 0.0;

                //they give a line among which to place the marker line, and get their grid position offset.
                switch (labelSide)
                {
                    // Top and Left read corner A, Bottom and Right read corner B. Horizontal sides
                    // use the Y coordinate and vertical sides use X; any other side leaves the
                    // datum at 0.0.
                    case LabelSide.Top:
                        linePlacement = actualRect.A.Y;
                        break;
                    case LabelSide.Bottom:
                        linePlacement = actualRect.B.Y;
                        break;
                    case LabelSide.Right:
                        linePlacement = actualRect.B.X;
                        break;
                    case LabelSide.Left:
                        linePlacement = actualRect.A.X;
                        break;

                }

                // Lines are drawn inside drawRulerLabel; only the label's render info comes back.
                var labelInfo = drawRulerLabel(graphicsFactory, g, markerLinePen, dashedPen, ptA, ptB, linePlacement, level, labelString, labelSide, isSelected, options, _sprite.labelSettings);
                bindingLabelInfoPairs.Add((binding, labelInfo));
            }

            return bindingLabelInfoPairs.ToArray();

        }


        /// <summary>
        /// datum is the side's rectangle coordinate and level is the ruler's stacking index. The
        /// measured size includes padding, since MeasureLabelPrecise adds twice PaddingX and
        /// PaddingY.
        /// </summary>
        private static label_render_info drawRulerLabel(IG graphicsFactory, IGraphics g, Pen markerLinePen, Pen dashedPen, Vector ptA, Vector ptB, double datum,
           double level, string labelText, LabelSide dimensionType, bool isSelected, SectionLayoutOptions layoutOptions, label_settings labelSettings)
        {
            var labelSettingsForRulerLabel = DrawingUtils.createLabelSettingsForRulerLabel(labelSettings, layoutOptions, isSelected);
            size totalCalculatedSize = EngineeringDrawing.MeasureLabelPrecise(graphicsFactory, labelText, labelSettingsForRulerLabel);
            /* at level 0, at distance DrawOffset (which is half our height right now, so double for a bit bigger), height+paddingY is displacement from center of line between corners of beam. */
            double levelOffsetTopBottom = -(level + 0.5) * 1.1 * totalCalculatedSize.Height;

            // The level offset steps 1.1 label heights per level from half a step. For a height of
            // 20, it is -11 at level 0 and -33 at level 1, applied along the outward vector.
            var outward = DrawingUtils.outwardsVector(dimensionType);
            var datumDirection = DrawingUtils.datumDirection(dimensionType);
            // Both marker-line ends share the datum and level terms and differ only through ptA
            // and ptB.
            var newLineLabelLocation = ptA * datumDirection + datum * datumDirection.Reverse + levelOffsetTopBottom * outward;
            var newLineLabelLocation2 = ptB * datumDirection + datum * datumDirection.Reverse + levelOffsetTopBottom * outward;

            g.DrawLine(markerLinePen, newLineLabelLocation.ToPoint(), newLineLabelLocation2.ToPoint());

            g.DrawLine(dashedPen, ptA.ToPoint(), newLineLabelLocation.ToPoint());
            g.DrawLine(dashedPen, ptB.ToPoint(), newLineLabelLocation2.ToPoint());
            // The text follows the marker line. When both ends coincide, it falls back to a
            // horizontal (1, 0) line, because applyRenderTransform only rotates for a positive
            // magnitude.
            var rulerTextTransformVector = (newLineLabelLocation - newLineLabelLocation2).Abs;
            labelSettingsForRulerLabel.textLine = rulerTextTransformVector.Magnitude <= 0 ? Vector.ofValues(1, 0) : rulerTextTransformVector;

            var labelMidpoint = (newLineLabelLocation + newLineLabelLocation2) * 0.5;
            return new label_render_info
            {

                text = new SubscriptedText(labelText),
                location = labelMidpoint,
                labelSettings = labelSettingsForRulerLabel,
                totalSize = totalCalculatedSize
            };
        }

    }


}
