// Stand-in for the phone's touch screen and Back button. MonoGame's DesktopGL TouchPanel is never
// fed on Linux, so this component reads the mouse through SDL each update and hands press, move and
// release to TouchPanel as a finger would (a new id for each press); MonoGame then builds the
// gestures itself. Escape presses the Back button of a virtual SDL game controller, so that
// GamePad.GetState(PlayerIndex.One).Buttons.Back works as on the phone.
namespace Stubs
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Input.Touch;

    public class PhoneTouchPanel : GameComponent
    {
        private const string SDL = "libSDL2-2.0.so.0";

        private static readonly MethodInfo AddEvent = typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2), typeof(bool) }, null);

        private static IntPtr _BackJoystick;

        private bool _Pressed;

        private int _TouchId;

        private Vector2 _LastPosition;

        public PhoneTouchPanel(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            int index = SDL_JoystickAttachVirtual(1, 6, 15, 0);
            if (index >= 0)
            {
                _BackJoystick = SDL_JoystickOpen(index);
            }

            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            int x, y;
            bool down = (SDL_GetMouseState(out x, out y) & 1) != 0;
            Vector2 position = new Vector2(x, y);
            if (down && !this._Pressed)
            {
                this._TouchId++;
                Feed(this._TouchId, TouchLocationState.Pressed, position);
            }
            else if (down && position != this._LastPosition)
            {
                Feed(this._TouchId, TouchLocationState.Moved, position);
            }
            else if (!down && this._Pressed)
            {
                Feed(this._TouchId, TouchLocationState.Released, position);
            }

            this._Pressed = down;
            this._LastPosition = position;
            SetBack(Keyboard.GetState().IsKeyDown(Keys.Escape));
            base.Update(gameTime);
        }

        public static void SetBack(bool pressed)
        {
            if (_BackJoystick != IntPtr.Zero)
            {
                SDL_JoystickSetVirtualButton(_BackJoystick, 4, (byte)(pressed ? 1 : 0));
            }
        }

        public static void Feed(int id, TouchLocationState state, Vector2 position)
        {
            AddEvent.Invoke(null, new object[] { id, state, position, false });
        }

        [DllImport(SDL)]
        private static extern uint SDL_GetMouseState(out int x, out int y);

        [DllImport(SDL)]
        private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);

        [DllImport(SDL)]
        private static extern IntPtr SDL_JoystickOpen(int index);

        [DllImport(SDL)]
        private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
    }
}
