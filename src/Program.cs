namespace Happy_Fun_Bounce
{
	public static class Program
	{
		static void Main()
		{
			using (Game1 game = NewGame())
			{
				game.Run();
			}
		}

		/// <summary>
		/// Game1 with the controller stand-in beside it. Tests start the game through this too.
		/// </summary>
		public static Game1 NewGame()
		{
			Game1 game = new Game1();
			game.Components.Add(new VirtualController(game));
			return game;
		}
	}
}
