/*
 * Draws the displacement-extreme markers on one side of a beam view: dotted full-width lines at
 * both deflection extremes, a filled triangle at the beam end and a formatted label. layout must
 * run before drawHorizontalLines and drawLabels. It copies the results summary from beamView.state
 * and caches the screen coordinates that both draw methods use. isRight picks the side: the right
 * instance marks the maximum, the left one the minimum.
 */
using beamer.common.render;
using beamer.view.drawing;
using jalrofen.drawing;
using jalrofen.vectors;
using jalrofen.app;
using jalrofen.utils;
using ixtaro.numerics;
using ixsavo.model.beam;
using ixsavo.model.solver;
using ixsavo.view.app;

namespace ixsavo.view.beam
{
    ///<summary>
    /// Component that draws max/min displacements for a beam
    ///</summary>
    class DisplacementMarkerView
    {
        /// <summary>
        /// Owning view; supplies the results, beam end points, screen centre, units, notation and
        /// graphics factory.
        /// </summary>
        public BeamView beamView;

        public bool isRight;

        /// <summary>
        /// Triangle fill when the extreme equals this end's displacement (alpha 0.5); lightColor
        /// (alpha 0.4) is used otherwise.
        /// </summary>
        jalrofen.drawing.color strongColor => ShafterPresentation.Current.dimensionLineColor.modulateAlpha(0.5);

        jalrofen.drawing.color lightColor => ShafterPresentation.Current.dimensionLineColor.modulateAlpha(0.4);

        double minDeflectionScreenY;
        double maxDeflectionScreenY;
        double endpointDisplacementValue;
        bool maxDeflectionMatchesEndpoint;
        bool minDeflectionMatchesEndpoint;
        double triangleLeg;
        double x1;
        double x2;

        /// <summary>
        /// Set by layout; when it is null, both draw methods return without drawing, even if older
        /// coordinates are still cached.
        /// </summary>
        results_summary? renderResults;
        double beamInsetH;

        ///<summary>
        /// calculate slider screen coordinates
        ///</summary>
        public void layout(double beamInsetH)
        {
            this.beamInsetH = beamInsetH;
            // Assigned before the null check, so a missing summary also discards the previous
            // results and turns drawing off.
            renderResults = beamView.state.resultsSummary;

            if (!renderResults.HasValue)
            {
                return;
            }

            results_summary s = renderResults.Value;

            endpointDisplacementValue = isRight ? s.rightDisplacementValue : s.leftDisplacementValue;
            // displacements
            minDeflectionScreenY = beamView.screenBeamCenter + s.bendingCurveMinMax.Max;
            maxDeflectionScreenY = beamView.screenBeamCenter + s.bendingCurveMinMax.Min;
            // Exact double equality: the strong colour is used only when this end's value is
            // exactly the reported extreme.
            minDeflectionMatchesEndpoint = endpointDisplacementValue == s.minDisplacementValue;
            maxDeflectionMatchesEndpoint = endpointDisplacementValue == s.maxDisplacementValue;
            triangleLeg = 6;

            // find x coordinates of dotted lines
            double beamLeft = beamView.beamA.X - beamInsetH;
            // x2 is the beam end widened by the inset, and x1 lies one triangle leg inward.
            // Example: on the right, beamB.X 400 and inset 10 give beamRight 410, x1 404 and x2
            // 410; on the left, beamA.X 50 gives x2 40 and x1 46.
            double beamRight = beamView.beamB.X + beamInsetH;
            x1 = isRight ? beamRight - triangleLeg : beamLeft + triangleLeg;
            x2 = isRight ? beamRight : beamLeft;
        }

