using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using JigLibX;
using JigLibX.Physics;

namespace AvatarWrapper
{
	/// <summary>
	/// Base class for screens that contain a menu of options. The user can
	/// move up and down to select an entry, or cancel to back out of the screen.
	/// </summary>
	internal abstract class MenuScreen : GameScreen
	{
		#region Fields

		List<MenuEntry> menuEntries = new List<MenuEntry>();
		int selectedEntry = 0;
		string menuTitle;
		bool UseTextureForHeader = false;
		Texture2D HeaderTexture;
        public bool EnableInput = true;
        private Texture2D tex;
        private Vector2 texCenter;
	    #endregion

		#region Properties

        public int SelectedEntry
        {
            get
            {
                return selectedEntry;
            }
        }

		/// <summary>
		/// Gets the list of menu entries, so derived classes can add
		/// or change the menu contents.
		/// </summary>
		protected IList<MenuEntry> MenuEntries
		{
			get { return menuEntries; }
		}

		#endregion

		#region Initialization


		/// <summary>
		/// Constructor.
		/// </summary>
		public MenuScreen(string menuTitle)
		{
			this.menuTitle = menuTitle;

			TransitionOnTime = TimeSpan.FromSeconds(0.5);
			TransitionOffTime = TimeSpan.FromSeconds(0.5);
		}
		public MenuScreen(Texture2D logo) : this("")
		{
			UseTextureForHeader = true;
			HeaderTexture = logo;

		}

		#endregion Initialization

		#region Handle Input


		/// <summary>
		/// Responds to user input, changing the selected entry and accepting
		/// or cancelling the menu.
		/// </summary>
		public override void HandleInput(InputState input)
		{
            if (!EnableInput)
                return;

			// Move to the previous menu entry?
			if (input.IsMenuUp(ControllingPlayer))
			{
				SoundComponent.PlaySound(GameSound.MenuChangeValue2);

				selectedEntry--;

				if (selectedEntry < 0)
					selectedEntry = menuEntries.Count - 1;
			}

            // Move to the next menu entry?
            if (input.IsMenuDown(ControllingPlayer))
            {
                SoundComponent.PlaySound(GameSound.MenuChangeValue2);

                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

			PlayerIndex player;
            if (input.IsMenuSelect(ControllingPlayer, out player))
            {
                SoundComponent.PlaySound(GameSound.MenuSelect2);

                OnSelectEntry(selectedEntry, player);
            }
			else if (input.IsMenuCancel(ControllingPlayer, out player))
            {
                SoundComponent.PlaySound(GameSound.MenuCancel2);

                OnCancel(player);
            }
		}


		/// <summary>
		/// Handler for when the user has chosen a menu entry.
		/// </summary>
		protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
		{
			menuEntries[selectedEntry].OnSelectEntry(playerIndex);
		}
		/// <summary>
		/// Handler for when the user has cancelled the menu.
		/// </summary>
		protected virtual void OnCancel(PlayerIndex playerIndex)
		{
			ExitScreen();

		}

        protected void OnCancel(object sender, PlayerIndexEventArgs e)
		{
			OnCancel(e.PlayerIndex);
		}


		#endregion Handle Input

		#region Update and Draw


        public override void LoadContent()
        {
            base.LoadContent();

            tex = Content.Load<Texture2D>("UI\\Acme_Menu");
            texCenter = new Vector2(tex.Width / 2, tex.Height / 2);
        }

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

			// Update each nested MenuEntry object.
			for (int i = 0; i < menuEntries.Count; i++)
			{
				bool isSelected = IsActive && (i == selectedEntry);
			    menuEntries[i].Update(ScreenManager, isSelected, gameTime);
			}
		}

		#endregion Update and Draw

		/// <summary>
		/// Let this menu Draw itself to the screen
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			SpriteBatch batch = ScreenManager.SpriteBatch;
			SpriteFont font = ScreenManager.Font;

			Vector2 position = new Vector2(SafeRect.Center.X,
				(SafeRect.Center.Y - menuEntries.Count * (font.LineSpacing / 2) / 2));

			// Calculate the position of the screen.
			float transitionOffset =
				(float)Math.Pow(TransitionPosition, 2);

			// Draw each menu entry in turn.
			batch.Begin();
			for (int i = 0; i < menuEntries.Count; i++)
			{
                int n = menuEntries.Count;
				float amount = 1 - MathHelper.Clamp((TransitionPosition - (0.5f * i / n)) / 0.5f, 0, 1);
				MenuEntry menuEntry = menuEntries[i];

				bool isSelected = IsActive && (i == selectedEntry);
				menuEntry.Draw(ScreenManager, TransitionAlpha, position + new Vector2(-1, 1), isSelected, gameTime, amount, true);
				menuEntry.Draw(ScreenManager, TransitionAlpha, position, isSelected, gameTime, amount);
			    if (isSelected)
			    {
			        float rotation = MathHelper.Clamp((float) Math.Sin(Environment.TickCount*0.004f), 0, 1);
			        rotation = MathHelper.Clamp(rotation, Math.Min(0.85f, Alpha), Alpha);
                    batch.Draw(tex, new Vector2(SafeRect.Left + 249, position.Y + 1), null, new Color(Color.Black, Alpha), 0, texCenter, rotation, SpriteEffects.None, 0);
                    batch.Draw(tex, new Vector2(SafeRect.Left + 250, position.Y), null, new Color(Color.White, Alpha), 0, texCenter, rotation, SpriteEffects.None, 0);
                    batch.Draw(tex, new Vector2(SafeRect.Right - 249, position.Y + 1), null, new Color(Color.Black, Alpha), 0, texCenter, rotation, SpriteEffects.None, 0);
                    batch.Draw(tex, new Vector2(SafeRect.Right - 250, position.Y), null, new Color(Color.White, Alpha), 0, texCenter, rotation, SpriteEffects.None, 0);
			    }

				position.Y += menuEntry.GetHeight(ScreenManager);
			}

            Vector2 titlePosition = new Vector2(SafeRect.Center.X, SafeRect.Top);
            Vector2 titleOrigin = ScreenManager.Font_Header.MeasureString(menuTitle) / 2;
			Color titleColor = new Color(Color.White, TransitionAlpha);
			float titleScale = 0.75f;

			titlePosition.Y -= transitionOffset * 100;

			if (!UseTextureForHeader)
			{
                batch.DrawString(ScreenManager.Font_Header, menuTitle, titlePosition, titleColor, 0,
						titleOrigin, titleScale, SpriteEffects.None, 0);
			}
			else
			{
				batch.Draw(HeaderTexture, titlePosition + new Vector2(0, 40), null, titleColor, 0, 
					new Vector2(HeaderTexture.Width / 2, HeaderTexture.Height / 2), titleScale, SpriteEffects.None, 0);
			}

			batch.End();
			// END TITLE RENDER
		}
	}
}
