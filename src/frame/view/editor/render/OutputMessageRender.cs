/*
 * Shows at most one solver status message as a single line of text near the bottom of the view.
 * generateMessage chooses the message and its level from the solver flags. draw then colors the
 * message by level using the light theme, localizes it for the user, sizes the small font to the
 * box and draws it.
 */
namespace frame.view.editor.render
{
    using beamer.common.render;
    using beamer.view.drawing;
    using jalrofen.app;
    using jalrofen.apps.nls;
    using jalrofen.core.config;
    using jalrofen.drawing;
    using jalrofen.view;
    using ixtaro.strings;
    using frame.model.api;
    using ixsavo.model.calculation;
    using ixsavo.view.app;

    static class OutputMessageRender
    {
        static theme theme => ShafterPresentation.Current.lightThemeAlpha;

        public static void draw(IGraphics g, rectangle _frame, frame_solver_output_flags flags, user_context user)
        {
			var msg = generateMessage(flags);
			if(msg == null) {
				return;
			}
			var color = ixsavo.view.min. labels.OutputMessageLabels.levelToColor(msg.Value.Item2, theme);
			var frontPad = Presentation.Current.RowHeight;

			// The box is one row tall, inset 1.5 rows on each side, with its top 3 rows above the
			// frame bottom. Example: RowHeight 20 and a 400-wide frame give x 30, width 340, and
			// top at Bottom − 60.
			rectangle r = new rectangle(1.5 * frontPad, _frame.Bottom - 3 * frontPad, _frame.Width - 3 * frontPad, frontPad);

			string str = NLStrings.Current[msg.Value.Item1].toLocalized(user);
			var f = Presentation.Current.SmallFont.Fitted(str, r.Dimensions);
			g.DrawString(str, f, color.asBrush(), r);
        }

		/// <summary>
		/// The order of checks sets the priority when several flags are set: the first match wins.
		/// Missing supports outrank a fatal error, and the info hints appear only when no warning
		/// or error applies. Null means nothing is drawn.
		/// </summary>
		private static (ixtaro.strings.deflection_messages, MessageLevel)? generateMessage(frame_solver_output_flags model)
		{
			if (model.displayAddMoreSupports) {
				return (ixtaro.strings.deflection_messages.add_more_constraints, MessageLevel.warn);
			}
			if (model.fatalError) {
				return (ixtaro.strings.deflection_messages.solver_fatal_error, MessageLevel.error);
			}
			if (model.nodeEquilibriumCheckFailed) {
				return (ixtaro.strings.deflection_messages.equilibrium_check_failed, MessageLevel.error);
			}
			if (model.someLoadsIgnored) {
				return (ixtaro.strings.deflection_messages.some_loads_ignored, MessageLevel.warn);
			}
			if(model.displayAddOneLoad) {
				return (ixtaro.strings.deflection_messages.add_one_load, MessageLevel.info);
			}
			if(model.displayAddOneSupport) {
				return (ixtaro.strings.deflection_messages.add_one_constraint, MessageLevel.info);
			}
			return null;
		}
	}
}
