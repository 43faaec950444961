/*
 * Holds four public fields: ID, Direction, an enum TextureType and a separate TextureTypeString.
 */
using Util.Helpers;

namespace Characters.Helpers
{
    public class NPCTexture
    {
        public string ID;
        public string Direction;
        public PublicEnums.NPCTextureType TextureType;
        public string TextureTypeString;
    }
}
