/*
 * Defines the frame editor's colour and pen palette for nodes, supports, hinges and beams without
 * a cross-section. Most members are expression-bodied properties, so colours that depend on dark
 * mode are recomputed on each read and every Pen property returns a new Pen. The drawing-mode
 * previews use nodeDraggingColor for a free end point and nodeOverlapColor when the end sits on a
 * node.
 */
using beamer.common.render;
using beamer.view.drawing;
using ixtaro.numerics;
using jalrofen.app;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.vectors;
using frame.model.@file;
using ixsavo.view.client.dao;

namespace frame.view.editor.render
{
	internal static class FrameStyles
	{
		public static color nodePreselectColor => LandaraPalette.TetradMelon.modulateAlpha(0.3);

		/// <summary>
		/// Fixed RGB grey that serves as the base of the hinge plate colours.
		/// </summary>
		static readonly color plateSteelColor = color.FromArgb(173, 182, 185);
		static bool darkMode => ixsavo.view.app.ShafterPresentation.Current.darkMode;

		/// <summary>
		/// Unlike its neighbours, selectedPenColor is a settable static field, set once at type
		/// initialisation and not tied to dark mode.
		/// </summary>
		public static color selectedPenColor = LandaraPalette.TetradMelon;
		public static color nodeSelectOutlineColor => LandaraPalette.TetradMelon;
		public static color nodeDraggingColor => LandaraPalette.TetradMelon.modulateAlpha(0.7);
		public static color nodeOverlapColor => LandaraPalette.LandaraGold.modulateAlpha(0.7);

		/// <summary>
		/// Supports reuse the hinge colours, so changing the hinge plate or selected colours also
		/// changes the support colours.
		/// </summary>
		public static color supportColor => hingePlateColor;
		public static color supportOutlineColor => hingePlateOutlineColor;

		public static color supportSelectedColor => hingeSelectedColor;
		public static color supportSelectedOutlineColor => hingeSelectedOutlineColor;

		public static color hingePreselectedColor => nodePreselectColor;

		public static color hingeSelectedColor => darkMode ? LandaraPalette.TetradMelon.withAlpha(0.3) : LandaraPalette.TetradMelon.withAlpha(0.7);
		public static color hingeSelectedOutlineColor => darkMode ? LandaraPalette.TetradMelon : LandaraPalette.TetradMelon.blend(0.2, colors.Black);

		/// <summary>
		/// In light mode the steel grey is first darkened by blending with black (0.3 for the fill,
		/// 0.2 for the outline) before the alpha is applied.
		/// </summary>
		public static color hingePlateColor => darkMode ? plateSteelColor.withAlpha(0.3) : plateSteelColor.blend(0.3, colors.Black).withAlpha(0.3);
		public static color hingePlateOutlineColor => darkMode ? plateSteelColor.withAlpha(0.5) : plateSteelColor.blend(0.2, colors.Black).withAlpha(0.5);
		public static color hingeBoltColor => LandaraPalette.LandaraBlack.withAlpha(0.3);

		/// <summary>
		/// The dashed pen's alpha is 0.3 in dark mode and 0.6 in light mode; all three pens are 2.5
		/// wide.
		/// </summary>
		public static Pen crossSectionlessDashedBeamPen => new Pen
		{
			Color = darkMode ? LandaraPalette.TetradMelon.withAlpha(0.3) : LandaraPalette.TetradMelon.withAlpha(0.6),
			DashStyle = DashStyle.Dash,
			DashLineLengths = Presentation.Current.dashLengths,
			Width = 2.5
		};
		public static Pen crossSectionlessOutlinedBeamPen => new Pen
		{
			Color = LandaraPalette.TetradMelon,
			Width = 2.5
		};
		public static Pen crossSectionlessBeamPen => new Pen
		{
			Color = ixsavo.view.app.ShafterPresentation.Current.black.shifted(0.7),
			Width = 2.5
		};
	}
}
