/*
 * Turns solver output flags into one localized message with a severity level, and maps a severity
 * to a theme foreground color. generateMessage checks the flags in a fixed order and returns the
 * first match, so only one message appears even when several flags are set. generateViewModel
 * wraps that message with its text and level for display, or returns null when no flag applies.
 */
using jalrofen.apps.nls;
using jalrofen.config;
using jalrofen.core.config;
using ixtaro.strings;
using ixsavo.model.calculation;
using ixsavo.model.solver;

using static ixtaro.strings.deflection_messages;
using static ixsavo.model.calculation.MessageLevel;

namespace ixsavo.view.min.labels
{
    static class OutputMessageLabels
    {
        internal static message_view_view_model? generateViewModel(jalrofen.app.user_context user, solver_output_flags model)
        {
            var message = generateMessage(model);
            if (message is null)
                return null;

            return new message_view_view_model {
                errorText = NLStrings.Current[message.Value.Item1].toLocalized(user),
                level = message.Value.Item2
            };
        }

        /// <summary>
        /// Order is priority: the add-more-supports warning outranks solver failures, and the
        /// add-one-load and add-one-support hints come only when no warning or error applies.
        /// Nullable flags are compared with true, so null counts as unset.
        /// </summary>
        private static (deflection_messages, MessageLevel)? generateMessage(solver_output_flags model)
        {
            if (model.displayAddMoreSupports)
                return (add_more_supports, warn);
            if (model.unstableSystemOfEquations == true)
                return (solver_failure, error);
            if (model.solutionDoesNotPassForceCheck == true)
                return (unstable_solution_forces, error);
            if (model.solutionDoesNotPassMomentCheck == true)
                return (unstable_solution_moments, error);
            if (model.someLoadsIgnored)
                return (some_loads_ignored, warn);
            if (model.someConstraintsIgnored)
                return (some_constraints_ignored, warn);
            if (model.fatalError)
                return (solver_fatal_error, error);

            if (model.displayAddOneLoad)
                return (add_one_load, info);
            if (model.displayAddOneSupport)
                return (add_one_support, info);

            return null;
        }

        /// <summary>
        /// Every level other than error and warn, info included, uses the accent color.
        /// </summary>
        public static jalrofen.drawing.color levelToColor(MessageLevel level, theme theme)
        {
            return level switch
            {
                error => theme.error.foreground,
                warn => theme.warn.foreground,
                _ => theme.accent.foreground
            };
        }
    }
}
