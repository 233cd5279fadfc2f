/*
 * Value struct holding the beam view's styling: colours, icon thickness, fixed pens, and label
 * stylesheets for each selection state. Callers use cascade to pick a label stylesheet.
 */
using beamer.model.material;
using jalrofen.config;
using jalrofen.drawing;

namespace ixsavo.view.beam
{
  struct beam_view_stylesheet
  {
    public bool isSimplified { get; set; }
    public bool drawBoundingBoxes { get; set; }
    public double loadIconThickness { get; set; }
    public color loadColor { get; set; }
    public color supportLoadColor { get; set; }
    public color supportColor { get; set; }
    public color draggedColor { get; set; }
    public color boundingBoxColor { get; set; }

    /// <summary>
    /// Each access builds a new Pen from the current colour and loadIconThickness, so later changes
    /// reach new pens only.
    /// </summary>
    public Pen loadIconPen => new Pen(loadColor, loadIconThickness);
    public Pen supportLoadPen => new Pen(supportLoadColor, loadIconThickness);
    public Pen supportIconPen => new Pen(supportColor, loadIconThickness);
    public Pen ThickerDraggedPen => new Pen(draggedColor, loadIconThickness);

    public stylesheet small { get; set; }
    public stylesheet largeSelected { get; set; }
    public stylesheet largePreselected { get; set; }
    public stylesheet largeUnselected { get; set; }
    public stylesheet title { get; set; }
    public stylesheet smallReadOnly { get; set; }
    public stylesheet largeReadonly { get; set; }

    public double? whitening { get; set; }
    public material_style? styleOverride { get; set; }
    public Pen crossSectionlessBeam { get; set; }
    public Pen deflectionLine { get; set; }
    public bool centerBeam { get; set; }
    public Pen verticalLinePen { get; set; }
    public Pen horizontalLine { get; set; }

    /// <summary>
    /// The selection flags only decide whether largeSelected and largePreselected take part.
    /// largeUnselected and small are passed in every call.
    /// </summary>
    public stylesheet cascade(bool isSelection, bool isPreSelection)
    {
      stylesheet? selected = isSelection ? largeSelected : null;
      stylesheet? preselected = isPreSelection ? largePreselected : null;
      return stylesheet.cascade(
        stylesheet.cascade(selected, preselected),
        stylesheet.cascade(largeUnselected, small));
    }
  }
}
