/*
 * Describes a drawable texture: string and integer forms of position and size, four noise factors
 * for run, walk, down and crouch, a step sound, and the loaded Texture2D with a flag saying
 * whether it is set.
 */
namespace Util.Classes
{
    using Microsoft.Xna.Framework.Graphics;

    public class TextureToDraw
    {
        public string Texture;
        public string XString;
        public string YString;
        public string WidthString;
        public string HeightString;
        public int X;
        public int Y;
        public int Width;
        public int Height;
        public int NoiseFactorRun;
        public int NoiseFactorWalk;
        public int NoiseFactorDown;
        public int NoiseFactorCrouch;
        public Sound StepSound;
        public bool TextureSet;
        public Texture2D TextureInstance;
    }
}
