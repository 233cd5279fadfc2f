/*
 * A support-list cell that edits a ConstraintModel's position and spring constant and shows the
 * solver's reactions and vertical displacement as read-only fields. applyModel copies the model
 * and its results into the inputs and hides fields that do not apply to the support type or whose
 * result is zero or missing. It then restyles and lays the cell out again. Edits write straight
 * into the model and then notify the controller through onValueChanging.
 */
using jalrofen.app;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.vectors;
using jalrofen.view;
using ixtaro.numerics;
using ixsavo.model.design;
using ixsavo.model.design.loads;
using ixsavo.model.solver;
using ixsavo.view.app;
using ixsavo.view.beam;
using ixsavo.view.design.numpad;
using ixsavo.view.min;
using ixsavo.view.numpad;
using static jalrofen.config.stylesheet_extensions;
using static ixtaro.numerics.ValueWithUnitsExtensions;
using static ixsavo.view.beam.SpringConstantLabelController;
using static ixsavo.view.numpad.NumpadState;

namespace ixsavo.view.design.loadlist {
	internal class SupportCellView : BaseCellView {
		ValueWithUnitsInputView position;
		ValueWithUnitsInputView springConstant;

		ValueWithUnitsInputView displacementY;

		ValueWithUnitsInputView forceYResult, forceXResult, momentResult;

		BeamAnalysisModel beamModel => controller.model.design;

		stylesheet editableStyle => ShafterPresentation.editableLabelStyle;
		stylesheet readOnlyStyle => ShafterPresentation.readOnlyLabelStyle;

		/// <summary>
		/// Only the two editable inputs count toward focus.
		/// </summary>
		public override bool hasFocus => position.adapter.isHooked || springConstant.adapter.isHooked;

		public override void create() {
			base.create();

			// Only position and springConstant get onPersist; the result fields never save.
			position = new ValueWithUnitsInputView {
				numpadController = controller.inputFocusController,
				onPersist = controller.viewModelController.persist,
				isReadOnly = isReadOnly
			};
			springConstant = new ValueWithUnitsInputView {
				numpadController = controller.inputFocusController,
				onPersist = controller.viewModelController.persist,
				isReadOnly = isReadOnly
			};

			displacementY = new ValueWithUnitsInputView {
				numpadController = controller.inputFocusController,
				isReadOnly = true, // always read only
				useInputSigFigs = false,
			};

			forceYResult = new ValueWithUnitsInputView {
				numpadController = controller.inputFocusController,
				isReadOnly = true, // always read only
				useInputSigFigs = false,
				labelIcon = new beam.labelicon.ForceLabelIcon(),
			};
			forceXResult = new ValueWithUnitsInputView {
				numpadController = controller.inputFocusController,
				isReadOnly = true, // always read only
				useInputSigFigs = false,
				labelIcon = new beam.labelicon.HorizontalForceLabelIcon(),
			};
			momentResult = new ValueWithUnitsInputView {
				numpadController = controller.inputFocusController,
				enableFlipSignButton = true,
				isReadOnly = true,  // alway read only
				useInputSigFigs = false,
				labelIcon = new beam.labelicon.MomentLabelIcon()
			};

			addSubviews(
				position,
				springConstant,

				forceYResult, forceXResult, momentResult,
				displacementY
			);
		}

		public override void wireEvents() {
			base.wireEvents();
			position.onEditStarted = () => onEditStarted();
			springConstant.onEditStarted = () => onEditStarted();

			// Position is unwrapped with .Value, while the spring constant is stored as given,
			// which may be null.
			position.onValueChanged = value => {
				((ConstraintModel)_model!).position = value.Value;
				onValueChanging();
			};
			springConstant.onValueChanged = value => {
				((ConstraintModel)_model!).springConstantY = value;
				onValueChanging();
			};
		}

		public override void unwireEvents() {
			base.unwireEvents();
			position.onEditStarted = null;
			springConstant.onEditStarted = null;
		}

		/// <summary>
		/// Height is one row for the header, since layout starts the controls at y = RowHeight,
		/// plus the control height and a margin.
		/// </summary>
		public override Vector getMinimumSize() => (
			0, Presentation.Current.RowHeight + ctrlHeight + Presentation.Current.Margin
		);

