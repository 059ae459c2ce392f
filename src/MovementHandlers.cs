/*
 * Turns raw gamepad and keyboard states into per-frame active flags with auto-repeat. A press is
 * active on the frame it goes down; while held, it is active again once the first delay has passed
 * since the press, and then at most once per second delay. MovementHandlerWrapper keeps lists of
 * single-button, key and two-button handlers, and its Update for each device must run once a frame
 * before IsActive is read, because each handler compares against the state from its own previous
 * Update. ShowAnyActivity makes IsActive report plain "held down" instead of the repeat pulse.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;


namespace AvatarWrapper
{
	public static class LogicalGamer
	{
	    /// <summary>
	    /// Indexed by (int)LogicalGamerIndex and starting as the identity mapping One to Four.
	    /// Being static, a SetPlayerIndex call changes the result for every caller. An index
	    /// outside 0 to 3 throws IndexOutOfRangeException.
	    /// </summary>
	    private readonly static PlayerIndex[] playerIndices = new PlayerIndex[] { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four };

		public static PlayerIndex GetPlayerIndex(LogicalGamerIndex index)
		{
			return playerIndices[(int)index];
		}

		public static void SetPlayerIndex(LogicalGamerIndex gamerIndex, PlayerIndex playerIndex)
		{
			playerIndices[(int)gamerIndex] = playerIndex;
		}
	}

	//Class used to manage buttons
	class MovementHandler_Buttons
	{
		private Buttons button;
		private System.TimeSpan firstDelay = TimeSpan.FromSeconds(0.5);
		private System.TimeSpan secondDelay = TimeSpan.FromSeconds(0.1);
		GamePadState prevGamePadState;
		bool activeThisFrame;
		public bool ShowAnyActivity = false;

		public MovementHandler_Buttons(Buttons ButtonToHandle, TimeSpan FirstDelay, TimeSpan SecondDelay)
		{
			button = ButtonToHandle;
			firstDelay = FirstDelay;
			secondDelay = SecondDelay;
		}

		public Buttons Button
		{
			get{return button;}
		}



		int firstTime;
		bool setFirstTime = false;

		int secondTime;
		/// <summary>
		/// The setter clears both flags. The wrapper uses it to silence a single button during a
		/// two-button press, and that lasts only until the next Update resets the flags.
		/// </summary>
		public bool IsActive
		{
			get
			{
				if (!ShowAnyActivity) return activeThisFrame;
				else return activeAtAll;

			}
			set
			{
				activeThisFrame = value;
				activeAtAll = value;
			}
		}

		bool activeAtAll = false;

		/// <summary>
		/// With delays of 500 and 100 ms, a press at tick 1000 is active at 1000. It is next active
		/// on the first frame at or after 1500, because secondTime starts at 0. secondTime then
		/// becomes that tick, so later repeats come on frames at least 100 ms apart.
		/// </summary>
		public void Update(GamePadState gamePad)
		{
			activeThisFrame = false;
			activeAtAll = false;

			if(gamePad.IsButtonDown(button))
			{
				// firstTime marks the start of this hold and is set only once per hold; releasing
				// the button clears setFirstTime so the next press restarts the first delay.
				if(setFirstTime == false)
				{
					firstTime = Environment.TickCount;
					setFirstTime = true;
				}


				if(prevGamePadState.IsButtonUp(button))
				{
					activeThisFrame = true;
				}
				else
				{
					if(Environment.TickCount >= firstTime + firstDelay.TotalMilliseconds &&
						Environment.TickCount >= secondTime + secondDelay.TotalMilliseconds)
					{
						secondTime = Environment.TickCount;
						activeThisFrame = true;
					}
				}

				activeAtAll = true;
			}
			else
			{
				setFirstTime = false;
				activeThisFrame = false;
				activeAtAll = false;
			}

			// Kept for the edge test above; without it every frame of a hold would count as a
			// fresh press.
			prevGamePadState = gamePad;
		}
	}

	//Class used to manage keys on the keyboard
	class MovementHandler_Keys
	{
		Keys key;
		System.TimeSpan firstDelay = TimeSpan.FromSeconds(0.5);
		System.TimeSpan secondDelay = TimeSpan.FromSeconds(0.1);
		KeyboardState prevKeyboardState;
		bool activeThisFrame;
		public bool ShowAnyActivity = false;

		public MovementHandler_Keys(Keys KeyToHandle, TimeSpan FirstDelay, TimeSpan SecondDelay)
		{
			key = KeyToHandle;
			firstDelay = FirstDelay;
			secondDelay = SecondDelay;
		}

		public Keys Key
		{
			get{return key;}
		}

		bool activeAtAll = false;
		public bool IsActive
		{
			get
			{
				if(!ShowAnyActivity)return activeThisFrame;
				else return activeAtAll;
			}
		}



		int firstTime;
		bool setFirstTime = false;
		int secondTime;
		/// <summary>
		/// Same repeat logic as the button handler. IsActive has no setter here, so the wrapper
		/// never silences keys.
		/// </summary>
		public void Update(KeyboardState keyboard)
		{
			activeThisFrame = false;
			activeAtAll = false;

			if(keyboard.IsKeyDown(Key))
			{
				activeAtAll = true;
				if(setFirstTime == false)
				{
					firstTime = Environment.TickCount;
					setFirstTime = true;
				}


				if(prevKeyboardState.IsKeyUp(Key))
				{
					activeThisFrame = true;
				}
				else
				{
					if(Environment.TickCount >= firstTime + firstDelay.TotalMilliseconds &&
						Environment.TickCount >= secondTime + secondDelay.TotalMilliseconds)
					{
						secondTime = Environment.TickCount;
						activeThisFrame = true;
					}
				}
			}
			else
			{
				setFirstTime = false;
				activeThisFrame = false;
				activeAtAll = false;
			}

			prevKeyboardState = keyboard;
		}
	}

	//Class used to manage dualbuttons on the gamepad
	class MovementHandler_DualButtons
	{
		public Buttons Button1;
		public Buttons Button2;

		System.TimeSpan firstDelay = TimeSpan.FromSeconds(0.5);
		System.TimeSpan secondDelay = TimeSpan.FromSeconds(0.1);

		MovementHandler_Buttons mh1, mh2;

		bool haveCanceled = false;

		public MovementHandler_DualButtons(Buttons b1, Buttons b2)
		{
			Button1 = b1;
			Button2 = b2;
			// Both halves always use 0.5 s and 0.1 s, whatever delays the wrapper was built with.
			mh1 = new MovementHandler_Buttons(Button1, TimeSpan.FromSeconds(0.5), TimeSpan.FromSeconds(0.1));
			mh2 = new MovementHandler_Buttons(Button2, TimeSpan.FromSeconds(0.5), TimeSpan.FromSeconds(0.1));
		}

		int firstTime;
		bool setFirstTime = false;
		int secondTime;
		bool activeThisFrame;
		public bool ActiveThisFrame
		{
			get
			{
				if(!ShowAnyActivity) return activeThisFrame;
				else return activeAtAll;
			}
		}
		bool activeAtAll = false;
		public bool ShowAnyActivity = false;
		
		bool BothDownLastFrame = false;
		/// <summary>
		/// Returns true on every frame both halves report active, even when this handler's own
		/// repeat pulse is off. The wrapper uses that value to silence the single buttons.
		/// </summary>
		public bool Update(GamePadState gamePad)
		{
			// Pushed down before updating, so the halves' IsActive uses the same mode this handler
			// reports in.
			mh1.ShowAnyActivity = ShowAnyActivity;
			mh2.ShowAnyActivity = ShowAnyActivity;

			bool retVal = false;
			activeThisFrame = false;
			activeAtAll = false;
			mh1.Update(gamePad);
			mh2.Update(gamePad);		

			if(mh1.IsActive && mh2.IsActive)
			{
				retVal = true;
				activeAtAll = true;
				if(haveCanceled == false)
				{
					haveCanceled = true;
				}

				if(setFirstTime == false)
				{
					firstTime = Environment.TickCount;
					setFirstTime = true;
				}

				// BothDownLastFrame plays the part of the previous state: the first frame of a
				// joint hold is active, and later frames wait on the repeat delays.
				if(BothDownLastFrame == false)
				{
					activeThisFrame = true;
				}
				else
				{
					if(Environment.TickCount >= firstTime + firstDelay.TotalMilliseconds &&
						Environment.TickCount >= secondTime + secondDelay.TotalMilliseconds)
					{
						secondTime = Environment.TickCount;
						activeThisFrame = true;
					}
				}

				BothDownLastFrame = true;
			}
			else
			{
				haveCanceled = false;
				setFirstTime = false;
				retVal = false;
				BothDownLastFrame = false;
			}
			return retVal;
		}
	}




    //This is the wrapper used to set up all the buttons and keys
	class MovementHandlerWrapper
	{
		List<MovementHandler_Buttons> button_handlers = new List<MovementHandler_Buttons>();

		List<MovementHandler_Keys> key_handlers = new List<MovementHandler_Keys>();

		List<MovementHandler_DualButtons> dualButtons = new List<MovementHandler_DualButtons>();

		/// <summary>
		/// Left at zero by the parameterless constructor. Add(button) or Add(key) then gives zero
		/// delays, so both tick comparisons always pass and a held input is active every frame.
		/// </summary>
		TimeSpan fDelay, nDelay;
		public MovementHandlerWrapper()
		{}

		public MovementHandlerWrapper(TimeSpan firstDelay, TimeSpan secondDelay)
		{
			fDelay = firstDelay;
			nDelay = secondDelay;
		}

		public void Add(Buttons button, TimeSpan firstDelay, TimeSpan secondDelay)
		{
			button_handlers.Add(new MovementHandler_Buttons(button, firstDelay, secondDelay));
		}

		public void Add(Buttons button)
		{
			button_handlers.Add(new MovementHandler_Buttons(button, fDelay, nDelay));
		}

		public void Add(Buttons button1, Buttons button2)
		{
			dualButtons.Add(new MovementHandler_DualButtons(button1, button2));
		}


		/// <summary>
		/// The first handler registered for the button answers, and a later duplicate is never
		/// read. An unregistered button is simply false.
		/// </summary>
		public bool IsActive(Buttons button)
		{
			foreach(MovementHandler_Buttons b in button_handlers)
			{
				if(b.Button == button)
				{
					return b.IsActive;
				}
			}
			return false;			
		}

		/// <summary>
		/// Matches the pair in either order and reads ActiveThisFrame, so it follows
		/// ShowAnyActivity.
		/// </summary>
		public bool IsActive(Buttons button1, Buttons button2)
		{
			foreach(MovementHandler_DualButtons b in dualButtons)
			{
				if((b.Button1 == button1 && b.Button2 == button2)||
					(b.Button1 == button2 && b.Button2 == button1))
				{
					if(b.ActiveThisFrame)
					{
						return true;
					}
				}
			}
			return false;	
		}



		public void Add(Keys key, TimeSpan firstDelay, TimeSpan secondDelay)
		{
			key_handlers.Add(new MovementHandler_Keys(key, firstDelay, secondDelay));
		}


		public void Add(Keys key)
		{
			key_handlers.Add(new MovementHandler_Keys(key, fDelay, nDelay));
		}

		public bool IsActive(Keys key)
		{
			foreach(MovementHandler_Keys k in key_handlers)
			{
				if(k.Key == key)
				{
					return k.IsActive;
				}
			}
			return false;
		}

		/// <summary>
		/// Only reaches handlers already added. Handlers added afterwards start with false.
		/// </summary>
		public bool ShowAnyActivity
		{
			set
			{
				foreach(MovementHandler_Buttons b in button_handlers)
				{
					b.ShowAnyActivity = value;
				}
				foreach(MovementHandler_Keys k in key_handlers)
				{
					k.ShowAnyActivity = value;
				}
				foreach(MovementHandler_DualButtons db in dualButtons)
				{
					db.ShowAnyActivity = value;
				}
			}
        }

		public void Update(GamePadState gamePad)
		{
			//This is done to ensure that single-buttons are blocked. Otherwise one would obtain
			//the *individual* button event whenever a dual button event occured.

			foreach(MovementHandler_Buttons b in button_handlers)
			{
				b.Update(gamePad);
			}
			// Dual handlers run after the single ones, so the clearing below is not undone by the
			// single handlers' own Update in the same frame.
			foreach(MovementHandler_DualButtons d in dualButtons)
			{
				bool handled = d.Update(gamePad);
				if(handled)
				{
					foreach(MovementHandler_Buttons b in button_handlers)
					{
						if(b.Button == d.Button1 || b.Button == d.Button2)
						{
							// Clears both the pulse and held flags of every single handler for
							// either button.
							b.IsActive = false;
						}
					}
				}
			}
		}

		public void Update(KeyboardState keyboard)
		{
			foreach(MovementHandler_Keys k in key_handlers)
			{
				k.Update(keyboard);
			}
		}
	}



    public class ControlManager : GameComponent
    {
        public ControlManager(Game g)
            : base(g)
        { }

        /// <summary>
        /// Each game update also calls Control.Update after the base update.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            Control.Update();
        }
    }
}
