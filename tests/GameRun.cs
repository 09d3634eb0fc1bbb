using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

// Two games at once crash the test host.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Happy_Fun_Bounce.Tests
{
	/// <summary>
	/// Runs Game1 as Program starts it, and steps a test's script once a frame. The script yields
	/// the number of frames to wait, or another script to run first.
	/// </summary>
	class GameRun : GameComponent
	{
		static readonly List<Game1> games = new List<Game1>();
		public static readonly string SaveFolder = Path.Combine(AppContext.BaseDirectory, "saves");
		public readonly VirtualController Pad;
		bool finished = false;
		readonly Stack<IEnumerator> steps = new Stack<IEnumerator>();
		readonly bool draw;
		int wait = 0;

		static GameRun()
		{
			// Keeps the isolated store of the test run apart from a real player's.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", SaveFolder);
		}

		GameRun(Game1 game, bool draw) : base(game)
		{
			this.draw = draw;
			// Before the stand-in, so that what the script holds reaches the game next frame.
			UpdateOrder = -1;
			foreach (IGameComponent component in game.Components)
			{
				if (component is VirtualController pad)
				{
					Pad = pad;
				}
			}
		}

		/// <summary>
		/// True when the script ran to its end, false when the game ended first.
		/// </summary>
		public static bool Play(Func<GameRun, IEnumerable> script, bool draw = false)
		{
			Game1 game = Program.NewGame();
			GameRun run = new GameRun(game, draw);
			run.steps.Push(script(run).GetEnumerator());
			game.Components.Add(run);
			// Frames as fast as they run; the game does not read the time.
			game.IsFixedTimeStep = draw;
			try
			{
				game.Run();
			}
			finally
			{
				// MonoGame crashes a later game when one is disposed or finalized, so each is kept.
				games.Add(game);
				run.Pad.Dispose();
			}
			return run.finished;
		}

		public static void ClearSave()
		{
			if (Directory.Exists(SaveFolder))
			{
				Directory.Delete(SaveFolder, true);
			}
		}

		public static void WriteSave(int count)
		{
			using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
			using (BinaryWriter writer = new BinaryWriter(storage.CreateFile("GameSave")))
			{
				writer.Write(count);
			}
		}

		public static int ReadSave()
		{
			using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
			using (BinaryReader reader = new BinaryReader(storage.OpenFile("GameSave", FileMode.Open)))
			{
				return reader.ReadInt32();
			}
		}

		public object this[string field]
		{
			get { return typeof(Game1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game); }
			set { typeof(Game1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Game, value); }
		}

		public string State
		{
			get { return this["MenuState"].ToString(); }
		}

		/// <summary>
		/// The game sees the button down for one frame, then up for one.
		/// </summary>
		public IEnumerable Press(Buttons button)
		{
			Pad.Hold(button);
			yield return 1;
			Pad.Release(button);
			yield return 1;
		}

		public override void Update(GameTime gameTime)
		{
			if (!draw)
			{
				Game.SuppressDraw();
			}
			if (--wait > 0)
			{
				return;
			}
			while (steps.Count > 0)
			{
				if (!steps.Peek().MoveNext())
				{
					steps.Pop();
				}
				else if (steps.Peek().Current is IEnumerable inner)
				{
					steps.Push(inner.GetEnumerator());
				}
				else
				{
					wait = (int)steps.Peek().Current;
					return;
				}
			}
			finished = true;
			Game.Exit();
		}
	}
}
