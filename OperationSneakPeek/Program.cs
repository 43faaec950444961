namespace OperationSneakPeek
{
    using System;

    /// <summary>
    /// The start: creates the game, adds the touch screen and Back button of the phone, and runs it.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            using (Game1 game = new Game1())
            {
                game.Components.Add(new Stubs.PhoneTouchPanel(game));
                game.Run();
            }
        }
    }
}
