/*
 * Holds one item offered in a store: the store and prop IDs, plus icon, quantity, price and
 * description.
 */
namespace Assets.Scripts.Model.Entity
{
    public class EStoreProps : EBase
    {
        public int StoreID { get; set; }

        public int PropID { get; set; }

        public string Icon { get; set; }

        public int Number { get; set; }

        public double Price { get; set; }

        public string Description { get; set; }
    }
}
