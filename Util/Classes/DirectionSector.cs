/*
 * Ties a screen Rectangle to a name, an NPC move direction and a second direction held as a
 * string. All four values are set through the constructor and stay writable afterwards, with no
 * checks on them.
 */
namespace Util.Classes
{
    using Microsoft.Xna.Framework;
    using Util.Helpers;

    public class DirectionSector
    {
        /// <summary>
        /// The parameter order puts direction2 before name, so callers must pass the string
        /// direction third and the name last; both are strings, so a swap still compiles.
        /// </summary>
        public DirectionSector(Rectangle rect, PublicEnums.NPCMoveDirection direction, string direction2, string name)
        {
            this.Rect = rect;
            this.Direction = direction;
            this.Name = name;
            this.Direction2 = direction2;
        }

        private Rectangle _Rect;
        private PublicEnums.NPCMoveDirection _Direction;
        private string _Name;
        private string _Direction2;

        public Rectangle Rect
        {
            get { return this._Rect; }
            set { this._Rect = value; }
        }
        
        public PublicEnums.NPCMoveDirection Direction
        {
            get { return this._Direction; }
            set { this._Direction = value; }
        }
        
        public string Name
        {
            get { return this._Name; }
            set { this._Name = value; }
        }
        
        public string Direction2
        {
            get { return this._Direction2; }
            set { this._Direction2 = value; }
        }
    }
}
