/*
 * Shows a card with a structure's maximum tensile load and its allowed yielding and rupture
 * tensile strengths. create() builds the three property rows once, and receiveProps() then refills
 * their captions and visibility from each diagrams update. receiveProps() relies on the row fields
 * that create() assigns, so create() must run first. The whole card hides itself when no allowed
 * tensile strength is available.
 */
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

using jalrofen.apps.nls;
using jalrofen.drawing;
using jalrofen.util;
using jalrofen.view;
using ixtaro;
using ixtaro.drawing.structuredtext;
using ixtaro.numerics;
using ixsavo.view.crosssections.summary;
using ixsavo.view.design.controller;
using ixsavo.view.min.diagrams;
using ixsavo.view.min.plot;
using ixsavo.model.limits;
using ixsavo.limitchecks;
using ixsavo.view.min.diagrams.model;
using static jalrofen.apps.nls.NLAppUI;
using static jalrofen.apps.nls.NLStrings;
using deflection_axial_force = ixtaro.strings.deflection_axial_force;

namespace ixsavo.view.design.cards
{
    class TensionResultsCard : ResultsCard
    {
        DetailsPropertyView allowedYielding;
        DetailsPropertyView allowedRupture;

        DetailsPropertyView maxTension;

        public override void create()
        {
            base.create();

            // The yielding row's symbol is drawn as the ratio P subscript n over Ω subscript t;
            // the rupture row below uses Ω subscript tr instead.
            allowedYielding = new DetailsPropertyView(){
                symbol = new SubscriptedTextRatio(){Numerator = new SubscriptedText(){Text = "P", Subscript = "n"},
                                                Denominator = new SubscriptedText(){Text = "Ω", Subscript = "t"}
                                            },
                description = nl.strings / deflection_axial_force.yielding_tensile_strength,
                leftColumnWidth = leftColumnWidth
            };

            allowedRupture = new DetailsPropertyView(){
                symbol = new SubscriptedTextRatio(){Numerator = new SubscriptedText(){Text = "P", Subscript = "n"},
                                                Denominator = new SubscriptedText(){Text = "Ω", Subscript = "tr"}
                                            },
                description = nl.strings / deflection_axial_force.rupture_tensile_strength,
                leftColumnWidth = leftColumnWidth
            };

            maxTension = new DetailsPropertyView(){
                symbol = new SubscriptedText(){Text = "P", Subscript = "max"}, description = nl.strings / deflection_axial_force.maximum_tensile_load,
                leftColumnWidth = leftColumnWidth
            };

            // The same array is handed to addSubviews, so this list fixes which rows the card
            // holds, with maximum tension placed first.
            layoutChildren = [maxTension, allowedYielding, allowedRupture];

            addSubviews(layoutChildren);
        }

        public void receiveProps(diagrams_update update)
        {
            // Every step of each lookup is null-conditional, so a missing result, limit plot or
            // tension limit leaves the value null instead of throwing; format is then given null.
            tension_limit ? tension = update.results.limitPlots?.tensionLimit;

            allowedYielding.caption = LimitUtils.format(controller, tension?.allowedYielding, "force");
            allowedRupture.caption = LimitUtils.format(controller, tension?.allowedRupture, "force");

            load_ratios ? ratios = update.results.loadRatios;
            limiting_ratio ? tensile = ratios?.tensile;

            maxTension.caption = LimitUtils.format(controller, tensile?.maxAbsolute, "force");

            hide = tension is null || (tension.allowedYielding is null && tension.allowedRupture is null);
            // The row hides when the maximum absolute tensile load is zero; if the ratios or the
            // tensile entry are missing, the null-conditional chain gives null rather than true.
            maxTension.hide = tensile?.maxAbsolute.isZero();

            allowedYielding.hide = tension is null || tension.allowedYielding is null;
            allowedRupture.hide = tension is null || tension.allowedRupture is null;

            // Runs after every caption and hide flag is set, so the redraw of the card and its
            // rows shows the new values together.
            invalidateThisAndChildren();
        }
    }
}
