/*
 * A single message box whose state lives in static fields. ShowMessage wraps the text into a 300
 * by 300 box centred on the viewport and pauses the world. Draw renders the box while
 * ShowMessageBox is true, and OnOKButtonClicked closes it and resumes. ShowMessage must run before
 * Draw, since it loads the font Draw uses.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Util;

namespace Util
{
    public static class MessageBox
    {
        public static bool ShowMessageBox;
        public static Rectangle MessageBoxRectangle;
        public static string Texture;
        public static List<string> Lines;
        public static bool IsLastMessageBox;
        private static SpriteFont _Font;
        public static void ShowMessage(string message)
        {
            string[] splitted = null;
            string line = string.Empty;
            string lineWithMaxLength = string.Empty;
            int length = -1;
            try
            {

                // Example: an 800 by 480 viewport places the box at (250, 90).
                MessageBoxRectangle = new Rectangle(Cache.GraphicsDevice.Viewport.Width / 2 - 150, Cache.GraphicsDevice.Viewport.Height / 2 - 150, 300, 300);
                _Font = Cache.GetFont("small").FontFace;
                splitted = message.Split(' ');
               
                // Lines is created only when null and is otherwise appended to, so a second
                // ShowMessage before closing adds its lines after the first message's.
                if(Lines == null)
                {
                    Lines = new List<string>();
                }


                for (int i = 0; i < splitted.Length; i++)
                {
                    lineWithMaxLength += splitted[i] + " ";
                    // The test string is measured with Vector2.Length, the diagonal of its width
                    // and height, against 280, the box width less 20. When a newly added word goes
                    // past that, the line so far is stored and the word opens the next line. A
                    // first word that alone exceeds 280 produces an empty line before it.
                    length = (int)(_Font.MeasureString(lineWithMaxLength).Length());
                    
                    if (length > (MessageBoxRectangle.Width - 20))
                    {
                        Lines.Add(line);
                        line = splitted[i] + " ";
                        lineWithMaxLength = line;
                    }
                    else
                    {
                        line += splitted[i] + " ";
                    }
                }
                if(line != string.Empty)
                {
                    Lines.Add(line);
                }

                
                Texture = "MessageBox";
                ShowMessageBox = true;
                World.WorldManager.PauseON = true;

                splitted = null;
                line = null;

            }
            catch (Exception exc)
            {
                ErrorLogging.LogError(exc);
            }
        }



        public static void OnOKButtonClicked(Vector2 tapPos)
        {
            try
            {
                if (ShowMessageBox == true && World.WorldManager.PauseON == true)
                {
                    // Needs both ShowMessageBox and PauseON still true. Any tap strictly inside
                    // the box closes it, while a tap exactly on an edge is ignored.
                    if (tapPos.X > MessageBoxRectangle.X && tapPos.X < MessageBoxRectangle.X + MessageBoxRectangle.Width
                        && tapPos.Y > MessageBoxRectangle.Y && tapPos.Y < MessageBoxRectangle.Y + MessageBoxRectangle.Height)
                    {
                        MessageBoxRectangle = new Rectangle(-1, -1, -1, -1);
                        Texture = null;
                        Lines = null;
                        ShowMessageBox = false;
                        World.WorldManager.PauseON = false;
                        _Font = null;
                        IsLastMessageBox = false;
                    }
                }
            }
            catch (Exception exc)
            {
                ErrorLogging.LogError(exc);
            }
        }
        public static void Draw()
        {
            // Lines start 20 px below and right of the box's top-left corner and move down 20 px
            // each.
            int yCoord = MessageBoxRectangle.Y + 20;
            try
            {
                if (ShowMessageBox)
                {
                    Cache.Draw(Cache.GetTexture(Texture).Text2D, MessageBoxRectangle, Color.White);
                    if (Lines != null)
                    {
                        foreach (string queryRes in Lines)
                        {
                            Cache.DrawString(_Font
                                , queryRes
                                , new Vector2(MessageBoxRectangle.X + 20, yCoord), 25, Color.Black);
                            yCoord = yCoord + 20;
                        }
                    }
                }

            }
            catch (Exception exc)
            {
                ErrorLogging.LogError(exc);
            }
        }
    }
}
