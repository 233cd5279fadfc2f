/*
 * Holds the design view's calculation state and the small controllers that update it. The state is
 * a record struct changed only by assigning 'with' copies to controller.state. A full computation
 * update stores new results, works out which equation partition the ruler sits in, then pushes
 * results to the beam view, equations, diagrams and panels. Ruler moves replace only the ruler
 * values and refresh the results panel. Key presses try undo history, then focus clearing, then
 * beam interaction. A throttle wraps callbacks so they are queued rather than called directly.
 */
using System;
using frame.model.file;
using jalrofen.drawing;
using jalrofen.system;
using jalrofen.utils;
using jalrofen.view;
using ixtaro.numerics;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.model.design.loads;
using ixsavo.model.equations;
using ixsavo.model.limits;
using ixsavo.model.plots;
using ixsavo.model.solver;
using ixsavo.view.beam.controller;
using ixsavo.view.min;
using ixsavo.view.min.plot;
using ixsavo.view.settings;

namespace ixsavo.view.design.controller;

record struct design_calculation_state {
    public minimal_beam_setup_model? input { get; set; }
    public full_results? full { get; set; }
    public cross_section_calc_state? cross_section_calc_state { get; set; }
    /// <summary>
    /// Ruler plot values for the primary beam and any secondary ones; null until a computation or
    /// ruler update supplies them.
    /// </summary>
    public (shear_moment_deflection_plots primary, shear_moment_deflection_plots[] secondary)? horizontal_ruler_values { get; set; }
}

class EquationsSelectedRangeController {

    public BeamDesignViewController appController;
    public int currentPage { get; private set; } = 0;
    public double interpolatedLeft { get; set; } = 0;
    public double interpolatedRight { get; set; } = 0;

    /// <summary>
    /// Stores the page and copies that partition's cleaned left/right bounds; a page outside the
    /// array resets both bounds to 0. Returns true only if either bound changed. For example,
    /// moving from a partition spanning 0–2 to one spanning 2–5 returns true, while reselecting the
    /// same partition returns false.
    /// </summary>
    public bool updateLeftAndRightFromCurrentPage(EquationPartition[] equations, int currentPage) {
        this.currentPage = currentPage;
        var left = interpolatedLeft;
        var right = interpolatedRight;
        if (currentPage >= 0 && currentPage < equations.Length) {
            var eq = equations[currentPage];
            interpolatedLeft = eq.left.cleanValue();
            interpolatedRight = eq.right.cleanValue();
        }
        else {
            interpolatedLeft = 0;
            interpolatedRight = 0;
        }
        return left != interpolatedLeft || right != interpolatedRight;
    }


    public void updateCurrentPageAndRangesFromRulerPosition() {
        // Uses the equations from the last full results. With no results yet the array is empty
        // and the overload returns without changing anything.
        updateCurrentPageAndRangesFromRulerPosition(appController.state.full?.flattenedEquations ?? Array.Empty<EquationPartition>());
    }
    public void updateCurrentPageAndRangesFromRulerPosition(EquationPartition[] equations) {
        // The ruler position is approximated in default units before it is compared with partition
        // bounds.
        var base_unit = (appController.rulerModel.position).ValueInDefaultUnits.approx();
        if (equations.Length == 0)
            return;
        // Finds the first partition whose half-open range [left, right) holds the ruler. If none
        // matches, p ends at equations.Length and the clamp picks the last partition. For example,
        // with partitions [0,2) and [2,5), a ruler at 2 selects page 1, and a ruler at 7 gives p =
        // 2, which is clamped to 1.
        var p = 0;
        foreach (var it in equations) {
            if (it.left <= base_unit && it.right > base_unit)
                break;
            p++;
        }
        var currentPage = (p).clamp(0, equations.Length - 1);

        updateLeftAndRightFromCurrentPage(equations, currentPage);
        // Fires even when the bounds did not change, because the update's return value is ignored
        // here.
        appController.onSelectedRangeChanged();
    }
}

class KeyHandlerController {
    public BeamDesignViewController designViewController { get; set; }

    /// <summary>
    /// Returns true when some handler consumed the key. Undo history goes first, then Esc or Enter
    /// clear all focus. Only the remaining keys reach beam interaction, and a missing handler
    /// counts as not handled.
    /// </summary>
    public bool handleKeypress(string? chars, SpecialKey? code) {
        if (designViewController.undoHistoryController?.handleKeypress(chars, code) ?? false)
            return true;
        if (code != null) {
            switch (code) {
                case SpecialKey.esc or SpecialKey.enter: {
                    UIFrameworkUtils.clearAllFocus(null);
                    return true;
                }
            }
        }
        if (designViewController.beamInteractionController?.handleKey(code) ?? false)
            return true;
        return false;
    }
}

class ResultsBroadcastController {
    public BeamDesignViewController controller { get; set; }

