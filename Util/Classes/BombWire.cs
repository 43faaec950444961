/*
 * Describes one bomb wire: its color and texture, its size, whether cutting it defuses the bomb,
 * its dissolve speed, and its current screen position, with flags for placement and cutting.
 */
namespace Util.Classes
{
    using Microsoft.Xna.Framework;
    using World;
    
    public class BombWire
    {
        public int ID;
        public string Color;
        public string Texture;
        public bool DefusingWire;
        public double Width;
        public double Height;
        public int DissolveSpeed;
        public int[] RandomizingWeight;
        public Vector2 CurrentPosition;
        public bool CurrentPositionAssigned;
        public bool PlayerCutting;

        public BombWire()
        {
            this.ID = -1;
            this.Color = string.Empty;
            this.Texture = string.Empty;
            this.DefusingWire = false;
            // Each new wire gets its weight array from BombHandler.CreateNumber with argument 5,
            // and its ID starts at -1 until a caller assigns one.
            this.RandomizingWeight = BombHandler.CreateNumber(5);
        }
    }
}
