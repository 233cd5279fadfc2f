/*
 * Fills the label view models on a LoadView from the controller's model, with the labels chosen by
 * the model's runtime type. A LoadModel gets a magnitude label, plus an angle label when its type
 * is "force". A LoadModelEx gets two magnitude labels and an angle label. A ConstraintModel gets
 * read-only reaction and displacement labels from the beam's solver results, plus a spring
 * constant label when its type is "spring". Every value is formatted through
 * DisplayUtils.compactValueInValueUnits with the beam's notation and the view's selection state.
 */
using ixsavo.model.design.loads;
using ixsavo.model.solver;
using ixsavo.view.beam.loads;
using jalrofen.utils;
using jalrofen.util.collections;
using ixtaro.numerics;
using jalrofen.app;

namespace ixsavo.view.beam.controller {
    static class LabelViewFactory {
        public static void createLabelViewModels(AbstractLoadOrSupportInteractionController controller, LoadView loadView) {

            var units = controller.beamView.userUnits;
            var notation = controller.beamView.notation;

            if (controller.Model is LoadModel loadModel) {
                // Magnitudes are shown as absolute values, so the label text carries no direction.
                loadView.magnitudeLabel = new results_label {
                    value = DisplayUtils.compactValueInValueUnits(loadModel.magnitude.abs(), notation, false, loadView.isSelected)
                };
                if (controller.Model.type == "force") {
                    loadView.angleLabel = new results_label {
                        value = DisplayUtils.compactValueInValueUnits(loadModel.angle ?? (90.0 * AngleUnits.Degree), notation, false, loadView.isSelected)
                    };
                }
            } else if (controller.Model is LoadModelEx loadModelEx) {
                loadView.magnitudeLabel = new results_label {
                    value = DisplayUtils.compactValueInValueUnits(loadModelEx.magnitude1.abs(), notation, false, loadView.isSelected)
                };
                loadView.forceLabel2 = new results_label {
                    value = DisplayUtils.compactValueInValueUnits(loadModelEx.magnitude2.abs(), notation, false, loadView.isSelected)
                };
                loadView.angleLabel = new results_label {
                    value = DisplayUtils.compactValueInValueUnits(loadModelEx.angle ?? (90.0 * AngleUnits.Degree), notation, false, loadView.isSelected)
                };
            } else if (controller.Model is ConstraintModel constraintModel) {

                // Both the results collection and the lookup by constraint id may be null; each
                // piece that is missing shows "?".
                var constraints = loadView.beamView.state.maybeConstraintResults;
                var results = constraints?.maybeGet(constraintModel.id);

                var forceY = results?.forceResult?.magnitude;
                // The text shows the absolute value, and the sign travels separately in
                // reactionResultSign; a missing result leaves the sign null and sets isEmptyValue.
                var v = forceY.HasValue ? DisplayUtils.compactValueInValueUnits(forceY.Value.abs(), notation, false, loadView.isSelected) : "?";
                var vsign = forceY.HasValue ? LoadViewUtils.getForceConventionSign(forceY.Value) : (double?) null;

                var forceX = results?.forceXResult?.magnitude;
                var v2 = forceX.HasValue ? DisplayUtils.compactValueInValueUnits(forceX.Value.abs(), notation, false, loadView.isSelected) : "?";
                var v2sign = forceX.HasValue ? LoadViewUtils.getForceConventionSign(forceX.Value) : (double?) null;

                var moment = results?.momentResult?.magnitude;
                var v3 = moment.HasValue ? DisplayUtils.compactValueInValueUnits(moment.Value.abs(), notation, false, loadView.isSelected) : "?";
                var v3sign = moment.HasValue ? LoadViewUtils.getForceConventionSign(moment.Value) : (double?) null;

                // Displacement needs only the results entry itself; its label carries no sign and
                // no empty flag.
                var displacementY = results != null ? DisplayUtils.compactValueInValueUnits(results.Value.displacementY, notation, false, loadView.isSelected) : "?";

                loadView.forceYResultLabel = new results_label {
                    value = v,
                    reactionResultSign = vsign,
                    isReadOnly = true,
                    isEmptyValue = !forceY.HasValue,
                };
                loadView.forceXResultLabel = new results_label {
                    value = v2,
                    reactionResultSign = v2sign,
                    isReadOnly = true,
                    isEmptyValue = !forceX.HasValue,
                };
                loadView.momentResultLabel = new results_label {
                    value = v3,
                    reactionResultSign = v3sign,
                    isReadOnly = true,
                    isEmptyValue = !moment.HasValue,
                };

                loadView.displacementYResultLabel = new results_label {
                    value = displacementY,
                    isReadOnly = true,
                };

                if (constraintModel.type == "spring") {
                    var springConstant = constraintModel.springConstantY;
                    loadView.springConstantLabel = new results_label {
                        value = DisplayUtils.compactValueInValueUnits(springConstant ?? 0.0 * units["force_density"], notation, false, loadView.isSelected)
                    };
                }
            }
        }
    }
}
