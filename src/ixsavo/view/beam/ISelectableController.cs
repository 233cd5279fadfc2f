namespace ixsavo.view.beam
{
    ///<summary>
    /// Something on the beam view that a touch can preselect and select: a load or support, a label, a button.
    ///</summary>
    interface ISelectableController
    {
    }
}
