/*
 * Records the latest exception and draws it as a full-screen popup. Only the first LogError call
 * after a close saves the current screen and switches screens; later calls just replace the stored
 * exception. ShowError draws nothing until an exception is stored, then wraps the message and
 * stack trace to the viewport width and draws them above a Close button. CloseExceptionPopup
 * clears both fields so the next error switches screens again, but it does not restore the
 * previous screen itself.
 */
namespace Util
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System;
    using System.Collections.Generic;
    using Util;
    using Util.Classes;

    public static class ErrorLogging
    {
        private static Exception _LoggedException;
        /// <summary>
        /// Guards the screen switch so PreviousScreen keeps the screen shown before the first
        /// error, not the error screen itself.
        /// </summary>
        private static bool _ScreensSet = false;

        /// <summary>
        /// Stores the exception and switches to the error screen, which draws a full-screen popup with the exception details and a close button.
        /// </summary>
        public static void LogError(Exception ex)
        {            
            // The newest exception always replaces the stored one, even while the popup is already
            // open.
            _LoggedException = ex;    
        
            if (!_ScreensSet)
            {
                Cache.PreviousScreen = Cache.CurrentScreen;
                Cache.CurrentScreen = Cache.Screen.Error;
                _ScreensSet = true;
            }
        }

        public static void ShowError() 
        {
            try
            {
                if (_LoggedException == null)
                {
                    return;
                }

                Texture2D tex;
                Font font;
                Texture2D tex2;
                Font fontSmall;
                List<string> listOfLineStrings = new List<string>();
                List<string> stackTraceLines = new List<string>();
                // Message lines start at y 15, and stack trace lines start at y 145 with no lower
                // bound.
                int topPosition = 15;
                int topPosition2 = 145;
                string newline = string.Empty;

                // Without a sprite batch the method draws nothing.
                if (Cache.spriteBatch != null)
                {
                    tex = Cache.GetTexture("errorPopup").Text2D;
                    font = Cache.GetFont("default");

                    tex2 = Cache.GetTexture("button1").Text2D;
                    fontSmall = Cache.GetFont("small");

                    Cache.Draw(tex, 
                                new Microsoft.Xna.Framework.Rectangle(0, 0, Cache.GraphicsDevice.Viewport.Width, Cache.GraphicsDevice.Viewport.Height), 
                                Microsoft.Xna.Framework.Color.White);

                    
                    // Wrapping happens only when the whole message is wider than the viewport
                    // minus a 40-pixel margin; otherwise it is drawn as one line.
                    if (font.FontFace.MeasureString(_LoggedException.Message).Length() > (Cache.GraphicsDevice.Viewport.Width - 40))
                    {
                        int charCt = 1;

                        string tempStr = _LoggedException.Message;

                        // Greedy wrap: each pass grows a prefix one character at a time until it
                        // reaches the width limit or the text ends, stores it as a line, then
                        // removes charCt-1 characters from the front. Example: if the 30-character
                        // prefix first reaches the limit, charCt is 31, so all 30 characters,
                        // including the one that reached the limit, form the line and are removed.
                        while (tempStr.Length > 0)
                        {
                            while (font.FontFace.MeasureString(newline).Length() < (Cache.GraphicsDevice.Viewport.Width - 40))
                            {
                                newline = tempStr.Substring(0, charCt);
                                charCt++;

                                if (charCt > tempStr.Length)
                                {
                                    break;
                                }
                            }

                            if (newline != string.Empty)
                            {
                                listOfLineStrings.Add(newline);
                            }
                            tempStr = tempStr.Remove(0, charCt - 1);
                            charCt = 1;
                            newline = string.Empty;
                        }
                    }
                    else
                    {
                        listOfLineStrings.Add(_LoggedException.Message);
                    }

                    foreach(string line in listOfLineStrings) 
                    {
                        // Only lines starting above y 120 are drawn, which gives at most five
                        // lines (15, 40, 65, 90, 115); the rest are dropped.
                        if (line != null && topPosition < 120)
                        {
                            font.DrawString(line, new Vector2(15, topPosition), 0.8f, Microsoft.Xna.Framework.Color.White);
                            topPosition += 25;
                        }
                    }

                    listOfLineStrings = null;
                    newline = string.Empty;

                    // The stack trace wraps the same way using the small font. A null StackTrace
                    // counts as empty, which adds one empty line.
                    if (fontSmall.FontFace.MeasureString(_LoggedException.StackTrace ?? string.Empty).Length() > (Cache.GraphicsDevice.Viewport.Width - 40))
                    {
                        int charCt = 1;

                        string tempStr = _LoggedException.StackTrace ?? string.Empty;

                        while (tempStr.Length > 0)
                        {
                            while (fontSmall.FontFace.MeasureString(newline).Length() < (Cache.GraphicsDevice.Viewport.Width - 40))
                            {
                                newline = tempStr.Substring(0, charCt);
                                charCt++;

                                if (charCt > tempStr.Length)
                                {
                                    break;
                                }
                            }

                            if (newline != string.Empty)
                            {
                                stackTraceLines.Add(newline);
                            }
                            tempStr = tempStr.Remove(0, charCt - 1);
                            charCt = 1;
                            newline = string.Empty;
                        }
                    }
                    else
                    {
                        stackTraceLines.Add(_LoggedException.StackTrace ?? string.Empty);
                    }

                    foreach (string line in stackTraceLines)
                    {
                        fontSmall.DrawString(line, new Vector2(15, topPosition2), 0.8f, Microsoft.Xna.Framework.Color.Black);
                        topPosition2 += 25;
                    }

                    stackTraceLines = null;

                    // The Close button is a 150x60 box centred 25 pixels left of the viewport's
                    // middle, with its top 70 pixels above the bottom edge.
                    Cache.Draw(tex2,
                                new Microsoft.Xna.Framework.Rectangle(Cache.GraphicsDevice.Viewport.Width / 2 - 100, Cache.GraphicsDevice.Viewport.Height - 70, 150, 60),
                                Microsoft.Xna.Framework.Color.White);

                    font.DrawString("Close", new Vector2(Cache.GraphicsDevice.Viewport.Width / 2 - 60, Cache.GraphicsDevice.Viewport.Height - 60), 0,
                                    Microsoft.Xna.Framework.Color.Black);
                }

            }
            catch (Exception ex)
            {
                // A failure while drawing the popup is logged too; since _ScreensSet is already
                // true, this only replaces the stored exception.
                ErrorLogging.LogError(ex);
            }
        }

        public static void CloseExceptionPopup() 
        {
            // Resetting _ScreensSet re-arms the screen switch for the next LogError.
            _LoggedException = null;
            _ScreensSet = false;
        }

    }
}
