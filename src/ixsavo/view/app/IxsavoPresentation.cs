namespace ixsavo.view.app
{
    /// <summary>
    /// The app's presentation under the name the views use for it: its members are ShafterPresentation's.
    /// </summary>
    internal class IxsavoPresentation : ShafterPresentation
    {
    }
}
