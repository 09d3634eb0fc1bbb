// Stand-in for a game controller, which these machines do not have. Not a device: an SDL virtual
// game controller that MonoGame's GamePad reads as a connected pad. Its buttons follow the
// keyboard while the game's window has focus, and a test can hold and release them itself.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Happy_Fun_Bounce
{
	public class VirtualController : GameComponent
	{
		[DllImport("libSDL2-2.0.so.0")]
		static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
		[DllImport("libSDL2-2.0.so.0")]
		static extern IntPtr SDL_JoystickOpen(int deviceIndex);
		[DllImport("libSDL2-2.0.so.0")]
		static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
		[DllImport("libSDL2-2.0.so.0")]
		static extern void SDL_JoystickClose(IntPtr joystick);
		[DllImport("libSDL2-2.0.so.0")]
		static extern int SDL_JoystickDetachVirtual(int deviceIndex);

		// Each button the game acts on, its SDL button index and its key.
		static readonly (Buttons button, int index, Keys key)[] Mapping =
		{
			(Buttons.A, 0, Keys.A),
			(Buttons.B, 1, Keys.B),
			(Buttons.Back, 4, Keys.Escape),
			(Buttons.Start, 6, Keys.Enter),
			(Buttons.LeftShoulder, 9, Keys.Left),
			(Buttons.RightShoulder, 10, Keys.Right),
		};

		int device;
		IntPtr joystick;
		readonly HashSet<Buttons> held = new HashSet<Buttons>();

		public VirtualController(Game game) : base(game)
		{
		}

		public override void Initialize()
		{
			// Type 1 is a game controller, with 6 axes, 15 buttons and no hats.
			device = SDL_JoystickAttachVirtual(1, 6, 15, 0);
			joystick = SDL_JoystickOpen(device);
			base.Initialize();
		}

		public void Hold(Buttons button)
		{
			held.Add(button);
		}

		public void Release(Buttons button)
		{
			held.Remove(button);
		}

		/// <summary>
		/// The game reads what is set here on its next frame, after SDL has pumped its events.
		/// </summary>
		public override void Update(GameTime gameTime)
		{
			KeyboardState keyboard = Keyboard.GetState();
			foreach ((Buttons button, int index, Keys key) in Mapping)
			{
				bool pressed = held.Contains(button) || Game.IsActive && keyboard.IsKeyDown(key);
				SDL_JoystickSetVirtualButton(joystick, index, (byte)(pressed ? 1 : 0));
			}
			base.Update(gameTime);
		}

		protected override void Dispose(bool disposing)
		{
			SDL_JoystickClose(joystick);
			SDL_JoystickDetachVirtual(device);
			base.Dispose(disposing);
		}
	}
}
