/*
 * Inventory entry that links a string ID, a quantity and the Item definition it refers to, and the
 * constructor stores all three. Nothing checks the quantity, so a zero or negative count is kept
 * as given.
 */
namespace Util.Classes
{
    public class InventoryItem
    {
        public InventoryItem(string id, int quantity, Item item)
        {
            this.ID = id;
            this.Quantity = quantity;
            this.ItemInstance = item;
        }

        private string _ID;
        private int _Quantity;
        private Item _ItemInstance;
        
        public string ID
        {
            get { return this._ID; }
            set { this._ID = value; }
        }
        
        public int Quantity
        {
            get { return this._Quantity; }
            set { this._Quantity = value; }
        }

        public Item ItemInstance
        {
            get { return this._ItemInstance; }
            set { this._ItemInstance = value; }
        }
    }
}
