// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (the console's sign-in, marketplace and
// guide overlay), which MonoGame does not have. Not the real service: the game always runs as the
// unpaid trial, and there is no guide overlay.
namespace Microsoft.Xna.Framework.GamerServices
{
	public static class Guide
	{
		/// <summary>
		/// True (unpaid) on every start. Only a test's own call sets it otherwise.
		/// </summary>
		public static bool IsTrialMode { get; set; } = true;

		public static bool IsVisible
		{
			get { return false; }
		}
	}

	public class GamerServicesComponent : GameComponent
	{
		public GamerServicesComponent(Game game) : base(game)
		{
			Guide.IsTrialMode = true;
		}
	}
}
