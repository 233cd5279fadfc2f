/*
 * Bundles what rendering a shape database property needs: its descriptions, a symbol, and override
 * symbols each paired with a string.
 */
using System;
using ixtaro.drawing.structuredtext;
using static System.ValueTuple<string, ixtaro.drawing.structuredtext.StructuredText>;

namespace beamer.model.db
{
  internal struct ShapeDbPropertyRenderInfo {
    public model.db.ShapeToDescription descriptions;
    public StructuredText symbol;
    public (string, StructuredText)[] symbolOverrides;
  }
}
