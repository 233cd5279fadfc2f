/*
 * Pairs a load's id with the category string it belongs to.
 */
namespace limitstate.eurocode
{
    public struct load_group
    {
        public string loadId {get; set; }
        public string category { get; set; }
    }

}
