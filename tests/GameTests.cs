using System.Collections;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Happy_Fun_Bounce.Tests
{
	public class GameTests
	{
		public GameTests()
		{
			GameRun.ClearSave();
		}

		[Fact]
		public void TitleScreenLoadsContentAndDraws()
		{
			Assert.True(GameRun.Play(Script, true));
			IEnumerable Script(GameRun run)
			{
				yield return 30;
				Assert.Equal("ControllerDetectScreen", run.State);
				// Every level's background and song.
				for (int panel = 3; panel < 20; panel++)
				{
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
				yield return run.Press(Buttons.Start);
				Assert.Equal("MainMenu", run.State);
				Assert.Equal(5, run["UnlockedPanelCount"]);
			}
		}
	}
}
