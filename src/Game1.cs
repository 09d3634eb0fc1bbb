/*
 * Runs a single-player XNA word game as a screen-state machine: Update first turns the chosen
 * gamepad's state into per-update edge flags, then runs the handler for the current ScreenState,
 * and Draw renders only that state's screen. From the title screen the player picks a pad, scrolls
 * a carousel of twenty menu panels and starts a level, which loads a background, a five-letter
 * target word and a song. During play two ponies take turns dropping onto a see-saw to launch each
 * other upward, catching flying symbols that either solve word letters or add or remove countdown
 * time. Pressing Start after a win unlocks the next panel, whose index is saved as one integer in
 * isolated storage and read back once, when a pad is first chosen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.IO;
using System.IO.IsolatedStorage;

namespace Happy_Fun_Bounce
{
	/// <summary>
	/// This is the main type for your game
	/// </summary>
	public class Game1 : Microsoft.Xna.Framework.Game
	{
		//Structural stuff
		GraphicsDeviceManager graphics;
		SpriteBatch spriteBatch;
		/// <summary>
		/// Indexed by panel number: 0 exits, 1 shows credits, 2 shows instructions, and 3 to 19
		/// each start a level whose content RunLoading picks by the same index. The size comes from
		/// a constant declared further down, which C# allows in a field initializer.
		/// </summary>
		GameObject[] MenuPanel = new GameObject[menupanelcount];
		/// <summary>
		/// Drives both Update and Draw. previousMenuState holds the state seen at the start of the
		/// last Update, so Update can spot the update on which the main menu is entered.
		/// </summary>
		ScreenState MenuState = ScreenState.ControllerDetectScreen;
		ScreenState previousMenuState = ScreenState.ControllerDetectScreen;
		
		//Game objects, music, etc.
		Song GameMusic;
		/// <summary>
		/// The pad whose Start press was seen first on the title screen; CheckButtons reads only
		/// this pad from then on.
		/// </summary>
		PlayerIndex mPlayerOne = PlayerIndex.One;
		/// <summary>
		/// CheckButtons shifts current into previous each update, and every Pushed flag compares
		/// the two so it is true only on the update a button goes down.
		/// </summary>
		GamePadState currentGamePadState;
		GamePadState previousGamePadState;
		/// <summary>
		/// Which pony rests at the top waiting for the drop, or which one is falling; UpdatePonies
		/// moves between the four values.
		/// </summary>
		PlayMode CurrentPlayMode = PlayMode.PurpleOnTop;
		SoundEffect Beep;
		SoundEffect Boing;
		SoundEffect Score;
		SoundEffect Yucky;
		SoundEffect Victory;
		SoundEffect Defeat;
		const int menupanelcount = 20;
		const int maxbirds = 8;
		/// <summary>
		/// Bird spawn period: UpdateBirds counts birdtimer from 0 to 121 and spawns when it equals
		/// 120, so spawns come once every 122 updates.
		/// </summary>
		const int maxbirdtimer = 120;
		/// <summary>
		/// Carousel scroll offset in pixels and the offset it is heading for. RunMainMenu moves
		/// panelposition 20 pixels per update toward desiredpanelposition, 560 pixels per panel, so
		/// one step takes 28 updates; shoulder buttons are ignored until the two match.
		/// </summary>
		int panelposition = 0;
		int desiredpanelposition = 0;
		/// <summary>
		/// Starts at 3, the first level panel; RunWinning advances it after each win.
		/// </summary>
		int selectedpanel = 3;
		/// <summary>
		/// Speed of the falling pony in pixels per update; UpdatePonies resets it to 1 on each drop
		/// and multiplies it by gravity every update, so it runs 1, 1.05, 1.1025 and so on.
		/// </summary>
		float ponyspeed = 0f;
		float gravity = 1.05f;
		/// <summary>
		/// Countdown set to 7200 by RunLoading and lowered by 2 each update, giving 3600 updates to
		/// finish; clock birds add or take 900, and the HUD bar is timer / 33 pixels wide.
		/// </summary>
		int timer = 0;
		int birdtimer = 0;
		/// <summary>
		/// Counts updates after all five letters are solved; at 90 RunPlaying switches to Winning,
		/// and while it is non-zero UpdateTimer stops the countdown.
		/// </summary>
		int windelay = 0;
		/// <summary>
		/// Highest panel index that can be played; panels above it get the Locked overlay. Starts
		/// at 3, is replaced by the saved value in load, and is capped at 7 each update in trial
		/// mode.
		/// </summary>
		int UnlockedPanelCount = 3;
		/// <summary>
		/// Fixed pool of flying symbols reused through their alive flag, so at most maxbirds are on
		/// screen at once.
		/// </summary>
		GameObject[] Birds = new GameObject[maxbirds];
		/// <summary>
		/// The five HUD slots of the target word. RunLoading sets each slot's number to its
		/// letter's alphabet position (A = 1) and its sprite to that letter; a caught bird with the
		/// same number solves the slot.
		/// </summary>
		GameObject Letter1;
		GameObject Letter2;
		GameObject Letter3;
		GameObject Letter4;
		GameObject Letter5;
		/// <summary>
		/// Its rotation is kept within plus or minus 0.18 radians by the clamps in UpdatePonies.
		/// </summary>
		GameObject SeeSaw;
		GameObject PurplePony;
		GameObject PinkPony;
		/// <summary>
		/// Set by A and cleared by B while a pony is on top; when true, an airborne pony spins in
		/// proportion to its height below the top.
		/// </summary>
		bool dive = false;
		bool paused = false;
		/// <summary>
		/// Set at level start so a landing in the first few updates plays no boing; AddSounds
		/// clears it once timer drops below 7195.
		/// </summary>
		bool boingsafety = false;
		/// <summary>
		/// Makes the save file be read only the first time a pad is chosen, so returning to the
		/// title screen does not reload it.
		/// </summary>
		bool AlreadyLoaded = false;
		bool devicechosen = false;
		Color white = Color.White;
		/// <summary>
		/// 1280x720: used as the back-buffer size and as the destination rectangle for full-screen
		/// images.
		/// </summary>
		Rectangle screen = new Rectangle(0,0,1280,720);
		Random rand = new Random();
		/// <summary>
		/// Bird sprites are looked up as Symbol[number + 6], so bird numbers -6 to 0 show sad
		/// clocks, 1 to 26 show A to Z, and 27 to 38 show happy clocks.
		/// </summary>
		static Texture2D[] Symbol = new Texture2D[45];//0-6 are sad clocks. 7-32 are letters in alphabet. 33-44 are happy clocks.

		//Controller things
		bool APushed = false;
		/// <summary>
		/// Each Pushed flag is true only on the single update where its button changed from
		/// released to pressed, so a held button acts once.
		/// </summary>
		bool BPushed = false;
		bool XPushed = false;
		bool YPushed = false;
		bool LBPushed = false;
		bool RBPushed = false;
		bool BackPushed = false;
		bool StartPushed = false;
		bool DownPushed = false;
		bool UpPushed = false;
		bool RightPushed = false;
		bool LeftPushed = false;
		bool RightStickPushed = false;
		bool LeftStickPushed = false;
		/// <summary>
		/// Each Held flag is true on every update its button is down.
		/// </summary>
		bool AHeld = false;
		bool BHeld = false;
		bool XHeld = false;
		bool YHeld = false;
		bool LBHeld = false;
		bool RBHeld = false;
		bool BackHeld = false;
		bool StartHeld = false;
		bool DownHeld = false;
		bool UpHeld = false;
		bool RightHeld = false;
		bool LeftHeld = false;
		bool RightStickHeld = false;
		bool LeftStickHeld = false;
		/// <summary>
		/// Menu direction flags fire on a D-pad press edge or when the left stick first crosses 0.3
		/// in that direction; MenuBack fires on a B or Back edge.
		/// </summary>
		bool MenuUp = false;
		bool MenuDown = false;
		bool MenuBack = false;
		bool MenuRight =  false;
		bool MenuLeft = false;

		//Graphics
		Texture2D TitleScreen;
		Texture2D MainMenuBackground;
		Texture2D TitleSafeOverlay;
		Texture2D GameBackground;
		Texture2D Rainbow;
		Texture2D Cloud;
		Texture2D HUD;
		Texture2D RedBar;
		Texture2D TimesUpBackground;
		Texture2D WinScreen;
		Texture2D GraySquare;
		Texture2D PauseMenu;
		Texture2D Instructions;
		Texture2D LetterOverlay;
		Texture2D Locked;
		Texture2D Credits;
		Texture2D TrialModeImage;

		/// <summary>
		/// The OnTop modes wait for A or B to drop the top pony; the Falling modes run the see-saw
		/// until the launched pony reaches the top at Y = 140.
		/// </summary>
		private enum PlayMode
		{
			PinkFalling, PinkOnTop, PurpleFalling, PurpleOnTop
		}

		/// <summary>
		/// Each value has its own block in Update and in Draw; Loading lasts a single update
		/// because RunLoading ends by switching to Playing.
		/// </summary>
		private enum ScreenState
		{
			ControllerDetectScreen, MainMenu, Loading, Playing, TimesUp, Winning, Instructions, Credits, Trial
		}

		/// <summary>
		/// Sets a 1280x720 back buffer and adds the gamer services component, which the Guide calls
		/// in Update, RunWinning and AllowPause rely on.
		/// </summary>
		public Game1()
		{
			graphics = new GraphicsDeviceManager(this);
			Content.RootDirectory = "Content";
			graphics.PreferredBackBufferWidth = screen.Width;
			graphics.PreferredBackBufferHeight = screen.Height;

			Components.Add(new GamerServicesComponent(this));
		}

		/// <summary>
		/// Allows the game to perform any initialization it needs to before starting to run.
		/// This is where it can query for any required services and load any non-graphic
		/// related content.  Calling base.Initialize will enumerate through any components
		/// and initialize them as well.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
		}

		/// <summary>
		/// LoadContent will be called once per game and is the place to load
		/// all of your content.
		/// </summary>
		protected override void LoadContent()
		{
			// Create a new SpriteBatch, which can be used to draw textures.
			spriteBatch = new SpriteBatch(GraphicsDevice);
			// These assets load once; RunLoading later replaces GameBackground, the letter sprites
			// and GameMusic for each level.
			Beep = Content.Load<SoundEffect>("Beep");
			TitleScreen = Content.Load<Texture2D>("TitleScreen");
			MainMenuBackground = Content.Load<Texture2D>("MainMenuBackground");
			TitleSafeOverlay = Content.Load<Texture2D>("TitleSafeOverlay");
			GameBackground = Content.Load<Texture2D>("Beach");
			Rainbow = Content.Load<Texture2D>("Rainbow");
			Cloud = Content.Load<Texture2D>("Cloud");
			HUD = Content.Load<Texture2D>("HUD");
			RedBar = Content.Load<Texture2D>("RedBar");
			TimesUpBackground = Content.Load<Texture2D>("TimesUpScreen");
			WinScreen = Content.Load<Texture2D>("WinScreen");
			GraySquare = Content.Load<Texture2D>("GraySquare");
			PauseMenu = Content.Load<Texture2D>("PauseMenu");
			Instructions = Content.Load<Texture2D>("Instructions");
			LetterOverlay = Content.Load<Texture2D>("LetterOverlay");
			Locked = Content.Load<Texture2D>("Locked");
			Credits = Content.Load<Texture2D>("Credits");
			TrialModeImage = Content.Load<Texture2D>("TrialModeImage");
			// Ponies and the see-saw are GameObjects so Draw can rotate them about their centers.
			SeeSaw = new GameObject(Content.Load<Texture2D>("See Saw 2"));
			PurplePony = new GameObject(Content.Load<Texture2D>("Purple Pony Normal"));
			PinkPony = new GameObject(Content.Load<Texture2D>("Pink Pony Normal"));
			// The letter slots start with the A texture; RunLoading gives them the real word
			// letters before play.
			Letter1 = new GameObject(Content.Load<Texture2D>("A"));
			Letter2 = new GameObject(Content.Load<Texture2D>("A"));
			Letter3 = new GameObject(Content.Load<Texture2D>("A"));
			Letter4 = new GameObject(Content.Load<Texture2D>("A"));
			Letter5 = new GameObject(Content.Load<Texture2D>("A"));
			GameMusic = Content.Load<Song>("Three Drops");
			Boing = Content.Load<SoundEffect>("Boing");
			Score = Content.Load<SoundEffect>("Cha Ching");
			Yucky = Content.Load<SoundEffect>("Yucky");
			Victory = Content.Load<SoundEffect>("victory");
			Defeat = Content.Load<SoundEffect>("Defeat");
			// Level songs loop; RunLoading resets the volume to 0.8 before picking a level, since
			// two levels set their own.
			MediaPlayer.IsRepeating = true;
			MediaPlayer.Volume = 0.8f;

			// Bird sprites are placeholders too; UpdateBirds assigns a Symbol texture at each
			// spawn.
			for (int i=0; i < maxbirds; i++)
			{
				Birds[i] = new GameObject(Content.Load<Texture2D>("A"));
			}

			for (int i = 0; i < menupanelcount; i++)
			{
				MenuPanel[i] = new GameObject(Content.Load<Texture2D>("PlaceHolderPanel"));
				// Panel i sits at x = -1220 + 560i, which puts panel 3, the initial selectedpanel,
				// at x = 460, the same layout Update rebuilds when the menu is entered.
				MenuPanel[i].position = new Vector2(-1220 + 560 * i, 200);
			}
			// Every index from 0 to 19 gets its own texture; a level panel's image has to match
			// the RunLoading branch with the same index.
			MenuPanel[0].sprite = Content.Load<Texture2D>("ExitGamePanel");
			MenuPanel[1].sprite = Content.Load<Texture2D>("CreditsPanel");
			MenuPanel[2].sprite = Content.Load<Texture2D>("HowToPlayPanel");
			MenuPanel[14].sprite = Content.Load<Texture2D>("Beach2");
			MenuPanel[3].sprite = Content.Load<Texture2D>("Happy");
			MenuPanel[5].sprite = Content.Load<Texture2D>("FrostPanel");
			MenuPanel[6].sprite = Content.Load<Texture2D>("EgyptPanel");
			MenuPanel[7].sprite = Content.Load<Texture2D>("SpacePanel");
			MenuPanel[8].sprite = Content.Load<Texture2D>("TreesPanel");
			MenuPanel[9].sprite = Content.Load<Texture2D>("TrainPanel");
			MenuPanel[10].sprite = Content.Load<Texture2D>("CreekPanel");
			MenuPanel[11].sprite = Content.Load<Texture2D>("RidesPanel");
			MenuPanel[12].sprite = Content.Load<Texture2D>("HousePanel");
			MenuPanel[13].sprite = Content.Load<Texture2D>("BloomPanel");
			MenuPanel[4].sprite = Content.Load<Texture2D>("ShorePanel");
			MenuPanel[15].sprite = Content.Load<Texture2D>("HillsPanel");
			MenuPanel[19].sprite = Content.Load<Texture2D>("EarthPanel");
			MenuPanel[17].sprite = Content.Load<Texture2D>("CloudPanel");
			MenuPanel[18].sprite = Content.Load<Texture2D>("RoadsPanel");
			MenuPanel[16].sprite = Content.Load<Texture2D>("GreenPanel");

			// Every slot in each clock range gets the same asset, so all sad birds look alike and
			// all happy birds look alike.
			for (int i = 0; i < 7; i++)
			{
				Symbol[i] = Content.Load<Texture2D>("Sad Clock");
			}
			for (int i = 33; i < 45; i++)
			{
				Symbol[i] = Content.Load<Texture2D>("HappyClock");
			}
			Symbol[7] = Content.Load<Texture2D>("A");
			Symbol[8] = Content.Load<Texture2D>("B");
			Symbol[9] = Content.Load<Texture2D>("C");
			Symbol[10] = Content.Load<Texture2D>("D");
			Symbol[11] = Content.Load<Texture2D>("E");
			Symbol[12] = Content.Load<Texture2D>("F");
			Symbol[13] = Content.Load<Texture2D>("G");
			Symbol[14] = Content.Load<Texture2D>("H");
			Symbol[15] = Content.Load<Texture2D>("I");
			Symbol[16] = Content.Load<Texture2D>("J");
			Symbol[17] = Content.Load<Texture2D>("K");
			Symbol[18] = Content.Load<Texture2D>("L");
			Symbol[19] = Content.Load<Texture2D>("M");
			Symbol[20] = Content.Load<Texture2D>("N");
			Symbol[21] = Content.Load<Texture2D>("O");
			Symbol[22] = Content.Load<Texture2D>("P");
			Symbol[23] = Content.Load<Texture2D>("Q");
			Symbol[24] = Content.Load<Texture2D>("R");
			Symbol[25] = Content.Load<Texture2D>("S");
			Symbol[26] = Content.Load<Texture2D>("T");
			Symbol[27] = Content.Load<Texture2D>("U");
			Symbol[28] = Content.Load<Texture2D>("V");
			Symbol[29] = Content.Load<Texture2D>("W");
			Symbol[30] = Content.Load<Texture2D>("X");
			Symbol[31] = Content.Load<Texture2D>("Y");
			Symbol[32] = Content.Load<Texture2D>("Z");
		}

		/// <summary>
		/// UnloadContent will be called once per game and is the place to unload
		/// all content.
		/// </summary>
		protected override void UnloadContent()
		{
		}

		/// <summary>
		/// Allows the game to run logic such as updating the world,
		/// checking for collisions, gathering input, and playing audio.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Update(GameTime gameTime)
		{
			// Runs first so every state handler in this update sees the same fresh edge flags.
			CheckButtons();

			//Run the trial version of the game.
			if(Guide.IsTrialMode)
			{
				// In trial mode the unlock count is held at 7, so panels 8 and above stay locked
				// whatever value was loaded.
				if(UnlockedPanelCount > 7)
				{
					UnlockedPanelCount = 7;
				}
			}

			//If the menu has been exited, realign it.
			if (MenuState == ScreenState.MainMenu && previousMenuState != ScreenState.MainMenu)
			{
				// On the first update back in the main menu, panels are snapped so the selected
				// one sits at x = 460; with selectedpanel 5, panel 5 lands at 460 and panel 6 at
				// 1020. Both offsets are set equal so no scroll animation runs.
				panelposition = (selectedpanel-1) * 560;
				desiredpanelposition = (selectedpanel-1) * 560;
				for (int i = 0; i < menupanelcount; i++)
				{
					MenuPanel[i].position = new Vector2(460 + -560 * selectedpanel + 560 * i, 200);
				}
			}
			// Recorded before the handlers run, so a state change made below counts as an entry on
			// the next update.
			previousMenuState = MenuState;

			// These are separate ifs, not else-ifs: when a handler changes MenuState, later blocks
			// run in the same update. Choosing a level runs RunMainMenu, RunLoading and RunPlaying
			// all in one update.
			if (MenuState == ScreenState.ControllerDetectScreen)
			{
				RunControllerDetect();
			}

			if (MenuState == ScreenState.MainMenu)	//Allows you to choose a house to play in.
			{
				RunMainMenu();
			}

			if (MenuState == ScreenState.Loading)
			{
				RunLoading();
			}

			if (MenuState == ScreenState.Playing)
			{
				RunPlaying();
			}
			else
			{
				// Every state except Playing stops the music and clears pause each update, so
				// leaving play by any path silences the song.
				MediaPlayer.Stop();
				paused = false;
			}

			if (MenuState == ScreenState.TimesUp)
			{
				RunTimesUp();
			}

			if (MenuState == ScreenState.Instructions)
			{
				// Instructions and Credits return to the menu on a B or Back edge; the Trial
				// screen returns on Start.
				if (BPushed || BackPushed)
				{
					MenuState = ScreenState.MainMenu;
				}
			}

			if (MenuState == ScreenState.Credits)
			{
				if (BPushed || BackPushed)
				{
					MenuState = ScreenState.MainMenu;
				}
			}

			if (MenuState == ScreenState.Trial)
			{
				if (StartPushed)
				{
					MenuState = ScreenState.MainMenu;
				}
			}

			if (MenuState == ScreenState.Winning)
			{
				RunWinning();
			}
			

			base.Update(gameTime);
		}


		/// <summary>
		/// Draws only the current state's screen inside one sprite batch; within a state, later
		/// draws sit on top of earlier ones.
		/// </summary>
		protected override void Draw(GameTime gameTime)
		{
			GraphicsDevice.Clear(Color.CornflowerBlue);

			spriteBatch.Begin();
			
			if (MenuState == ScreenState.ControllerDetectScreen)
			{
				spriteBatch.Draw(TitleScreen, screen, white);
			}

			if (MenuState == ScreenState.MainMenu)
			{
				spriteBatch.Draw(MainMenuBackground, screen, white);
				for (int i=0; i < menupanelcount; i++)
				{
					spriteBatch.Draw(MenuPanel[i].sprite, MenuPanel[i].position, MenuPanel[i].color);
					// Panels above UnlockedPanelCount get the Locked image, the same bound
					// RunMainMenu uses to refuse a level.
					if(i > UnlockedPanelCount)
					{
						spriteBatch.Draw(Locked, MenuPanel[i].position, MenuPanel[i].color);
					}
				}
			}

			if (MenuState == ScreenState.Playing)
			{
				spriteBatch.Draw(GameBackground, screen, white);
				// HUD letter slots are 64 pixels wide and 69 apart, starting at x = 470.
				spriteBatch.Draw(HUD, new Rectangle(460,60,360,169), white);
				spriteBatch.Draw(Letter1.sprite, new Rectangle(470,150,64,64), Letter1.color);
				spriteBatch.Draw(Letter2.sprite, new Rectangle(539,150,64,64), Letter2.color);
				spriteBatch.Draw(Letter3.sprite, new Rectangle(608,150,64,64), Letter3.color);
				spriteBatch.Draw(Letter4.sprite, new Rectangle(677,150,64,64), Letter4.color);
				spriteBatch.Draw(Letter5.sprite, new Rectangle(746,150,64,64), Letter5.color);
				// A gray square hides each letter until a matching bird is caught.
				if(!Letter1.solved)
				{
					spriteBatch.Draw(GraySquare, new Rectangle(470, 150, 64, 64),white);
				}
				if(!Letter2.solved)
				{
					spriteBatch.Draw(GraySquare, new Rectangle(539, 150, 64, 64),white);
				}
				if(!Letter3.solved)
				{
					spriteBatch.Draw(GraySquare, new Rectangle(608, 150, 64, 64),white);
				}
				if(!Letter4.solved)
				{
					spriteBatch.Draw(GraySquare, new Rectangle(677, 150, 64, 64),white);
				}
				if(!Letter5.solved)
				{
					spriteBatch.Draw(GraySquare, new Rectangle(746, 150, 64, 64),white);
				}
				// Bar width follows the countdown: 7200 / 33 gives 218 pixels when full, and 300 /
				// 33 gives 9 at the floor a sad clock can push it to.
				spriteBatch.Draw(RedBar, new Rectangle(535, 108, timer / 33, 28), white);
				spriteBatch.Draw(Rainbow, new Rectangle(490, 590, 300, 150), white);
				// The see-saw is stretched to 870x54 around (640, 585) and rotated about its
				// texture center.
				spriteBatch.Draw(SeeSaw.sprite, new Rectangle(640, 585, 870, 54), null, white, SeeSaw.rotation, new Vector2(SeeSaw.sprite.Width / 2, SeeSaw.sprite.Height / 2), SpriteEffects.None, 0);
				foreach(GameObject item in Birds)
				{
					if(item.alive)
					{
						// Only letter birds (numbers 1 to 26) get LetterOverlay, drawn first so
						// the letter shows on top of it.
						if(item.number > 0 && item.number < 27)
						{
							DrawGameObjectOverlay(item,LetterOverlay);
						}
						DrawGameObject(item);
					}
				}
				DrawGameObject(PurplePony);
				DrawGameObject(PinkPony);
				// Clouds are drawn after the ponies, so they cover anything passing behind them.
				spriteBatch.Draw(Cloud, new Rectangle(205, 130, 163, 125), white);
				spriteBatch.Draw(Cloud, new Rectangle(922, 130, 163, 125), white);

				if(paused)
				{
					// The pause panel is drawn over the frozen scene, which keeps its last
					// positions because RunPlaying skips its updates while paused.
					spriteBatch.Draw(PauseMenu, new Rectangle(440,235,400,250), white);
				}
			}

			if (MenuState == ScreenState.TimesUp)
			{
				spriteBatch.Draw(TimesUpBackground, screen, white);
			}

			if (MenuState == ScreenState.Instructions)
			{
				spriteBatch.Draw(Instructions, screen, white);
			}

			if (MenuState == ScreenState.Trial)
			{
				spriteBatch.Draw(TrialModeImage, screen, white);
			}

			if (MenuState == ScreenState.Credits)
			{
				spriteBatch.Draw(Credits, screen, white);
			}

			if (MenuState == ScreenState.Winning)
			{
				spriteBatch.Draw(WinScreen, screen, white);
			}

			spriteBatch.End();
			base.Draw(gameTime);
		}

		/// <summary>
		/// Polls all four pads and takes the first one with Start down as the player's pad; it
		/// reads raw state, because the edge flags come only from mPlayerOne.
		/// </summary>
		void RunControllerDetect()
		{
			for (int i = 0; i < 4; i++)
			{
				GamePadState cState = GamePad.GetState((PlayerIndex)i);
				if (cState.Buttons.Start == ButtonState.Pressed)
				{
					if (!AlreadyLoaded)
					{
						// Reads the saved unlock count before the menu is first shown.
						load();
					}
					mPlayerOne = (PlayerIndex)i;
					MenuState = ScreenState.MainMenu;
					// Clearing APushed keeps this update's A edge from also triggering a panel in
					// RunMainMenu, which runs later in the same update.
					BeepClear();
					return;
				}
			}
		}

		void RunMainMenu()	//Allows you to choose a house to play in.
		{
			//I used "&&" statements a lot because I need them checked in a particular order.
			if (BackPushed)
			{
				// Back returns to the title screen, where a pad has to be chosen again.
				MenuState = ScreenState.ControllerDetectScreen;
			}
			// Shoulder buttons move the selection one panel only when the carousel is at rest. RB
			// lowers the target offset by 560 so the panels slide left and bring the next one to
			// the middle; the index stays within 0 to 19.
			if (RBPushed && selectedpanel < menupanelcount - 1 && panelposition == desiredpanelposition)
			{
				selectedpanel++;
				desiredpanelposition -= 560;
			}
			if (LBPushed && selectedpanel > 0 && panelposition == desiredpanelposition)
			{
				selectedpanel--;
				desiredpanelposition += 560;
			}

			// Every panel is dimmed and only the selected one is drawn at full color.
			for (int i = 0; i < menupanelcount; i++)
			{
				MenuPanel[i].color = Color.Gray;
			}
			MenuPanel[selectedpanel].color = Color.White;

			// Slides all panels 20 pixels per update toward the target; since 560 is a multiple of
			// 20, the offsets meet exactly and the shoulder buttons come back.
			if (panelposition < desiredpanelposition)
			{
				foreach (GameObject item in MenuPanel)
				{
					item.position += new Vector2(20, 0);
				}
				panelposition += 20;
			}
			if (panelposition > desiredpanelposition)
			{
				foreach (GameObject item in MenuPanel)
				{
					item.position += new Vector2(-20, 0);
				}
				panelposition -= 20;
			}

			if(selectedpanel == 0 && APushed)	//Exit
			{
				this.Exit();
			}

			if (selectedpanel == 1 && APushed)
			{
				MenuState = ScreenState.Credits;
			}

			if (selectedpanel == 2 && APushed)
			{
				MenuState = ScreenState.Instructions;
			}

			// A level starts only for panels 3 up to UnlockedPanelCount. APushed is cleared
			// because RunPlaying runs later in this same update and would otherwise read the press
			// as a drop.
			if (selectedpanel > 2 && APushed && selectedpanel <= UnlockedPanelCount)	//Built-in Houses, Make sure selectedpanel is greater than the built-in homes!
			{
				MenuState = ScreenState.Loading;
				APushed = false;
			}


		}

		/// <summary>
		/// Configures the level for selectedpanel, then resets all play state and switches to
		/// Playing in the same call. Each branch sets the background, the five letter numbers and
		/// sprites and a song; the numbers are alphabet positions, so panel 3 spells H, A, P, P, Y
		/// as 8, 1, 16, 16, 25.
		/// </summary>
		void RunLoading()
		{
			// Reset first because panels 6 and 19 set their own volume.
			MediaPlayer.Volume = 0.8f;
			if (selectedpanel == 14)
			{
				GameBackground = Content.Load<Texture2D>("Beach");
				Letter1.number = 2;
				Letter2.number = 5;
				Letter3.number = 1;
				Letter4.number = 3;
				Letter5.number = 8;
				Letter1.sprite = Content.Load<Texture2D>("B");
				Letter2.sprite = Content.Load<Texture2D>("E");
				Letter3.sprite = Content.Load<Texture2D>("A");
				Letter4.sprite = Content.Load<Texture2D>("C");
				Letter5.sprite = Content.Load<Texture2D>("H");
				GameMusic = Content.Load<Song>("Three Drops");
				MediaPlayer.Play(GameMusic);
			}
			if (selectedpanel == 3)
			{
				GameBackground = Content.Load<Texture2D>("Background1");
				Letter1.number = 8;
				Letter2.number = 1;
				Letter3.number = 16;
				// Two slots may share a number; UpdateExistingBirds solves only the first unsolved
				// match per bird, so this word needs two P birds.
				Letter4.number = 16;
				Letter5.number = 25;
				Letter1.sprite = Content.Load<Texture2D>("H");
				Letter2.sprite = Content.Load<Texture2D>("A");
				Letter3.sprite = Content.Load<Texture2D>("P");
				Letter4.sprite = Content.Load<Texture2D>("P");
				Letter5.sprite = Content.Load<Texture2D>("Y");
				GameMusic = Content.Load<Song>("Climb To Elara");
				MediaPlayer.Play(GameMusic);
			}
			if (selectedpanel == 5)
			{
				GameBackground = Content.Load<Texture2D>("Frost");
				Letter1.number = 6;
				Letter2.number = 18;
				Letter3.number = 15;
				Letter4.number = 19;
				Letter5.number = 20;
				Letter1.sprite = Content.Load<Texture2D>("F");
				Letter2.sprite = Content.Load<Texture2D>("R");
				Letter3.sprite = Content.Load<Texture2D>("O");
				Letter4.sprite = Content.Load<Texture2D>("S");
				Letter5.sprite = Content.Load<Texture2D>("T");
				GameMusic = Content.Load<Song>("Remember How It Started");
				MediaPlayer.Play(GameMusic);
			}
			if (selectedpanel == 6)
			{
				GameBackground = Content.Load<Texture2D>("Egypt");
				Letter1.number = 5;
				Letter2.number = 7;
				Letter3.number = 25;
				Letter4.number = 16;
				Letter5.number = 20;
				Letter1.sprite = Content.Load<Texture2D>("E");
				Letter2.sprite = Content.Load<Texture2D>("G");
				Letter3.sprite = Content.Load<Texture2D>("Y");
				Letter4.sprite = Content.Load<Texture2D>("P");
				Letter5.sprite = Content.Load<Texture2D>("T");
				GameMusic = Content.Load<Song>("Spectrum Of Elements");
				MediaPlayer.Volume = 0.9f;
				MediaPlayer.Play(GameMusic);
			}
			if (selectedpanel == 7)
			{
				GameBackground = Content.Load<Texture2D>("Space");
				Letter1.number = 19;
				Letter2.number = 16;
				Letter3.number = 1;
				Letter4.number = 3;
				Letter5.number = 5;
				Letter1.sprite = Content.Load<Texture2D>("S");
				Letter2.sprite = Content.Load<Texture2D>("P");
				Letter3.sprite = Content.Load<Texture2D>("A");
				Letter4.sprite = Content.Load<Texture2D>("C");
				Letter5.sprite = Content.Load<Texture2D>("E");
				GameMusic = Content.Load<Song>("Magic Ghost");
				MediaPlayer.Play(GameMusic);
			}
			if (selectedpanel == 8)
			{
				GameBackground = Content.Load<Texture2D>("Trees");
				Letter1.number = 20;
				Letter2.number = 18;
				Letter3.number = 5;
				Letter4.number = 5;
				Letter5.number = 19;
				Letter1.sprite = Content.Load<Texture2D>("T");
				Letter2.sprite = Content.Load<Texture2D>("R");
				Letter3.sprite = Content.Load<Texture2D>("E");
				Letter4.sprite = Content.Load<Texture2D>("E");
				Letter5.sprite = Content.Load<Texture2D>("S");
				GameMusic = Content.Load<Song>("Im Gonna Go");
				MediaPlayer.Play(GameMusic);
			}
			if (selectedpanel == 9)
			{
				GameBackground = Content.Load<Texture2D>("Train");
				Letter1.number = 20;
				Letter2.number = 18;
				Letter3.number = 1;
				Letter4.number = 9;
				Letter5.number = 14;
				Letter1.sprite = Content.Load<Texture2D>("T");
				Letter2.sprite = Content.Load<Texture2D>("R");
				Letter3.sprite = Content.Load<Texture2D>("A");
				Letter4.sprite = Content.Load<Texture2D>("I");
				Letter5.sprite = Content.Load<Texture2D>("N");
				GameMusic = Content.Load<Song>("7Skies");
				MediaPlayer.Play(GameMusic);
			}
			if (selectedpanel == 10)
			{
				GameBackground = Content.Load<Texture2D>("Creek");
				Letter1.number = 3;
				Letter2.number = 18;
				Letter3.number = 5;
				Letter4.number = 5;
				Letter5.number = 11;
				Letter1.sprite = Content.Load<Texture2D>("C");
				Letter2.sprite = Content.Load<Texture2D>("R");
				Letter3.sprite = Content.Load<Texture2D>("E");
				Letter4.sprite = Content.Load<Texture2D>("E");
				Letter5.sprite = Content.Load<Texture2D>("K");
				GameMusic = Content.Load<Song>("Wait For Dawn");
				MediaPlayer.Play(GameMusic);
			}
			if (selectedpanel == 11)
			{
				GameBackground = Content.Load<Texture2D>("Rides");
				Letter1.number = 18;
				Letter2.number = 9;
				Letter3.number = 4;
				Letter4.number = 5;
				Letter5.number = 19;
				Letter1.sprite = Content.Load<Texture2D>("R");
				Letter2.sprite = Content.Load<Texture2D>("I");
				Letter3.sprite = Content.Load<Texture2D>("D");
				Letter4.sprite = Content.Load<Texture2D>("E");
				Letter5.sprite = Content.Load<Texture2D>("S");
				GameMusic = Content.Load<Song>("Junk Ship Gold");
				MediaPlayer.Play(GameMusic);
			}
			if (selectedpanel == 12)
			{
				GameBackground = Content.Load<Texture2D>("House");
				Letter1.number = 8;
				Letter2.number = 15;
				Letter3.number = 21;
				Letter4.number = 19;
				Letter5.number = 5;
				Letter1.sprite = Content.Load<Texture2D>("H");
				Letter2.sprite = Content.Load<Texture2D>("O");
				Letter3.sprite = Content.Load<Texture2D>("U");
				Letter4.sprite = Content.Load<Texture2D>("S");
				Letter5.sprite = Content.Load<Texture2D>("E");
				GameMusic = Content.Load<Song>("Everything Begins");
				MediaPlayer.Play(GameMusic);
			}
			if (selectedpanel == 13)
			{
				GameBackground = Content.Load<Texture2D>("Bloom");
				Letter1.number = 2;
				Letter2.number = 12;
				Letter3.number = 15;
				Letter4.number = 15;
				Letter5.number = 13;
				Letter1.sprite = Content.Load<Texture2D>("B");
				Letter2.sprite = Content.Load<Texture2D>("L");
				Letter3.sprite = Content.Load<Texture2D>("O");
				Letter4.sprite = Content.Load<Texture2D>("O");
				Letter5.sprite = Content.Load<Texture2D>("M");
				GameMusic = Content.Load<Song>("I Love You Great Spirit");
				MediaPlayer.Play(GameMusic);
			}
			if (selectedpanel == 4)
			{
				GameBackground = Content.Load<Texture2D>("Shore");
				Letter1.number = 19;
				Letter2.number = 8;
				Letter3.number = 15;
				Letter4.number = 18;
				Letter5.number = 5;
				Letter1.sprite = Content.Load<Texture2D>("S");
				Letter2.sprite = Content.Load<Texture2D>("H");
				Letter3.sprite = Content.Load<Texture2D>("O");
				Letter4.sprite = Content.Load<Texture2D>("R");
				Letter5.sprite = Content.Load<Texture2D>("E");
				GameMusic = Content.Load<Song>("En La Brisa");
				MediaPlayer.Play(GameMusic);
			}
			if (selectedpanel == 15)
			{
				GameBackground = Content.Load<Texture2D>("Hills");
				Letter1.number = 8;
				Letter2.number = 9;
				Letter3.number = 12;
				Letter4.number = 12;
				Letter5.number = 19;
				Letter1.sprite = Content.Load<Texture2D>("H");
				Letter2.sprite = Content.Load<Texture2D>("I");
				Letter3.sprite = Content.Load<Texture2D>("L");
				Letter4.sprite = Content.Load<Texture2D>("L");
				Letter5.sprite = Content.Load<Texture2D>("S");
				GameMusic = Content.Load<Song>("Blue Devil Plain");
				MediaPlayer.Play(GameMusic);
			}
			if (selectedpanel == 19)
			{
				GameBackground = Content.Load<Texture2D>("Earth");
				Letter1.number = 5;
				Letter2.number = 1;
				Letter3.number = 18;
				Letter4.number = 20;
				Letter5.number = 8;
				Letter1.sprite = Content.Load<Texture2D>("E");
				Letter2.sprite = Content.Load<Texture2D>("A");
				Letter3.sprite = Content.Load<Texture2D>("R");
				Letter4.sprite = Content.Load<Texture2D>("T");
				Letter5.sprite = Content.Load<Texture2D>("H");
				GameMusic = Content.Load<Song>("The Owl Named Orion");
				MediaPlayer.Volume = 0.2f;
				MediaPlayer.Play(GameMusic);
			}
			if (selectedpanel == 17)
			{
				GameBackground = Content.Load<Texture2D>("Cloud2");
				Letter1.number = 3;
				Letter2.number = 12;
				Letter3.number = 15;
				Letter4.number = 21;
				Letter5.number = 4;
				Letter1.sprite = Content.Load<Texture2D>("C");
				Letter2.sprite = Content.Load<Texture2D>("L");
				Letter3.sprite = Content.Load<Texture2D>("O");
				Letter4.sprite = Content.Load<Texture2D>("U");
				Letter5.sprite = Content.Load<Texture2D>("D");
				GameMusic = Content.Load<Song>("Become The Heavens");
				MediaPlayer.Play(GameMusic);
			}
			if (selectedpanel == 18)
			{
				GameBackground = Content.Load<Texture2D>("Roads");
				Letter1.number = 18;
				Letter2.number = 15;
				Letter3.number = 1;
				Letter4.number = 4;
				Letter5.number = 19;
				Letter1.sprite = Content.Load<Texture2D>("R");
				Letter2.sprite = Content.Load<Texture2D>("O");
				Letter3.sprite = Content.Load<Texture2D>("A");
				Letter4.sprite = Content.Load<Texture2D>("D");
				Letter5.sprite = Content.Load<Texture2D>("S");
				GameMusic = Content.Load<Song>("Boom Born Blues");
				MediaPlayer.Play(GameMusic);
			}
			if (selectedpanel == 16)
			{
				GameBackground = Content.Load<Texture2D>("Green");
				Letter1.number = 7;
				Letter2.number = 18;
				Letter3.number = 5;
				Letter4.number = 5;
				Letter5.number = 14;
				Letter1.sprite = Content.Load<Texture2D>("G");
				Letter2.sprite = Content.Load<Texture2D>("R");
				Letter3.sprite = Content.Load<Texture2D>("E");
				Letter4.sprite = Content.Load<Texture2D>("E");
				Letter5.sprite = Content.Load<Texture2D>("N");
				GameMusic = Content.Load<Song>("Beggers Isle");
				MediaPlayer.Play(GameMusic);
			}

			// Every level starts with the purple pony waiting at the top, the pink pony on the low
			// end, the see-saw at its 0.18 limit and the pink pony at two thirds of that (0.12),
			// the lean UpdatePonies gives a pony on the board.
			MenuState = ScreenState.Playing;
			CurrentPlayMode = PlayMode.PurpleOnTop;
			PurplePony.position = new Vector2(290, 140);
			PinkPony.position = new Vector2(990, 585);
			PinkPony.rotation = 0.12f;
			SeeSaw.rotation = 0.18f;
			// Full countdown; boingsafety keeps the opening updates silent, and all birds from the
			// last round are removed.
			timer = 7200;
			Letter1.solved = false;
			Letter2.solved = false;
			Letter3.solved = false;
			Letter4.solved = false;
			Letter5.solved = false;
			boingsafety = true;
			windelay = 0;
			foreach (GameObject item in Birds)
			{
				item.alive = false;
			}
		}

		/// <summary>
		/// Order matters: AddSounds compares positions left by the two previous UpdatePonies calls,
		/// and the win check reads flags UpdateBirds has just set. AllowPause runs even while
		/// paused so Start or Back can leave the pause.
		/// </summary>
		void RunPlaying()
		{
			if (!paused)
			{
				UpdateTimer();
				UpdateWord();
				AddSounds();
				UpdatePonies();
				UpdateBirds();
				// Once the word is complete the countdown freezes, because windelay is non-zero,
				// and the win screen follows after 90 updates.
				if (Letter1.solved && Letter2.solved && Letter3.solved && Letter4.solved && Letter5.solved)
				{
					windelay++;
					if (windelay >= 90)
					{
						MenuState = ScreenState.Winning;
						Victory.Play();
					}
				}
			}
			AllowPause();
		}

		/// <summary>
		/// Start returns to the menu, where the same panel is still selected for another try.
		/// </summary>
		void RunTimesUp()
		{
			if (StartPushed)
			{
				MenuState = ScreenState.MainMenu;
			}
		}

		/// <summary>
		/// Advances the spawn counter and, on the spawn update, revives the first dead bird in the
		/// pool with a random symbol; if all are alive, nothing spawns. The early return means
		/// existing birds do not move on a spawn update.
		/// </summary>
		void UpdateBirds()
		{
			// The counter goes 0 to 121 and wraps, so birdtimer == 120 is true once every 122
			// updates.
			if (birdtimer <= maxbirdtimer)
			{
				birdtimer++;
			}
			else
			{
				birdtimer = 0;
			}
			if (birdtimer == maxbirdtimer)
			{
				foreach (GameObject item in Birds)
				{
					if (!item.alive)
					{
						// Range -6 to 38: -6 to 0 are sad clocks, 1 to 26 letters, 27 to 33 happy
						// clocks, and 34 to 38 are redirected below to the five word letters,
						// giving each word slot an extra chance.
						item.number = rand.Next(45) - 6;
						int direction = rand.Next(2);
						#region Avoids using a letter before or as the first letter.
						if (item.number == 34) item.number = Letter1.number;
						if (item.number == 35) item.number = Letter2.number;
						if (item.number == 36) item.number = Letter3.number;
						if (item.number == 37) item.number = Letter4.number;
						if (item.number == 38) item.number = Letter5.number;		//The LetterNumbers are getting changed in the next statements into something new.
						// A number naming a solved slot moves on to the next slot's number, and
						// since the checks run in order this can cascade: with slots 1 and 2
						// solved, slot 1's number becomes slot 2's, then slot 3's. The last check
						// wraps to slot 1 without checking further.
						if (item.number == Letter1.number && Letter1.solved) item.number = Letter2.number;
						if (item.number == Letter2.number && Letter2.solved) item.number = Letter3.number;
						if (item.number == Letter3.number && Letter3.solved) item.number = Letter4.number;
						if (item.number == Letter4.number && Letter4.solved) item.number = Letter5.number;
						if (item.number == Letter5.number && Letter5.solved) item.number = Letter1.number;
						#endregion
						// Half the birds come from the right edge at y = 300 moving left, the rest
						// from the left edge at y = 390 moving right, both at 5 pixels per update.
						if (direction == 0)
						{
							item.position = new Vector2(1380, 300);
							item.velocity = new Vector2(-5, 0);
						}
						else
						{
							item.position = new Vector2(-100, 390);
							item.velocity = new Vector2(5, 0);
						}
						item.alive = true;
						// number + 6 maps onto Symbol: number 1 gives index 7, the A texture.
						item.sprite = Symbol[item.number + 6];
						return;
					}
				}
			}
			UpdateExistingBirds();
		}

		/// <summary>
		/// On Start, moves the selection to the next panel (stopping at 19) and, if that panel was
		/// still locked, unlocks it and saves. In trial mode, reaching panel 8 steps the selection
		/// back to 7 and shows the trial screen instead of the menu.
		/// </summary>
		void RunWinning()
		{
			if (StartPushed)
			{
				if (selectedpanel < menupanelcount)
				{
					if (selectedpanel < menupanelcount - 1)
						selectedpanel += 1;
					if (UnlockedPanelCount < selectedpanel)
					{
						UnlockedPanelCount = selectedpanel;
						save();
					}
				}
				if (Guide.IsTrialMode && selectedpanel == 8)
				{
					selectedpanel -= 1;
					MenuState = ScreenState.Trial;
				}
				else
				{
					MenuState = ScreenState.MainMenu;
				}
			}
		}

		/// <summary>
		/// Plays a boing on the update a pony crosses the ground line near Y = 455, found by
		/// comparing each pony's position with the one stored on the previous call, then stores the
		/// current ones. boingsafety mutes this until timer is under 7195, the third update of a
		/// level (7198, 7196, 7194).
		/// </summary>
		void AddSounds()
		{
			if (timer < 7195)	//Stops first boing at the beginning of level.
			{
				boingsafety = false;
			}
			if (PinkPony.position.Y > 455 && PinkPony.previousposition.Y < 456)	//Is falling and hits the ground this frame.
			{
				if (!boingsafety)
				{
					Boing.Play();
				}
			}
			if (PurplePony.position.Y > 455 && PurplePony.previousposition.Y < 456)	//Is falling and hits the ground this frame.
			{
				if (!boingsafety)
				{
					Boing.Play();
				}
			}
			PinkPony.previousposition = PinkPony.position;
			PurplePony.previousposition = PurplePony.position;
		}

		/// <summary>
		/// Moves each live bird, retires it past x = -200 or 1480, and resolves catches: a bird
		/// within 70 pixels of either pony's center is caught.
		/// </summary>
		void UpdateExistingBirds()
		{
			foreach (GameObject item in Birds)
			{
				if (item.alive)
				{
					item.position += item.velocity;
					if (item.position.X < -200 || item.position.X > 1480)
					{
						item.alive = false;
					}
				}
				if (item.alive)
				{
					if (Vector2.Distance(item.position, PurplePony.position) < 70 || Vector2.Distance(item.position, PinkPony.position) < 70)
					{
						// Sad clock: takes 900, or 450 updates of countdown, but never goes below
						// 300, so 1000 becomes 300, not 100.
						if (item.number < 1)
						{
							timer -= 900;
							if (timer < 300)
							{
								timer = 300;
							}
							item.alive = false;
							Yucky.Play();
						}
						// Happy clock: adds 900, capped at the starting 7200.
						if (item.number > 26)
						{
							timer += 900;
							if (timer > 7200)
							{
								timer = 7200;
							}
							item.alive = false;
							Score.Play();
						}
						// A letter bird solves only the first unsolved slot with its number; a
						// letter not in the word, or one whose slots are all solved, stays alive
						// and flies on.
						if (item.number == Letter1.number && !Letter1.solved)
						{
							item.alive = false;
							Letter1.solved = true;
							Score.Play();
						}
						else if (item.number == Letter2.number && !Letter2.solved)
						{
							item.alive = false;
							Letter2.solved = true;
							Score.Play();
						}
						else if (item.number == Letter3.number && !Letter3.solved)
						{
							item.alive = false;
							Letter3.solved = true;
							Score.Play();
						}
						else if (item.number == Letter4.number && !Letter4.solved)
						{
							item.alive = false;
							Letter4.solved = true;
							Score.Play();
						}
						else if (item.number == Letter5.number && !Letter5.solved)
						{
							item.alive = false;
							Letter5.solved = true;
							Score.Play();
						}
					}
				}
			}
		}

		/// <summary>
		/// Start pauses, and a disconnected pad or the visible guide forces pause on every update
		/// they last. StartPushed is cleared after pausing so the resume check below cannot undo it
		/// in the same call. While paused, Back quits to the menu and Start resumes the music.
		/// </summary>
		void AllowPause()
		{
			if (StartPushed && !paused)
			{
				paused = true;
				MediaPlayer.Pause();
				StartPushed = false;
			}
			if (!currentGamePadState.IsConnected)
			{
				paused = true;
				MediaPlayer.Pause();
			}
			if (Guide.IsVisible)
			{
				paused = true;
				MediaPlayer.Pause();
			}
			if (paused)
			{
				if(BackPushed)
				{
					MenuState = ScreenState.MainMenu;
					paused = false;
					BackPushed = false;
				}
				if (StartPushed)
				{
					paused = false;
					MediaPlayer.Resume();
				}
			}
		}

		/// <summary>
		/// Runs the see-saw. While a pony waits on top, A or B drops it, and A also turns the dive
		/// spin on while B turns it off. The falling pony speeds up each update until it reaches Y
		/// = 584; once it is below 456 it is on the board and lifts the other pony by the same
		/// speed while tilting the see-saw. When the lifted pony reaches Y = 140 it becomes the top
		/// pony and waits for the next drop.
		/// </summary>
		public void UpdatePonies()
		{
			if (CurrentPlayMode == PlayMode.PinkOnTop || CurrentPlayMode == PlayMode.PurpleOnTop)
			{
				if (APushed)
				{
					dive = true;
				}
				if (BPushed)
				{
					dive = false;
				}
			}
			if (APushed || BPushed)
			{
				if (CurrentPlayMode == PlayMode.PurpleOnTop)
				{
					CurrentPlayMode = PlayMode.PurpleFalling;
					ponyspeed = 1f;
				}
				if (CurrentPlayMode == PlayMode.PinkOnTop)
				{
					CurrentPlayMode = PlayMode.PinkFalling;
					ponyspeed = 1f;
				}
			}
			if (CurrentPlayMode == PlayMode.PurpleFalling)
			{
				// Falling speed grows 5% per update. At the bottom the pony is held at 584 and
				// speed is divided by 1.075 each update, so the launch of the other pony slows
				// down.
				if (PurplePony.position.Y < 584)
				{
					PurplePony.position += new Vector2(0, ponyspeed);
					ponyspeed *= gravity;
				}
				else
				{
					PurplePony.position.Y = 584;
					ponyspeed /= (gravity + 0.025f);
				}
				if (PurplePony.position.Y > 456)
				{
					PinkPony.position += new Vector2(0, -ponyspeed);
					// Tilt changes by 0.00281 times the speed and is clamped to plus or minus
					// 0.18; at speed 20 that is about 0.056 radians per update.
					SeeSaw.rotation = MathHelper.Clamp(SeeSaw.rotation - 0.00281f * ponyspeed, -0.18f, 0.18f);
				}

				if (PinkPony.position.Y <= 140)
				{
					PinkPony.position.Y = 140;
					CurrentPlayMode = PlayMode.PinkOnTop;
				}
			}
			if (CurrentPlayMode == PlayMode.PinkFalling)
			{
				if (PinkPony.position.Y < 584)
				{
					PinkPony.position += new Vector2(0, ponyspeed);
					ponyspeed *= gravity;
				}
				else
				{
					PinkPony.position.Y = 584;
					ponyspeed /= (gravity + 0.025f);
				}
				if (PinkPony.position.Y > 456)
				{
					PurplePony.position += new Vector2(0, -ponyspeed);
					SeeSaw.rotation = MathHelper.Clamp(SeeSaw.rotation + 0.00281f * ponyspeed, -0.18f, 0.18f);
				}

				if (PurplePony.position.Y <= 140)
				{
					PurplePony.position.Y = 140;
					CurrentPlayMode = PlayMode.PurpleOnTop;
				}
			}

			// A pony on the board leans with it at two thirds of the see-saw angle. An airborne
			// pony with dive on spins 0.02 radians per pixel below Y = 140, 3.2 radians at Y =
			// 300, with signs that differ by pony and by falling or rising; with dive off it keeps
			// its last angle.
			if (PinkPony.position.Y > 456)
			{
				PinkPony.rotation = SeeSaw.rotation *2 / 3;
			}
			else
			{
				if (dive)
				{
					if (CurrentPlayMode == PlayMode.PinkFalling)
					{
						PinkPony.rotation = (PinkPony.position.Y - 140) * -0.02f;
					}
					else
					{
						PinkPony.rotation = (PinkPony.position.Y - 140) * 0.02f;
					}
				}
			}

			if (PurplePony.position.Y > 456)
			{
				PurplePony.rotation = SeeSaw.rotation *2 / 3;
			}
			else
			{
				if (dive)
				{
					if (CurrentPlayMode == PlayMode.PurpleFalling)
					{
						PurplePony.rotation = (PurplePony.position.Y - 140) * 0.02f;
					}
					else
					{
						PurplePony.rotation = (PurplePony.position.Y - 140) * -0.02f;
					}
				}
			}
		}

		/// <summary>
		/// Tints each HUD letter white once solved and gray before, on every playing update.
		/// </summary>
		public void UpdateWord()
		{
			if (Letter1.solved)
			{
				Letter1.color = Color.White;
			}
			else
			{
				Letter1.color = Color.Gray;
			}

			if (Letter2.solved)
			{
				Letter2.color = Color.White;
			}
			else
			{
				Letter2.color = Color.Gray;
			}

			if (Letter3.solved)
			{
				Letter3.color = Color.White;
			}
			else
			{
				Letter3.color = Color.Gray;
			}

			if (Letter4.solved)
			{
				Letter4.color = Color.White;
			}
			else
			{
				Letter4.color = Color.Gray;
			}

			if (Letter5.solved)
			{
				Letter5.color = Color.White;
			}
			else
			{
				Letter5.color = Color.Gray;
			}
		}

		/// <summary>
		/// Counts down 2 per update until the word is complete; at zero or below it switches to
		/// TimesUp and plays the defeat sound once, since RunPlaying is not called again after
		/// Playing is left.
		/// </summary>
		public void UpdateTimer()
		{
			if (windelay == 0)
			{
				timer -= 2;
			}
			if (timer <= 0)
			{
				MenuState = ScreenState.TimesUp;
				Defeat.Play();
			}
		}

		/// <summary>
		/// Position is the sprite's center: the rectangle starts at it and the origin is half the
		/// texture, so rotation happens about that point.
		/// </summary>
		void DrawGameObject(GameObject item)
		{
			spriteBatch.Draw(item.sprite, new Rectangle((int)item.position.X, (int)item.position.Y, item.sprite.Width, item.sprite.Height), null, white, item.rotation, new Vector2(item.sprite.Width / 2, item.sprite.Height / 2), SpriteEffects.None, 0);
		}

		/// <summary>
		/// Draws another texture with the item's position, rotation and sprite size, so the overlay
		/// is stretched to match the item's sprite.
		/// </summary>
		void DrawGameObjectOverlay(GameObject item, Texture2D sprite)
		{
			spriteBatch.Draw(sprite, new Rectangle((int)item.position.X, (int)item.position.Y, item.sprite.Width, item.sprite.Height), null, white, item.rotation, new Vector2(item.sprite.Width / 2, item.sprite.Height / 2), SpriteEffects.None, 0);
		}

		/// <summary>
		/// Plays the menu beep and clears APushed so the same A edge is not used again later in
		/// this update.
		/// </summary>
		public void BeepClear()
		{
			Beep.Play();
			APushed = false;
		}

		/// <summary>
		/// Writes UnlockedPanelCount as a single 32-bit integer to GameSave in the application's
		/// isolated storage; CreateFile replaces any earlier save.
		/// </summary>
		public void save()
		{
			using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
			{
				using (BinaryWriter writer = new BinaryWriter(storage.CreateFile("GameSave")))
				{
					writer.Write(UnlockedPanelCount);
				}
			}
		}

		/// <summary>
		/// Opens or creates GameSave and reads one integer. On a first run the file is empty,
		/// ReadInt32 throws and the catch keeps the default of 3; AlreadyLoaded is set either way.
		/// </summary>
		public void load()
		{
			using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
			{
				using (BinaryReader reader = new BinaryReader(storage.OpenFile("GameSave", FileMode.OpenOrCreate)))
				{
					try
					{
						UnlockedPanelCount = reader.ReadInt32();
					}
					catch
					{
					}
					AlreadyLoaded = true;
				}
			}
		}

		/// <summary>
		/// Has to run once per update, before any handler: copying current into previous first is
		/// what makes each Pushed flag true for exactly one update per press.
		/// </summary>
		void CheckButtons()
		{
			previousGamePadState = currentGamePadState;
			currentGamePadState = GamePad.GetState(mPlayerOne);
			if (currentGamePadState.Buttons.A == ButtonState.Pressed && previousGamePadState.Buttons.A == ButtonState.Released)
			{
				APushed = true;
			} else
			{
				APushed = false;
			}
			if (currentGamePadState.Buttons.B == ButtonState.Pressed && previousGamePadState.Buttons.B == ButtonState.Released)
			{
				BPushed = true;
			}
			else
			{
				BPushed = false;
			}
			if (currentGamePadState.Buttons.X == ButtonState.Pressed && previousGamePadState.Buttons.X == ButtonState.Released)
			{
				XPushed = true;
			}
			else
			{
				XPushed = false;
			}
			if (currentGamePadState.Buttons.Y == ButtonState.Pressed && previousGamePadState.Buttons.Y == ButtonState.Released)
			{
				YPushed = true;
			}
			else
			{
				YPushed = false;
			}
			if (currentGamePadState.Buttons.LeftShoulder == ButtonState.Pressed && previousGamePadState.Buttons.LeftShoulder == ButtonState.Released)
			{
				LBPushed = true;
			}
			else
			{
				LBPushed = false;
			}
			if (currentGamePadState.Buttons.RightShoulder == ButtonState.Pressed && previousGamePadState.Buttons.RightShoulder == ButtonState.Released)
			{
				RBPushed = true;
			}
			else
			{
				RBPushed = false;
			}
			// MenuBack fires for either a B or a Back edge.
			if (currentGamePadState.Buttons.B == ButtonState.Pressed && previousGamePadState.Buttons.B == ButtonState.Released
				|| currentGamePadState.Buttons.Back == ButtonState.Pressed && previousGamePadState.Buttons.Back == ButtonState.Released)
			{
				MenuBack = true;
			}
			else
			{
				MenuBack = false;
			}
			if (currentGamePadState.Buttons.Back == ButtonState.Pressed && previousGamePadState.Buttons.Back == ButtonState.Released)
			{
				BackPushed = true;
			}
			else
			{
				BackPushed = false;
			}
			if (currentGamePadState.Buttons.Start == ButtonState.Pressed && previousGamePadState.Buttons.Start == ButtonState.Released)
			{
				StartPushed = true;
			}
			else
			{
				StartPushed = false;
			}
			if (currentGamePadState.DPad.Down == ButtonState.Pressed && previousGamePadState.DPad.Down == ButtonState.Released)
			{
				DownPushed = true;
			}
			else
			{
				DownPushed = false;
			}
			if (currentGamePadState.DPad.Up == ButtonState.Pressed && previousGamePadState.DPad.Up == ButtonState.Released)
			{
				UpPushed = true;
			}
			else
			{
				UpPushed = false;
			}
			if (currentGamePadState.DPad.Right == ButtonState.Pressed && previousGamePadState.DPad.Right == ButtonState.Released)
			{
				RightPushed = true;
			}
			else
			{
				RightPushed = false;
			}
			if (currentGamePadState.DPad.Left == ButtonState.Pressed && previousGamePadState.DPad.Left == ButtonState.Released)
			{
				LeftPushed = true;
			}
			else
			{
				LeftPushed = false;
			}
			if (currentGamePadState.Buttons.RightStick == ButtonState.Pressed && previousGamePadState.Buttons.RightStick == ButtonState.Released)
			{
				RightStickPushed = true;
			}
			else
			{
				RightStickPushed = false;
			}
			if (currentGamePadState.Buttons.LeftStick == ButtonState.Pressed && previousGamePadState.Buttons.LeftStick == ButtonState.Released)
			{
				LeftStickPushed = true;
			}
			else
			{
				LeftStickPushed = false;
			}
			if (currentGamePadState.Buttons.A == ButtonState.Pressed)
			{
				AHeld = true;
			}
			else
			{
				AHeld = false;
			}
			if (currentGamePadState.Buttons.B == ButtonState.Pressed)
			{
				BHeld = true;
			}
			else
			{
				BHeld = false;
			}
			if (currentGamePadState.Buttons.X == ButtonState.Pressed)
			{
				XHeld = true;
			}
			else
			{
				XHeld = false;
			}
			if (currentGamePadState.Buttons.Y == ButtonState.Pressed)
			{
				YHeld = true;
			}
			else
			{
				YHeld = false;
			}
			if (currentGamePadState.Buttons.LeftShoulder == ButtonState.Pressed)
			{
				LBHeld = true;
			}
			else
			{
				LBHeld = false;
			}
			if (currentGamePadState.Buttons.RightShoulder == ButtonState.Pressed)
			{
				RBHeld = true;
			}
			else
			{
				RBHeld = false;
			}
			if (currentGamePadState.Buttons.Back == ButtonState.Pressed)
			{
				BackHeld = true;
			}
			else
			{
				BackHeld = false;
			}
			if (currentGamePadState.Buttons.Start == ButtonState.Pressed)
			{
				StartHeld = true;
			}
			else
			{
				StartHeld = false;
			}
			if (currentGamePadState.DPad.Down == ButtonState.Pressed)
			{
				DownHeld = true;
			}
			else
			{
				DownHeld = false;
			}
			if (currentGamePadState.DPad.Up == ButtonState.Pressed)
			{
				UpHeld = true;
			}
			else
			{
				UpHeld = false;
			}
			if (currentGamePadState.DPad.Right == ButtonState.Pressed)
			{
				RightHeld = true;
			}
			else
			{
				RightHeld = false;
			}
			if (currentGamePadState.DPad.Left == ButtonState.Pressed)
			{
				LeftHeld = true;
			}
			else
			{
				LeftHeld = false;
			}
			if (currentGamePadState.Buttons.RightStick == ButtonState.Pressed)
			{
				RightStickHeld = true;
			}
			else
			{
				RightStickHeld = false;
			}
			if (currentGamePadState.Buttons.LeftStick == ButtonState.Pressed)
			{
				LeftStickHeld = true;
			}
			else
			{
				LeftStickHeld = false;
			}
			// Menu directions accept either a D-pad edge or the left stick crossing 0.3; checking
			// the previous stick value keeps a held stick from firing again.
			if (currentGamePadState.DPad.Down == ButtonState.Pressed && previousGamePadState.DPad.Down == ButtonState.Released
				|| currentGamePadState.ThumbSticks.Left.Y < -0.3 && previousGamePadState.ThumbSticks.Left.Y >= -0.3)
			{
				MenuDown = true;
			}
			else
			{
				MenuDown = false;
			}
			if (currentGamePadState.DPad.Up == ButtonState.Pressed && previousGamePadState.DPad.Up == ButtonState.Released
				|| currentGamePadState.ThumbSticks.Left.Y >= 0.3 && previousGamePadState.ThumbSticks.Left.Y < 0.3)
			{
				MenuUp = true;
			}
			else
			{
				MenuUp = false;
			}
			if (currentGamePadState.DPad.Left == ButtonState.Pressed && previousGamePadState.DPad.Left == ButtonState.Released
				|| currentGamePadState.ThumbSticks.Left.X < -0.3 && previousGamePadState.ThumbSticks.Left.X >= -0.3)
			{
				MenuLeft = true;
			}
			else
			{
				MenuLeft = false;
			}
			if (currentGamePadState.DPad.Right == ButtonState.Pressed && previousGamePadState.DPad.Right == ButtonState.Released
				|| currentGamePadState.ThumbSticks.Left.X >= 0.3 && previousGamePadState.ThumbSticks.Left.X < 0.3)
			{
				MenuRight = true;
			}
			else
			{
				MenuRight = false;
			}
		}
	}
}
