/*
 * Builds controller and view pairs for a beam view. The beam weight pair has interaction disabled,
 * while load pairs are chosen by a type string through LoadViewFactories. bind links each pair to
 * the beam view and to each other.
 */
using ixsavo.view.beam.loads;
using jalrofen.config;
using ixsavo.view.min.config;

namespace ixsavo.view.beam.controller {
    static class LoadControllerFactory {

        public static BeamWeightViewController createBeamWeightController(BeamView beamView) {
            var ctrl = new BeamWeightViewController {
                enableInteraction = false,
            };
            var view = new BeamWeightView();
            bind(beamView, ctrl, view);
            return ctrl;
        }

        public static AbstractLoadOrSupportInteractionController createLoadViewController(BeamView beamView, string type) {
            var ctrl = LoadViewFactories.createController(type);
            var view = LoadViewFactories.createView(type);
            // The type is set before bind, so bindToController can already see it.
            view.loadType = type;
            bind(beamView, ctrl, view);
            return ctrl;
        }

        private static void bind(BeamView beamView, AbstractLoadOrSupportInteractionController ctrl, LoadView view) {
            // The controller holds its beam view and load view before the view binds back to it.
            ctrl.beamView = beamView;
            ctrl.loadView = view;
            view.bindToController(ctrl, beamView);
        }
    }
}
