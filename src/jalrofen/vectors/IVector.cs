/*
 * Declares an internal interface whose only member is an integer Length.
 */
namespace jalrofen.vectors
{
    internal interface IVector
    {
        int Length { get; }
    }
}
