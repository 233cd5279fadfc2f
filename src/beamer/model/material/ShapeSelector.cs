/*
 * Chooses which shapes apply: any, sections only, or bars only.
 */
namespace beamer.model.material
{
  internal enum ShapeSelector
  {
    any,
    sections,
    bars
  }
}
