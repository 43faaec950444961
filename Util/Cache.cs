using System;
using System.Collections.Generic;
using System.Linq;
using Util.Classes;
using World.Classes;
using System.Xml.Linq;
using World;
using Characters;
using Levels;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Util
{
    /// <summary>
    /// Static holder shared by the whole game for the current and previous screen, the loaded
    /// textures and fonts, and the sprite batch that all draw helpers use. Every list here must be
    /// created before any Add or Get method is called.
    /// </summary>
    public static class Cache
    {
        #region Fields
        /// 	<summary>
        /// 	This is the screen that identifies what is currently being rendered.
        /// 	</summary>
        public static Screen CurrentScreen;
        /// <summary>
        /// This is the screen that identifies what was being rendered directly before what is currently being rendered.
        /// </summary>
        public static Screen PreviousScreen;

        /// 	<summary>
        /// 	This holds all of the textures loaded for usage.
        /// 	</summary>
        public static List<Util.Classes.Texture> Textures;

        /// 	<summary>
        /// 	This holds all the other graphics information (and is the key for the whole game)
        /// 	</summary>
        public static GraphicsDeviceManager graphics;
        /// <summary>
        /// The Tag on this batch is used as an "is Begin open" flag. The helpers that call Begin
        /// read it as a bool, so it must be set before any of them runs, or the cast throws and the
        /// draw is lost to the error log.
        /// </summary>
        public static SpriteBatch spriteBatch;
        public static GraphicsDevice GraphicsDevice;

        /// <summary>
        /// Font data (plenty of font data)...
        /// </summary>
        public static List<Util.Classes.Font> Fonts;

        /// <summary>
        /// Our own personalized Avatar class, hopefully it is personalized enough, right?
        /// </summary>
        public static Avatar Avatar;

        /// <summary>
        /// Use this variable for anything that needs the GameTime... 
        /// </summary>
        public static GameTime GameTime;

        /// <summary>
        /// Content is life.
        /// </summary>
        public static ContentManager ContManager;

        /// <summary>
        /// We need a list that contains all processed nodes.
        /// </summary>
        public static List<World.Classes.ScannerNode> ProcessedNodes;

        /// <summary>
        /// Holds the screen being loaded while the load is running, and is set back to None once
        /// the load succeeds.
        /// </summary>
        private static Screen _CurrentScreenToBe;
        #endregion

        #region Non-Enum Methods
        /// 	<param name="currentScreen">This parameter identifies the screen about to be rendered.</param>
        public static void SetCurrentScreen(Screen currentScreen)
        {
            try
            {
                // PreviousScreen is moved forward only when the load succeeds.
                Screen previousScreen = CurrentScreen;
                _CurrentScreenToBe = currentScreen;
                
                // CurrentScreen only changes when the game data loads. On false, the old screen
                // stays current and no content is loaded.
                if (WorldManager.LoadGameData(_CurrentScreenToBe))
                {
                    //load the content for the said screen.
                    WorldManager.LoadContent(_CurrentScreenToBe);
                    
                    //set the current screen now...
                    PreviousScreen = previousScreen;
                    CurrentScreen = currentScreen;

                    //reset
                    _CurrentScreenToBe = Screen.None;
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so callers never see that the screen switch
                // failed.
                ErrorLogging.LogError(e);
            }
        }
        /// 	<summary>
        /// 	At the beginning of the game, or when content is loaded, use this method to add the texture to the texture list.
        /// 	</summary>
        /// 	
        /// 	<param name="textureToAdd">This parameter identifies the texture to add.</param>
        public static void AddTexture(Texture2D textureToAdd, string name)
        {
            bool IsIn = false;

            try
            {
                Util.Classes.Texture texture = new Util.Classes.Texture();
                texture.Text2D = textureToAdd;
                texture.Name = name;

                // Names are compared without case, as GetTexture looks them up.
                foreach (Util.Classes.Texture item in Textures)
                {
                    if (item.Name.ToLower() == name.ToLower())
                    {
                        IsIn = true;
                        break;
                    }
                }

                // A duplicate name keeps the texture already stored, and the new one is dropped
                // without notice.
                if (!IsIn)
                {
                    Textures.Add(texture);
                    
                    // After RemoveAt the next item moves into slot i and is skipped. Two null
                    // entries in a row leave the second one in the list.
                    for (int i = 0; i < Textures.Count; i++)
                    {
                        if (Textures[i] == null)
                        {
                            Textures.RemoveAt(i);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Use this method at the beginning of a level, or load the font here!
        /// </summary>
        /// <param name="font">This is the font being loaded</param>
        /// <param name="name">This is the name of the font for usage</param>
        public static void AddFont(SpriteFont font, string name)
        {
            // Fonts are not checked for duplicates, so the same name can be added twice. GetFont
            // always returns the first match.
            Util.Classes.Font fontItem = new Util.Classes.Font();
            fontItem.FontFace = font;
            fontItem.Name = name;

            Fonts.Add(fontItem);
        }

        /// 	<summary>
        /// 	Use this instead of going to the texture manager to gerneate the name list then gettin the texture from memory.
        /// 	</summary>
        /// 	
        /// 	<param name="name">This parameter identifies what needs to be found.</param>
        /// 	
        /// 	<returns>Returns the found texture.</returns>
        public static Util.Classes.Texture GetTexture(string name)
        {
            try
            {
                for (int i = 0; i < Textures.Count; i++)
                {
                    // The match ignores case. A null Name or a null name throws, which is logged,
                    // and null is returned.
                    if (Textures[i].Name.ToLower() == name.ToLower())
                    {
                        return Textures[i];
                    }
                }

                //if we are here, then we didn't find the texture...
                return null;
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
                return null;
            }
        }

        /// <summary>
        /// Gets the font reference by its name...
        /// </summary>
        /// <param name="name">Name of the font to find...</param>
        /// <returns>Returns the found font...</returns>
        public static Util.Classes.Font GetFont(string name)
        {
            try
            {
                for (int i = 0; i < Fonts.Count; i++)
                {
                    // The match ignores case, the same as GetTexture. The first font in list order
                    // wins.
                    if (Fonts[i].Name.ToLower() == name.ToLower())
                    {
                        return Fonts[i];
                    }
                }

                return null;
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
                return null;
            }
        }

        /// 	<summary>
        /// 	This is all possible draw methods used.
        /// 	</summary>
        /// 	<param name="texture">This parameter identifies the texture to render to the screen.</param>
        /// 	<param name="rectangle">This parameter identifies the position and dimensions of the texture.</param>
        /// 	<param name="color">This parameter identifies the color of the texture.</param>	
        public static void Draw(Texture2D texture, Rectangle rectangle, Color color)
        {
            try
            {
                // Marks the shared batch as begun. This overload never calls Begin, so the caller
                // must already have opened the batch.
                spriteBatch.Tag = true;
                spriteBatch.Draw(texture, rectangle, color);
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// 	<summary>
        /// 	This plays for the ones who use an int array.
        /// 	</summary>
        /// 	
        /// 	<param name="texture">The texture that is being rendered.</param>
        /// 	<param name="rectangle">The values of the rectangle used to render the texture.</param>
        /// 	<param name="color">The color of the texture itself.</param>
        public static void Draw(Texture2D texture, int[] rectangle, Color color)
        {
            try
            {
                spriteBatch.Tag = true; 
                
                if (rectangle != null)
                {
                    // The array must hold at least four values: x, y, width, height.
                    spriteBatch.Draw(texture, new Rectangle(rectangle[0], rectangle[1], rectangle[2], rectangle[3]), color);
                }
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// 	<summary>
        /// 	This is mainly used on its own.
        /// 	</summary>
        /// 	
        /// 	<param name="sp">This parameter identifies the given spritebatch renderer.</param>
        /// 	<param name="texture">This parameter identifies the texture to use for the draw.</param>
        /// 	<param name="rectangle">This parameter identifies the location/size of the specified texture.</param>
        /// 	<param name="color">This parameter identifies the color of the texture.</param>
        public static void Draw(SpriteBatch sp, Texture2D texture, Rectangle rectangle, Color color)
        {
            try
            {
                // Uses the batch it is given, not the shared one, and disposes it afterwards, so
                // that batch cannot be used again after this call.
                sp.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                sp.Draw(texture, rectangle, color);
                sp.End();

                sp.Dispose();
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// 	<summary>
        /// 	This draw initiator is used when specific sprite sorting and blending needs to occur with the texture during draw.
        /// 	</summary>
        /// 	
        /// 	<param name="texture">This parameter identifies the texture to draw.</param>
        /// 	<param name="rectangle">This parameter identifies the location/size of the specified texture.</param>
        /// 	<param name="color">This parameter identifies the color of the texture.</param>
        /// 	<param name="sortMode">This parameter identifies the sort mode used by spritebatch.</param>
        /// 	<param name="blendState">This parameter identifies the blend state used by spritebatch.</param>
        /// 	<param name="effects">This parameter identifies the specific sprite effects to occur, if any.</param>		
        public static void Draw(Texture2D texture, Rectangle rectangle, Color color, SpriteSortMode sortMode, BlendState blendState, SpriteEffects effects)
        {
            try
            {
                // Ends any batch the caller left open, since calling Begin twice throws. The Tag
                // then goes back to false, so the caller's batch is closed once this call returns.
                if ((bool)spriteBatch.Tag == true) 
                {
                    spriteBatch.End();
                }

                spriteBatch.Begin(sortMode, blendState);
                spriteBatch.Tag = true;

                spriteBatch.Draw(texture, rectangle, null, color, 0.0f, Vector2.Zero, effects, 0.0f);
                spriteBatch.End();
                
                spriteBatch.Tag = false;
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// 	<summary>
        /// 	This is used if the specified texture is to be rotated around, and not cut up.
        /// 	</summary>
        /// 	
        /// 	<param name="texture">This parameter identifies the texture to draw with.</param>
        /// 	<param name="rectangle">This paraemter identifies the location and size of the texture to draw.</param>
        /// 	<param name="color">This parameter identifies the color of the texture.</param>
        /// 	<param name="rotation">This parameter identifies the rotation amount of the texture.</param>
        public static void DrawWithRotation(Texture2D texture, Rectangle rectangle, Color color, float rotation)
        {
            try
            {
                if ((bool)spriteBatch.Tag == true)
                {
                    spriteBatch.End();
                }

                spriteBatch.Begin();
                spriteBatch.Tag = true;

                // The origin is the top-left corner, so the sprite turns about that corner and not
                // its centre. The rotation is in radians.
                spriteBatch.Draw(texture, rectangle, null, color, rotation, new Vector2(0, 0), SpriteEffects.None, 0.0f);
                spriteBatch.End();

                spriteBatch.Tag = false;
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// 	<summary>
        /// 	It draws a basic square on the screen.
        /// 	</summary>
        /// 	
        /// 	<param name="rectangle">This parameter identifies the rectangle to draw.</param>
        /// 	<param name="color">This parameter identifies the color of the border lines.</param>
        public static void DrawRectangle(Rectangle rectangle, Color color)
        {
            try
            {
                if ((bool)spriteBatch.Tag == true)
                {
                    spriteBatch.End();
                }

                spriteBatch.Begin();
                spriteBatch.Tag = true;

                // Draws the four edges from a one-pixel texture stored as "line". If that texture
                // is missing, the lookup returns null and the first Draw throws, so no edge is
                // drawn.
                spriteBatch.Draw(Cache.GetTexture("line").Text2D,
                    new Rectangle(rectangle.Left, rectangle.Top,
                        rectangle.Width, 1),
                    color);
                spriteBatch.Draw(Cache.GetTexture("line").Text2D,
                    new Rectangle(rectangle.Left, rectangle.Bottom,
                        rectangle.Width, 1),
                    color);
                spriteBatch.Draw(Cache.GetTexture("line").Text2D,
                    new Rectangle(rectangle.Left, rectangle.Top,
                        1, rectangle.Height),
                    color);
                // The right edge is one pixel taller so it also covers the bottom-right corner
                // pixel. Rectangle.Bottom and Right lie one past the last row and column, so the
                // outline ends up one pixel larger than the rectangle.
                spriteBatch.Draw(Cache.GetTexture("line").Text2D,
                    new Rectangle(rectangle.Right, rectangle.Top,
                        1, rectangle.Height + 1),
                    color);

                spriteBatch.End();
                
                spriteBatch.Tag = false;
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// 	<summary>
        /// 	Draws a line?
        /// 	</summary>
        /// 	
        /// 	<param name="start">This parameter identifies the starting position of the line.</param>
        /// 	<param name="end">This parameter identifies the end position of the line.</param>
        /// 	<param name="color">This parameter identifies the color of the line.</param>
        public static void DrawLine(Vector2 start, Vector2 end, Color color)
        {
            try
            {
                if ((bool)spriteBatch.Tag == true)
                {
                    spriteBatch.End();
                }

                spriteBatch.Begin();
                spriteBatch.Tag = true;

                Vector2 edge = end - start;
                // Atan2 gives the slope angle. For example, from (0,0) to (10,10) the angle is
                // about 0.785 rad and the length is about 14.14.
                float angle = (float)Math.Atan2(edge.Y, edge.X);

                // The one-pixel line texture is stretched along X to the segment's length and then
                // rotated about the start point.
                spriteBatch.Draw(Cache.GetTexture("line").Text2D, start, null, color, angle, Vector2.Zero, new Vector2(edge.Length(), 1), SpriteEffects.None, 0);

                spriteBatch.End();

                spriteBatch.Tag = false;
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// 	<summary>
        /// 	This method is used for things such as drawing the Console box.
        /// 	</summary>
        /// 	
        /// 	<param name="texture">This parameter identifies the texture to draw.</param>
        /// 	<param name="rect">This parameter identifies the rectangle of the texture.</param>
        /// 	<param name="color">This parameter identifies the color of the texture.</param>
        public static void FillRectangle(Texture2D texture, Rectangle rect, Color color)
        {
            try
            {
                if ((bool)spriteBatch.Tag == true)
                {
                    spriteBatch.End();
                }

                spriteBatch.Begin();
                spriteBatch.Tag = true;

                spriteBatch.Draw(texture, rect, color);
                spriteBatch.End();
                
                spriteBatch.Tag = false;
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// 	<summary>
        /// 	Use this method for drawing a string.
        /// 	</summary>
        /// 	
        /// 	<param name="fontFace">This parameter identifies the font face to use.</param>
        /// 	<param name="text">This parameter identifies the text to draw.</param>
        /// 	<param name="location">This parameter identifies the location of the text.</param>
        /// 	<param name="scale">This parameter identifies the scale of the text.</param>
        /// 	<param name="color">This parameter identifies the color of the text.</param>
        public static void DrawString(SpriteFont fontFace, string text, Vector2 location, float scale, Color color)
        {
            try
            {
                // The scale argument is not used, so text always draws at its natural size. The
                // shared batch must already be open.
                spriteBatch.DrawString(fontFace, text, location, color);
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }

        /// <summary>
        /// Use this method for drawing a string to the screen.
        /// </summary>
        /// <param name="fontFace">The face of the font being used.</param>
        /// <param name="text">The text being drawn to the screen.</param>
        /// <param name="location">The position of the text.</param>
        /// <param name="scale">The scale of the text.</param>
        /// <param name="color">The color of the text.</param>
        public static void DrawString(SpriteFont fontFace, string text, Vector2 location, float scale, Color color, SpriteSortMode sortMode, BlendState blendState, SpriteEffects effects)
        {
            try
            {
                // This overload ends the caller's open batch, as the other helpers do, and
                // leaves the Tag false once its own batch has ended.
                if ((bool)spriteBatch.Tag == true)
                {
                    spriteBatch.End();
                }
                
                spriteBatch.Begin(sortMode, blendState);

                spriteBatch.DrawString(fontFace, text, location, color, 0.0f, Vector2.Zero, 1.0f, effects, 0.0f);
                spriteBatch.End();

                spriteBatch.Tag = false;
            }
            catch (Exception e)
            {
                ErrorLogging.LogError(e);
            }
        }
        #endregion

        #region Enum
        /// <summary>
        /// Screens the game can show. None marks that no screen is pending.
        /// </summary>
        public enum Screen
        {
            Game,
            ResumedGame,
            Error,
            Menu,
            MapSelector,
            LevelSelector,
            None,
            Options,
            GameOver,
            SplashScreen1,
            LoadingNow,
            Pause,
            LoadMap,
            LoadMapCell,
            Store,
            EndOfMap
        }
        #endregion
    }
}
