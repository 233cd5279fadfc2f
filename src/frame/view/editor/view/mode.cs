/*
 * Lists the editor view modes: none, drawing and move.
 */
namespace frame.view.editor.view {
	internal enum mode {
		none,
		drawing,
		move,
	}
}
