/*
 * Shows a value with units as a centred, tappable label and hands editing to a shared numpad. A
 * tap passes the nested adapter to numpadController. The adapter reads the current state through
 * readValue and writes each edit back through onValueChanged. The shown value comes from the
 * assigned state, then onReadValue, then defaultValue, and falls back to emptyValue. When the
 * user's preferred units for the semantic differ from the value's units, a small second line
 * repeats the value in those units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ixsavo.view.app;
using beamer.common.render;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.utils;
using jalrofen.util.collections;
using jalrofen.view;
using jalrofen.vectors;
using ixtaro.drawing.structuredtext;
using ixtaro.numerics;
using ixsavo.view.beam;
using ixsavo.view.beam.labelicon;
using ixsavo.view.controllers;

namespace ixsavo.view.design.numpad {
  class ValueWithUnitsInputView : APortableView {
    jalrofen.app.user_context userContext { get; set; }

    public string analyticsEventName { get; set; }
    public stylesheet style { get; set; }
    public stylesheet subtleStyle { get; set; }
    private stylesheet editingStyle { get; set; } = BeamViewStyles.editable.largeSelected;
    public BindableLabelControllerAdapter adapter { get; set; }

    private bool _isReadOnly;
    public bool isReadOnly {
      get => this._isReadOnly;
      // A read-only view also lets touches pass through its background.
      set {
        this._isReadOnly=value;
        this.clickThroughBackground=value;
      }
    }
    public bool allowNull { get; set; }
    public APortableView viewWithinScroll { get; set; }
    public InputFocusController numpadController { get; set; }

    public string semantic { get; set; }
    public Func<string,bool,string> labelFormatter { get; set; }
    
    public StructuredText structuredCaption { get; set; }
    public Action<value_with_units?> onValueChanged { get; set; }
    public Action onPersist { get; set; }
    public ixsavo.view.numpad.NumpadState value { get; set; }
    public Func<ixsavo.view.numpad.NumpadState> onReadValue { private get; set; }

    public value_with_units? defaultValue { get; set; }
    public Action onEditStarted { get; set; }

    public bool enableFlipSignButton {
      set {
        this.adapter.enableFlipSignButton=value;
      }
    }

    public string emptyValue { get; set; } = "?";

    public LabelIcon labelIcon { get; set; }
    public bool useInputSigFigs { get; set; } = true;

    public ValueWithUnitsInputView() {
      this.adapter=new BindableLabelControllerAdapter() { view=this };
    }
    public override jalrofen.vectors.Vector getMinimumSize() => this.desiredSize ?? (Vector)(0d, jalrofen.app.Presentation.Current.RowHeight);

    public override void wireEvents() {
      base.wireEvents();
      this.adapter.onStoppedEditing=()=>{
        if (analyticsEventName!=null) {
          // lastValueSet holds what the adapter last wrote, so the event reports the edited
          // result.
          UserStory.valueChanged(userContext, analyticsEventName, lastValueSet);
        }
      };
    }

    value_with_units? lastValueSet;

    public override void unwireEvents() {
      base.unwireEvents();
      this.adapter.onStoppedEditing=null;
    }

    public override void paint(IGraphics g) {
      base.paint(g);
      var hasIcon=this.labelIcon!=null;

      var label=this.adapter.Label;
      var labelRenderInfo=label.nextState.labelRenderInfo;

      var maybeState=this.readValue();

      // Lifts the label by a tenth of a row height.
      Vector offset=Vector.ofValues(new double[] { 0, -0.1*jalrofen.app.Presentation.Current.RowHeight });

      var hasComputedValue=maybeState?.ComputedValueWithUnits!=null;
      var value=maybeState?.ComputedValueWithUnits ?? this.defaultValue;
      // With an icon, the icon shows the sign. The text therefore uses the magnitude, and the
      // adapter is told to hide the minus sign.
      if (value!=null && hasIcon) {
        var adjustedValue=value.Value;
        adjustedValue.value=Math.Abs(adjustedValue.value);
        value=adjustedValue;
      }
      // A computed value is shown in its own units. A fallback default is shown in the preferred
      // units.
      var valueInValueUnits=value!=null ? (hasComputedValue ? this.formatInValueUnits(value.Value) : this.formatInPreferredUnits(value.Value)) : emptyValue;

      var valueInPreferredUnits=value!=null ? this.formatInPreferredUnits(value.Value) : "";
      // The text run is caption, "=", value. notNull drops the caption and the equals sign when
      // there is no caption.
      labelRenderInfo.text=new TextRun {
        elements=new [] {
          structuredCaption,
          (structuredCaption!=null ? new SubscriptedText("=") : null),
          new SubscriptedText(this.labelFormatter?.Invoke(valueInValueUnits,hasComputedValue) ?? valueInValueUnits)
        }.notNull().ToArray()
      };
      labelRenderInfo.location=this.frame.OfSameSize().Center+offset;

      var style=this.style;
      style.ForegroundColor=this.subtleStyle.ForegroundColor;
      // Invalid input or an invalid model value gets the error style. Otherwise an active numpad
      // session gets the editing style and a computed value the normal style. A default or empty
      // value gets the normal style recoloured with the subtle foreground.
      var stateStyle=((label.inputValueInvalid || label.modelValueInvalid || this.adapter.readFromModel()?.isInvalidInput() == true) ? ShafterPresentation.Current.errorStyle : (this.adapter.isHooked ? this.editingStyle : (hasComputedValue ? this.style : style)));

      labelRenderInfo.labelSettings=new label_settings { Font=jalrofen.app.Presentation.Current.MediumFont, centeredX=true, centeredY=true, PaddingY=1 }.apply(stateStyle);

      label.nextState.labelRenderInfo=labelRenderInfo;
      label.maxRunSize=this.frame.Inset(2, labelRenderInfo.labelSettings.PaddingY).Dimensions;

      if (hasIcon && hasComputedValue) {
        // The icon's sign comes from the computed value, defaulting to 1.
        label.iconRenderingDelegate=(g,settings,location,size)=>labelIcon.draw(g, settings, location, size, jalrofen.utils.MathUtils.getSign(maybeState?.ComputedValueWithUnits.Value.value ?? 1));
      } else {
        label.iconRenderingDelegate=null;
      }
      adapter.displayNegativeSign=!hasIcon;

      // After measuring, the horizontal padding is half the spare width, which centres the run.
      // Example: a 200-wide frame with a 120-wide run gives 40. The settings are read out, changed
      // and written back into nextState before drawing.
      label.measureNextState(g);
      var s=0.5;
      var tmp=s*(this.frame.Dimensions-label.nextState.textRunSize);
      var currentLabelRenderInfo=label.nextState.labelRenderInfo;
      var currentLabelSettings=currentLabelRenderInfo.labelSettings;
      currentLabelSettings.PaddingX=tmp.X;
      currentLabelRenderInfo.labelSettings=currentLabelSettings;
      label.nextState.labelRenderInfo=currentLabelRenderInfo;

      label.draw(g);

      var currentUnits=this.numpadController.onGetUnits();
      var semanticUnits=this.semantic == null ? null : currentUnits.tryGetSettings(this.semantic);
      // The second line is drawn only when a semantic is set, the user has a unit setting for it,
      // and the value's units differ. Otherwise painting ends here.
      var unitsSelectionDiffered=semanticUnits!=null && value!=null && !value.Value.UserUnits.Equals(semanticUnits.Value);
      if (!unitsSelectionDiffered) {
        return;
      }
      var smallFont=jalrofen.app.Presentation.Current.SmallFont;
      var valueMeasure=g.MeasureString(valueInPreferredUnits, smallFont);
      // The text is centred under the label, with its centre half the text height above the
      // frame's bottom, so it sits on the bottom edge.
      g.DrawCenterCenterAlignedString(valueInPreferredUnits, smallFont, this.style.ForegroundColor.GetValueOrDefault().asBrush(), label.nextState.labelRenderInfo.location.X, this.frame.Height-0.5*valueMeasure.Y);
    }

    protected override void touchesEnded(touch_args args) {
      base.touchesEnded(args);
      // Taps are ignored while the view is read-only or while its adapter is already hooked to the
      // numpad.
      if (this.isReadOnly || this.adapter.isHooked)
        return;
      this.numpadController.triggerStartOrTransferNumpadMode(this.viewWithinScroll, this.frame, this.adapter, null, this.onPersist);
      this.onEditStarted?.Invoke();
      this.nativeView?.performHapticFeedback(HapticFeedback.soft);
    }

    public ixsavo.view.numpad.NumpadState readValue() {
      // An assigned state takes priority over the callback. With neither, the result is null.
      return this.value?.clone() ?? this.onReadValue?.Invoke();
    }

    private string formatInValueUnits(value_with_units value) {
      var notation=this.numpadController.onGetNotation();
      var notationCommonModeSigFigs=notation;
      // When useInputSigFigs is set, the value is formatted with 12 significant figures instead of
      // the user's notation setting.
      notationCommonModeSigFigs.significantFigures=12;

      return DisplayUtils.compactValueInValueUnits(value, this.useInputSigFigs ? notationCommonModeSigFigs : notation);
    }

    public string formatInPreferredUnits(value_with_units value) {
      var notation=this.numpadController.onGetNotation();
      var userUnits=this.numpadController.onGetUnits();
      return DisplayUtils.valueInPreferredUnits(value, this.semantic, userUnits, notation);
    }

    public class BindableLabelControllerAdapter : BindableLabelController {
      public ValueWithUnitsInputView view;

      public override void invalidate() {
        this.view.invalidate();
      }

      public override void writeToModel(double? nullableValue, double nonNullableValue, unit_info units) {
        value_with_units? valueToAssign;
        // Without allowNull, the non-nullable value is always written, so the result is never
        // null. With allowNull, a missing entry becomes null.
        if (!this.view.allowNull) {
          valueToAssign=nonNullableValue.withUnitsOf(units);
        } else {
          valueToAssign=nullableValue.HasValue ? nullableValue.Value.withUnitsOf(units) : (value_with_units?)null;
        }
        this.view.lastValueSet=valueToAssign;
        this.view.onValueChanged(valueToAssign);
      }

      public override ixsavo.view.numpad.NumpadState readFromModel() {
        return this.view.readValue();
      }
    }
  }
}
