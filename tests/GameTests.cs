/*
 * xUnit tests that start Game1 through GameRun.Play and drive it with a script per test: each
 * script is a local iterator that yields frame counts to wait or nested scripts (Press,
 * StartLevel, Catch) to run first, reads and writes Game1's private fields by name through the
 * GameRun indexer, and asserts on menu state, letters, timer and the save file. The static helpers
 * below share those field names, so a renamed field in Game1 breaks them at run time, not at
 * compile time. Rolls replaces the game's random source so that bird spawns follow fixed numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Happy_Fun_Bounce.Tests
{
	public class GameTests
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so this runs before every test and each game
		/// starts with no save folder unless the test writes one first.
		/// </summary>
		public GameTests()
		{
			GameRun.ClearSave();
		}

		[Fact]
		public void TitleScreenLoadsContentAndDraws()
		{
			// Drawing is on here so the title screen really renders; the other tests suppress it
			// and run unthrottled.
			Assert.True(GameRun.Play(Script, true));
			IEnumerable Script(GameRun run)
			{
				yield return 30;
				Assert.Equal("ControllerDetectScreen", run.State);
				// Every level's background and song.
				for (int panel = 3; panel < 20; panel++)
				{
					// Called from inside the game's Update, so loading runs on the game's own
					// thread with the graphics device ready, once for each panel from 3 to 19.
					run["selectedpanel"] = panel;
					typeof(Game1).GetMethod("RunLoading", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(run.Game, null);
				}
			}
		}

		[Fact]
		public void StartClaimsPadAndLoadsProgress()
		{
			GameRun.WriteSave(5);
			Assert.True(GameRun.Play(Script));
			IEnumerable Script(GameRun run)
			{
				// Press returns an IEnumerable, which GameRun pushes and runs to its end first, so
				// the assertions below see the game two frames later, after the button went down
				// and came back up.
				yield return run.Press(Buttons.Start);
				Assert.Equal("MainMenu", run.State);
				Assert.Equal(5, run["UnlockedPanelCount"]);
			}
		}

		[Fact]
		public void ShouldersSlideMenuAndBackReturnsToTitle()
		{
			Assert.True(GameRun.Play(Script));
			IEnumerable Script(GameRun run)
			{
				yield return run.Press(Buttons.Start);
				yield return run.Press(Buttons.RightShoulder);
				// Refused: the slide has not ended.
				yield return run.Press(Buttons.RightShoulder);
				Assert.Equal(4, run["selectedpanel"]);
				// Taken straight after the refused press, while the slide toward the target is
				// still under way.
				Assert.Equal(560 - 4 * 20, (int)run["panelposition"] - (int)run["desiredpanelposition"]);
				// After 24 frames the slide has ended, which the next line checks; the later tests
				// wait 28 to be sure.
				yield return 24;
				Assert.Equal(run["desiredpanelposition"], run["panelposition"]);
				Assert.Equal(460f, ((GameObject[])run["MenuPanel"])[4].position.X);
				yield return run.Press(Buttons.LeftShoulder);
				Assert.Equal(3, run["selectedpanel"]);
				yield return run.Press(Buttons.Back);
				Assert.Equal("ControllerDetectScreen", run.State);
			}
		}

		[Fact]
		public void CreditsAndHowToPlayOpenAndClose()
		{
			Assert.True(GameRun.Play(Script));
			IEnumerable Script(GameRun run)
			{
				// Set before Start is pressed, so the menu opens on that panel.
				run["selectedpanel"] = 2;
				yield return run.Press(Buttons.Start);
				yield return run.Press(Buttons.A);
				Assert.Equal("Instructions", run.State);
				yield return run.Press(Buttons.B);
				Assert.Equal("MainMenu", run.State);
				yield return run.Press(Buttons.LeftShoulder);
				yield return 28;
				yield return run.Press(Buttons.A);
				Assert.Equal("Credits", run.State);
				yield return run.Press(Buttons.Back);
				Assert.Equal("MainMenu", run.State);
			}
		}

		[Fact]
		public void ExitPanelEndsProgram()
		{
			// False is expected: the exit panel ends the game during the 10-frame wait, before the
			// script reaches its end.
			Assert.False(GameRun.Play(Script));
			IEnumerable Script(GameRun run)
			{
				run["selectedpanel"] = 0;
				yield return run.Press(Buttons.Start);
				yield return run.Press(Buttons.A);
				yield return 10;
			}
		}

		[Fact]
		public void UnlockedLevelStartsAndLockedDoesNot()
		{
			Assert.True(GameRun.Play(Script));
			IEnumerable Script(GameRun run)
			{
				run["selectedpanel"] = 4;
				yield return run.Press(Buttons.Start);
				yield return run.Press(Buttons.A);
				// Panel 4 is locked in a fresh game, so A leaves the menu open.
				Assert.Equal("MainMenu", run.State);
				yield return run.Press(Buttons.LeftShoulder);
				yield return 28;
				yield return run.Press(Buttons.A);
				Assert.Equal("Playing", run.State);
				// HAPPY, with the timer full but for the two frames played.
				Assert.Equal(new[] { 8, 1, 16, 16, 25 }, Array.ConvertAll(Letters(run), letter => letter.number));
				Assert.DoesNotContain(Letters(run), letter => letter.solved);
				Assert.Equal(7196, run["timer"]);
			}
		}

		[Fact]
		public void SeesawSwapsPonies()
		{
			Assert.True(GameRun.Play(Script));
			IEnumerable Script(GameRun run)
			{
				yield return StartLevel(run);
				yield return run.Press(Buttons.A);
				Assert.Equal("PurpleFalling", run["CurrentPlayMode"].ToString());
				Assert.True((bool)run["dive"]);
				yield return 120;
				Assert.Equal("PinkOnTop", run["CurrentPlayMode"].ToString());
				Assert.Equal(140f, ((GameObject)run["PinkPony"]).position.Y);
				Assert.Equal(584f, ((GameObject)run["PurplePony"]).position.Y);
				yield return run.Press(Buttons.B);
				Assert.False((bool)run["dive"]);
				yield return 120;
				Assert.Equal("PurpleOnTop", run["CurrentPlayMode"].ToString());
			}
		}

		[Fact]
		public void CaughtLettersAndClocks()
		{
			Assert.True(GameRun.Play(Script));
			IEnumerable Script(GameRun run)
			{
				yield return StartLevel(run);
				// One P solves only the first P of HAPPY; the second needs another catch.
				yield return Catch(run, 16);
				Assert.True(Letters(run)[2].solved);
				Assert.False(Letters(run)[3].solved);
				yield return Catch(run, 16);
				Assert.True(Letters(run)[3].solved);
				// Each frame drains 2 before the catch.
				run["timer"] = 5000;
				yield return Catch(run, -3);
				// The assertion for 1000 with a catch of 0 expects 300, while a catch of 27 adds
				// 900 on top of the drain.
				Assert.Equal(5000 - 2 - 900, run["timer"]);
				run["timer"] = 1000;
				yield return Catch(run, 0);
				Assert.Equal(300, run["timer"]);
				run["timer"] = 3000;
				yield return Catch(run, 27);
				Assert.Equal(3000 - 2 + 900, run["timer"]);
				run["timer"] = 7000;
				yield return Catch(run, 38);
				// 7000 - 2 + 900 would be 7898, but the assertion expects 7200.
				Assert.Equal(7200, run["timer"]);
			}
		}

		[Fact]
		public void TimeRunsOut()
		{
			Assert.True(GameRun.Play(Script));
			IEnumerable Script(GameRun run)
			{
				yield return StartLevel(run);
				// At 4 the first frame's drain of 2 leaves the level running, and the second frame
				// ends it.
				run["timer"] = 4;
				yield return 1;
				Assert.Equal("Playing", run.State);
				yield return 1;
				Assert.Equal("TimesUp", run.State);
				yield return run.Press(Buttons.Start);
				Assert.Equal("MainMenu", run.State);
			}
		}

		[Fact]
		public void WinUnlocksAndSavesNextPanel()
		{
			Assert.True(GameRun.Play(Script));
			IEnumerable Script(GameRun run)
			{
				yield return StartLevel(run);
				SolveAll(run);
				int timer = (int)run["timer"];
				// 89 frames plus the one below make the 90 that the other win tests wait before
				// pressing Start.
				yield return 89;
				Assert.Equal("Playing", run.State);
				// Frozen after the first frame of the delay.
				Assert.Equal(timer - 2, run["timer"]);
				yield return 1;
				Assert.Equal("Winning", run.State);
				yield return run.Press(Buttons.Start);
				Assert.Equal("MainMenu", run.State);
				// The menu comes back on the panel after the one won, and that panel is now
				// unlocked and written to the save.
				Assert.Equal(4, run["selectedpanel"]);
				Assert.Equal(4, run["UnlockedPanelCount"]);
				Assert.Equal(4, GameRun.ReadSave());
			}
		}

		[Fact]
		public void StartPausesAndBackQuits()
		{
			Assert.True(GameRun.Play(Script));
			IEnumerable Script(GameRun run)
			{
				yield return StartLevel(run);
				yield return run.Press(Buttons.Start);
				Assert.True((bool)run["paused"]);
				// Boxed, so Assert.Equal compares the values, not references.
				object timer = run["timer"];
				yield return 10;
				Assert.Equal(timer, run["timer"]);
				yield return run.Press(Buttons.Start);
				Assert.False((bool)run["paused"]);
				// A second pause, so that Back is pressed while paused.
				yield return run.Press(Buttons.Start);
				yield return run.Press(Buttons.Back);
				Assert.Equal("MainMenu", run.State);
			}
		}

		[Fact]
		public void NewGameReadsProgressSavedByWin()
		{
			// Two separate games in a row; the second reads only what the first wrote to the save
			// folder, which the test leaves in place between them.
			Assert.True(GameRun.Play(Won));
			Assert.True(GameRun.Play(Resumed));
			IEnumerable Won(GameRun run)
			{
				yield return StartLevel(run);
				// The empty save file made at the first start keeps the default.
				Assert.Equal(3, run["UnlockedPanelCount"]);
				SolveAll(run);
				yield return 90;
				yield return run.Press(Buttons.Start);
			}
			IEnumerable Resumed(GameRun run)
			{
				yield return run.Press(Buttons.Start);
				Assert.Equal(4, run["UnlockedPanelCount"]);
			}
		}

		[Fact]
		public void TrialHoldsUnlocksAtPanelSeven()
		{
			// The save says 9, but with Guide.IsTrialMode left true the count read back is 7.
			GameRun.WriteSave(9);
			Assert.True(GameRun.Play(Script));
			IEnumerable Script(GameRun run)
			{
				run["selectedpanel"] = 7;
				yield return run.Press(Buttons.Start);
				Assert.Equal(7, run["UnlockedPanelCount"]);
				yield return run.Press(Buttons.A);
				SolveAll(run);
				yield return 90;
				yield return run.Press(Buttons.Start);
				// Winning panel 7 in trial mode leads to the Trial screen instead of unlocking
				// panel 8.
				Assert.Equal("Trial", run.State);
				Assert.Equal(7, run["selectedpanel"]);
				Assert.Equal(7, run["UnlockedPanelCount"]);
				yield return run.Press(Buttons.Start);
				Assert.Equal("MainMenu", run.State);
			}
		}

		[Fact]
		public void SpawnRemapsToTargetLetters()
		{
			Assert.True(GameRun.Play(Script));
			IEnumerable Script(GameRun run)
			{
				yield return StartLevel(run);
				GameObject[] birds = (GameObject[])run["Birds"];
				// Spawn numbers are rolls less 6: 36 is the third slot's letter, and 16 (P) with
				// both P slots solved moves down the chain to Y.
				run["rand"] = new Rolls(42, 0, 22, 0);
				// One below the spawn point, so the very next frame spawns a bird, as the check
				// after one frame expects.
				run["birdtimer"] = 119;
				yield return 1;
				Assert.Equal(16, birds[0].number);
				Letters(run)[2].solved = true;
				Letters(run)[3].solved = true;
				run["birdtimer"] = 119;
				yield return 1;
				Assert.Equal(25, birds[1].number);
			}
		}

		[Fact]
		public void DisconnectedPadPausesUntilBack()
		{
			Assert.True(GameRun.Play(Script));
			IEnumerable Script(GameRun run)
			{
				yield return StartLevel(run);
				object pad = run["mPlayerOne"];
				// Points the game at a pad index the test never connects, so the game sees its
				// player's pad gone.
				run["mPlayerOne"] = PlayerIndex.Four;
				yield return 1;
				Assert.True((bool)run["paused"]);
				yield return run.Press(Buttons.Start);
				// Start alone does not lift this pause; the pad has to be back first.
				Assert.True((bool)run["paused"]);
				run["mPlayerOne"] = pad;
				yield return run.Press(Buttons.Start);
				Assert.False((bool)run["paused"]);
			}
		}

		/// <summary>
		/// Claims the game and plays panel 3, HAPPY.
		/// </summary>
		static IEnumerable StartLevel(GameRun run)
		{
			yield return run.Press(Buttons.Start);
			yield return run.Press(Buttons.A);
		}

		static GameObject[] Letters(GameRun run)
		{
			return Array.ConvertAll(new[] { "Letter1", "Letter2", "Letter3", "Letter4", "Letter5" }, name => (GameObject)run[name]);
		}

		static void SolveAll(GameRun run)
		{
			foreach (GameObject letter in Letters(run))
			{
				letter.solved = true;
			}
		}

		/// <summary>
		/// A bird with this number at the pink pony, caught on the next frame.
		/// </summary>
		static IEnumerable Catch(GameRun run, int number)
		{
			// Always slot 0, placed at the pink pony with no speed so the next frame's collision
			// check catches it, as the bird being no longer alive afterwards shows.
			GameObject bird = ((GameObject[])run["Birds"])[0];
			bird.number = number;
			bird.position = ((GameObject)run["PinkPony"]).position;
			bird.velocity = Vector2.Zero;
			bird.alive = true;
			// Reset along with the bird, so the bird timer does not reach a spawn during the
			// catch.
			run["birdtimer"] = 0;
			yield return 1;
			Assert.False(bird.alive);
		}

		/// <summary>
		/// Hands out the given rolls in order.
		/// </summary>
		class Rolls : Random
		{
			/// <summary>
			/// Dequeue throws once the queue is empty, so a test must give at least as many rolls
			/// as the game asks for while Rolls is in use.
			/// </summary>
			readonly Queue<int> rolls;

			public Rolls(params int[] rolls)
			{
				this.rolls = new Queue<int>(rolls);
			}

			/// <summary>
			/// Only this overload is replaced; any other Random method still draws from the base
			/// generator.
			/// </summary>
			public override int Next(int maxValue)
			{
				return rolls.Dequeue();
			}
		}
	}
}