    /// <summary>
    /// Stores the new state before any notification, so readers of controller.state during the
    /// calls below see these results.
    /// </summary>
    public void onFullCalculationUpdate(IPortableView sender, full_computation_update update) {
        var full = update.fullResults;
        var additionalLoads = update.additionalLoads;
        var rulerResults = update.rulerResults;

        // The copy replaces input, full results and horizontal ruler values.
        // cross_section_calc_state carries over from the previous state and feeds the beam view
        // below.
        var computationOutput = controller.state with {
            input = update.input,
            full = full,
            horizontal_ruler_values = update.rulerResults?.horizontal_pointer_results?.resultant_plot_values,
        };
        controller.state = computationOutput;

        // Null flattened equations become an empty array, which leaves the selected range
        // unchanged.
        controller.equationsSelectedRangeController.updateCurrentPageAndRangesFromRulerPosition(full.flattenedEquations ?? Array.Empty<EquationPartition>());

        BeamViewResultsController.transferCalculationResultsToDataModelAndView(
            controller.beamInteractionController, 
            update.reactions, full.bendingCurve, 
            full.resultsSummary, 
            computationOutput.cross_section_calc_state?.lowPolygonCrossSection, 
            computationOutput.cross_section_calc_state?.minimumBeamLength, 
            additionalLoads, 
            update.input.beamLength, 
            update.input.beamAngle);

        controller.propagateVerticalDiagramRulerToResultsPanel.invoke(rulerResults?.vertical_pointer_results);

        controller.beamInteractionController.invalidate();

        controller.propagateToEquations.invoke(
            (full.flattenedEquations, controller.usingAbsoluteCoords, full.outputFlags));
        controller.invalidateScrollViewAndMessageViewCallback();

        controller.updateVerticalDiagramsInGeometryCard.invoke((full.max_stress_plots_v, full.limitPlots, full.stressRatios));
        controller.updateVerticalDiagramsInResultsPanel.invoke((rulerResults?.horizontal_pointer_results?.vertical_stress_at_x, full.max_stress_plots_v, full.limitPlots, full.stressRatios));
        controller._propagateRangeToResultsPanel();
        // One diagram update is built and sent to both the diagrams and the results panel.
        var diagramUpdate = new diagrams_update {
            beamLength = update.input.beamLength,
            userUnits = controller.userUnits,
            notation = controller.notation,
            flipMoment = controller.flipMoment,
            results = full,
            ruler = rulerResults?.horizontal_pointer_results,
        };
        controller.onDiagramsUpdate.invoke(diagramUpdate);
        controller.propagateToResultsPanel.invoke((diagramUpdate, rulerResults?.horizontal_pointer_results));
        controller.onFullResults?.Invoke(full);
        controller.relayoutScrollView();
        controller.propagateToLoadsPanel.invoke(false);
        controller.onDatabaseListsNeedRefresh.invoke(false);
        controller.onBeamCardsUpdate.invoke((sender, controller.model.design));
    }

    /// <summary>
    /// Only the ruler values are replaced. Limit plots and stress ratios come from the existing
    /// full results and are null before any full computation.
    /// </summary>
    public void onHorizontalRulerUpdate(horizontal_pointer_results? r, max_internal_stress_vertical_plots? internal_stress_vertical_max) {

        var state = controller.state with {
            horizontal_ruler_values = r?.resultant_plot_values,
        };
        controller.state = state;

        controller.updateVerticalDiagramsInResultsPanel.invoke((r?.vertical_stress_at_x, internal_stress_vertical_max, state.full?.limitPlots, state.full?.stressRatios));
        controller.updateRulerInResultsPanel.invoke(r);

        controller.onHorizontalRulerUpdate.invoke(r);
    }
}

/// <summary>
/// Runs a callback through a queue-one throttle with the given sleep period instead of calling it
/// directly.
/// </summary>
class ThrottledAction<T> {
    private readonly QueuingCallbackThrottle throttle;
    public Action<T>? callback { get; set; }

    public ThrottledAction(int millis) {
        throttle = QueuingCallbackThrottle.createQueueOne("anonymous-throttled-action").withSleepPeriod(millis);
    }

    /// <summary>
    /// Calls the callback with default(T), and only this overload can force immediate delivery.
    /// Nothing is queued while the callback is null. The callback is read again when the queued
    /// action runs, so clearing it afterwards drops that call.
    /// </summary>
    public void invoke(bool forceImmediate = false) {
        if (callback == null)
            return;
        throttle.push(() => callback?.Invoke(default!),
                      forceImmediate, false);
    }

    public void invoke(T data) {
        if (callback == null)
            return;
        throttle.push(() => callback?.Invoke(data),
                      false, false);
    }

    /// <summary>
    /// Queues any action, whether or not a callback is set.
    /// </summary>
    public void invoke(Action a) => throttle.push(a, false, false);

    /// <summary>
    /// Only sets the throttle's synchronousOnFirst flag; nothing runs here.
    /// </summary>
    public void fireImmediate() => throttle.synchronousOnFirst = true;
}
