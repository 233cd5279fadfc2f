namespace ixsavo.model.calculation;

/// <summary>
/// How many axes of symmetry a cross-section has (AISC 360 distinguishes the three for flexure and buckling).
/// </summary>
internal enum symmetry
{
    none,
    singly_symmetric,
    doubly_symmetric,
}