        ///<summary>
        /// draw dotted lines
        ///</summary>
        public void drawHorizontalLines(IGraphics g)
        {
            if (!renderResults.HasValue)
            {
                return;
            }
            results_summary s = renderResults.Value;

            var dottedPen = new Pen()
            {
                Color = ShafterPresentation.Current.dimensionLineColor,
                Width = .5,
            };
            double beamLeft = beamView.beamA.X - beamInsetH;
            double beamRight = beamView.beamB.X + beamInsetH;
            // A line is drawn only for a nonzero extreme; the triangle below is still drawn at
            // that Y either way.
            if (s.maxDisplacementValue != 0)
            {
                var pt = maxDeflectionScreenY;
                g.DrawLine(dottedPen, beamLeft, pt, beamRight, pt);
            }

            if (s.minDisplacementValue != 0)
            {
                var pt = minDeflectionScreenY;
                g.DrawLine(dottedPen, beamLeft, pt, beamRight, pt);
            }

            // The right triangle has corners (x1,y), (x2,y-6) and (x2,y), so it sits above the
            // maximum line at the beam end; the left one sits below the minimum line with corners
            // (x1,y), (x2,y) and (x2,y+6).
            if (isRight)
            {
                jalrofen.drawing.color color = maxDeflectionMatchesEndpoint ? strongColor : lightColor;
                GraphicsPath triangle = new GraphicsPath();
                double pt = maxDeflectionScreenY;
                triangle.AddLines(new point[] { new point(x1, pt), new point(x2, pt - triangleLeg), new point(x2, pt) });
                g.FillPath(color.asBrush(), triangle);
            }
            if(!isRight)
            {
                jalrofen.drawing.color color = minDeflectionMatchesEndpoint ? strongColor : lightColor;
                GraphicsPath triangle = new GraphicsPath();
                double pt = minDeflectionScreenY;
                triangle.AddLines(new point[] { new point(x1, pt), new point(x2, pt), new point(x2, pt + triangleLeg) });
                g.FillPath(color.asBrush(), triangle);
            }
        }

        ///<summary>
        /// draw labels for dotted lines
        ///</summary>
        public void drawLabels(IGraphics g)
        {
            if (!renderResults.HasValue)
            {
                return;
            }

            results_summary s = renderResults.Value;

            label_settings settings = new label_settings
            {
                Font = Presentation.Current.SmallFont,
                textLine = jalrofen.vectors.Vector.ofValues(0, -1),
                centeredX = false,
                centeredY = true,
                Foreground = beamView.stylesheet.small.ForegroundColor ?? colors.Black
            };

            // Horizontal label distance from the beam end is the inset minus a quarter row height;
            // for example, inset 40 and RowHeight 32 give 32.
            double displacementX = beamInsetH - .25 * ShafterPresentation.Current.RowHeight;
            if (!isRight)
            {
                // The left label sits below the minimum line by the measured string's X extent
                // plus two triangle legs (12); the right label sits 12 above the maximum line.
                string labelString = displacementValueToString(s.minDisplacementValue);
                var stringSize = EngineeringDrawing.MeasureLabelPrecise(beamView.graphicsFactory, labelString, settings);
                EngineeringDrawing.DrawLabel(g, labelString, jalrofen.vectors.Vector.ofValues(isRight ? (beamView.beamB.X + displacementX) : beamView.beamA.X - displacementX , minDeflectionScreenY + stringSize.X+2*triangleLeg), settings, (jalrofen.vectors.Vector)stringSize);
            }
            if (isRight)
            {
                string labelString = displacementValueToString(s.maxDisplacementValue);
                var stringSize = EngineeringDrawing.MeasureLabelPrecise(beamView.graphicsFactory, labelString, settings);
                EngineeringDrawing.DrawLabel(g, labelString, jalrofen.vectors.Vector.ofValues( isRight ? (beamView.beamB.X + displacementX) : beamView.beamA.X - displacementX, maxDeflectionScreenY - 2*triangleLeg), settings, (jalrofen.vectors.Vector)stringSize);
            }
        }

        ///<summary>
        /// format displacement value
        ///</summary>
        string displacementValueToString(double displacement)
        {
            // Treats the raw value as a length, converts it to the view's user units under the
            // "deflection" key, and formats it compactly without a comma.
            return (new value_with_units(displacement, MeasurementType.Length)).CopyWithNewUserUnits(beamView.userUnits, "deflection").compactValueInValueUnits(beamView.notation, includeComma: false);
        }

    }
}