		public override void LayoutSubviews() {
			base.LayoutSubviews();

			var x = Presentation.Current.RowHeight;
			var y = 0.0;

			y += x;

			// Six equal weights, one per control. In this row forceX comes before forceY.
			var p = new[] { 1.0, 1, 1, 1, 1, 1 };
			layoutRow(new[]{
				position,
				springConstant,

				forceXResult, forceYResult, momentResult,
				displacementY
			}.toArray(), p, y);
		}

		public override void paint(IGraphics g) {
			base.paint(g);

			paint(
				g: g,
				mag1: null,
				mag2: null
			);
		}

		public override void applyModel(IThingOnABeam? model) {
			// The old type is read before _model is replaced. A model that is not a
			// ConstraintModel fails at the cast.
			var oldType = _model?.type;
			_model = model;
			applyModel((ConstraintModel)_model!);
			if (oldType != model?.type) {
				relayout();
			}
			invalidateThisAndChildren();
		}

		void applyModel(ConstraintModel model) {
			// A missing result and an exact zero both count as zero, so either hides the field.
			bool resultIsZero(value_with_units? value) {
				return !value.HasValue || ((double?)value == 0);
			}

			// Position may range from zero, in the position's own units, up to the beam length.
			position.value = new NumpadState {
				value = model.position,
				MinValue = 0.0.withUnitsOf(model.position.units),
				MaxValue = beamModel.beamLength
			};
			// A support without a spring constant shows zero in the user's force_density units.
			var springConstant = model.springConstantY ?? (0.0 * controller.userUnits["force_density"]);
			this.springConstant.value = new NumpadState {
				value = springConstant,
				MinValue = 0.0.withUnitsOf(springConstant.units),
				onValidate = validateSpringConstant
			};

			// Results may be missing at any step of the chain. Every field then gets a null value,
			// and the three reaction fields are hidden.
			var results = controller.beamInteractionController.view.state.maybeConstraintResults?.maybeGet(model.id);

			this.forceYResult.value = new NumpadState { value = results?.forceResult?.magnitude };
			this.forceXResult.value = new NumpadState { value = results?.forceXResult?.magnitude };
			this.momentResult.value = new NumpadState { value = results?.momentResult?.magnitude };
			this.displacementY.value = new NumpadState { value = results?.displacementY };

			// Example: a "pin" hides the moment even when the solver reports a non-zero one.
			// "gerber" hides all reactions, and an unknown type shows them all.
			var (forceResults, momentResults) = shouldDisplayResults(model.type);

			forceYResult.hidden = !forceResults || resultIsZero(results?.forceResult?.magnitude);
			forceXResult.hidden = !forceResults || resultIsZero(results?.forceXResult?.magnitude);
			momentResult.hidden = !momentResults || resultIsZero(results?.momentResult?.magnitude);

			// Spring constant and displacement only apply to "spring" supports.
			this.springConstant.hidden = model.type != "spring";
			this.displacementY.hidden = model.type != "spring";

			style();
			relayout();
		}

		(bool forceResults, bool momentResults) shouldDisplayResults(string constraintType) => constraintType switch {
			"fixed" => (true, true),
			"pin" => (true, false),
			"hinge" => (true, false),
			"gerber" => (false, false),
			"spring" => (true, false),
			_ => (true, true)
		};

		public override void style() {
			base.style();
			var rTS = readOnlyStyle;
			var _theme = theme;

			ats(position);
			ats(springConstant);

			ats(forceYResult, rTS);
			ats(forceXResult, rTS);
			ats(momentResult, rTS);
			ats(displacementY, rTS);

			// Result fields are always given readOnlyStyle. Editable fields use the editable style
			// unless the cell or the input is read-only.
			void ats(ValueWithUnitsInputView input, stylesheet? _baseStyle = null) {
				var isReadOnly = input.isReadOnly || this.isReadOnly;
				var defaultStyle = isReadOnly ? readOnlyStyle : editableStyle;

				input.style = _baseStyle ?? defaultStyle;
				input.subtleStyle = default(stylesheet).with(_theme.subtle);
			}
		}

		void onValueChanging() {
			controller.handleLoadPanelValueChanging();
			invalidateThisAndChildren();
		}
	}
}
