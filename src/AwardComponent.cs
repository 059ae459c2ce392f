using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;
using System.IO;

#if WINDOWS_PHONE
using System.IO.IsolatedStorage;
#endif

namespace AvatarWrapper
{
    public partial class AwardComponent : DrawableGameComponent
    {
        #region Award Class

        [Serializable]
        public class Award
        {
            public string Title;
            public string Desc;
            public bool Hidden;
            public bool HasGotten;

            public DateTime gotWhen;
            public string GamerWhoGotIt;
            public int Points;
            public Award()
            {
            }
        }
        #endregion
        public static List<Award> AwardList = new List<Award>();

        static Curve awardNotifierScaleCurve;
        static Texture2D awardImg_P1;
        static Texture2D awardImg_P2;
        static Texture2D awardImg_P3;
        static Texture2D awardImg_P4;
        static Texture2D awardImg_locked;
        public static string StorageContainerName = "TMGFMM - Save Data";
        static Vector2 Position;

        static Rectangle safeRect;

        public static string StorageFileName = "Awards";
        static SpriteFont Font;

        static SoundEffect SFX_AwardUnlocked;
        static ContentManager content;

        static List<AwardPopUp> awardPopUps = new List<AwardPopUp>();

        static string AwardTitle = "       Awardment Unlocked!";
        static bool isLoaded = false;
        bool HasLoaded = false;

        private static SpriteBatch spriteBatch;
        #region Public
        public static int GetRemainingAwards()
        {
            int numAwardsGot = 0;

            foreach (Award a in AwardList)
            {
                if (a.HasGotten)
                {
                    numAwardsGot++;
                }
            }

            return AwardList.Count() - numAwardsGot;
        }

        public static AwardComponent awardComponent;
        public AwardComponent(Game game)
            : base(game)
        {
            content = game.Content;

            InitializeAwards();


            awardComponent = this;
        }


        public static void LoadContent(SpriteBatch sBatch)
        {
            spriteBatch = sBatch;
            awardNotifierScaleCurve = content.Load<Curve>("AwardComponent\\awardCurve");

            awardImg_P1 = content.Load<Texture2D>("AwardComponent\\Awardment_LanvaVik_P1");
            awardImg_P2 = content.Load<Texture2D>("AwardComponent\\Awardment_LanvaVik_P2");
            awardImg_P3 = content.Load<Texture2D>("AwardComponent\\Awardment_LanvaVik_P3");
            awardImg_P4 = content.Load<Texture2D>("AwardComponent\\Awardment_LanvaVik_P4");
            awardImg_locked = content.Load<Texture2D>("AwardComponent\\Awardment_LanvaVik_Lock");

            SFX_AwardUnlocked = content.Load<SoundEffect>("AwardComponent\\SFX_award_unlocked");
            Font = content.Load<SpriteFont>("AwardComponent\\AwardFont");
            isLoaded = true;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (!isLoaded)
                return;
            safeRect = Game.GraphicsDevice.Viewport.TitleSafeArea;
            Position = new Vector2(safeRect.X + safeRect.Width / 2, safeRect.Y + safeRect.Height - awardImg_P1.Height * 1f);
            UpdateAwardPopUps();

        }

        public static void LoadAwardData()
        {
            awardComponent.Load();
        }

        private void Load()
        {
            if (StorageComponent.GetStorageState() == StorageDeviceState.Selected)
            {

                HasLoaded = true;
                try
                {
                    using (StorageContainer container = StorageComponent.GetStorageDevice().OpenContainer(StorageContainerName))
                    {

                        // Get the path of the save game.
                        string filename = Path.Combine(container.Path, StorageContainerName + ".xml");


                        // Check to see whether the save exists.
                        if (File.Exists(filename))
                        {
                            // Open the file.
                            using (FileStream stream = File.Open(filename, FileMode.Open))
                            {
                                // Read the data from the file.
                                XmlSerializer serializer = new XmlSerializer(typeof(List<Award>));
                                AwardList = (List<Award>)serializer.Deserialize(stream);
                            }
                        }
                        else
                        {
                            InitializeAwards();
                        }
                        container.Dispose();
                    }
                }
                catch
                {
                    HasLoaded = false;
                }


            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            if (!isLoaded)
                return;
            DrawAwardPopUps();
        }

        public static void GetAward(string title, PlayerIndex pi, string P1GT, string P2GT)
        {
            foreach (Award a in AwardList)
            {
                if (IgnoreLineBreaks(a.Title.ToLower()) == title.ToLower())
                {
                    if (a.HasGotten)
                        return;
                    a.HasGotten = true;
                    a.gotWhen = DateTime.Now;
                    a.GamerWhoGotIt = GetName(P1GT, P2GT);
                    a.Hidden = false;
                    Notify(a.Title, pi, a.Points);
                    Save();
                    return;
                }
            }
        }

        public static void UnlockAwardFromPoints(int score, PlayerIndex pi, string gt)
        {
            Award curAward = null;
            foreach (Award a in AwardList)
            {
                if (!a.HasGotten)
                {
                    if (score >= a.Points)
                    {
                        curAward = a;
                        curAward.HasGotten = true;
                        curAward.gotWhen = DateTime.Now;
                        curAward.GamerWhoGotIt = gt;
                        curAward.Hidden = false;
                        Notify(curAward.Title, pi, curAward.Points);
                    }
                }
            }

            if (curAward != null)
            {
                Save();
            }
        }

        #endregion

        #region DLCAdd
        #endregion
        #region LoadSaveGet



        static string IgnoreLineBreaks(string s)
        {
            string[] temp = s.Split('\n');
            string n = "";

            for (int i = 0; i < temp.Length; i++)
            {
                n += temp[i];
                if (i < temp.Length - 1)
                {
                    n += " ";
                }
            }

            return n;
        }
        static string GetName(string n1, string n2)
        {
            if (n2 == "")
            {
                return n1;
            }
            else
            {
                return n1 + " & " + n2;
            }
        }
        static void Save()
        {
            if (StorageComponent.GetStorageState() == StorageDeviceState.Selected)
            {
                using (StorageContainer container = StorageComponent.GetStorageDevice().OpenContainer(StorageContainerName))
                {

                    // Get the path of the save game.
                    string filename = Path.Combine(container.Path, StorageContainerName + ".xml");

                    // Open the file, creating it if necessary.
                    using (FileStream stream = File.Create(filename))
                    {
                        // Convert the object to XML data and put
                        // it in the stream.
                        XmlSerializer serializer =
                            new XmlSerializer(typeof(List<Award>));
                        serializer.Serialize(stream, AwardList);
                    }
                    container.Dispose();
                }
            }
        }

        #endregion
        #region Notify

        static void Notify(string title, PlayerIndex idx, int Points)
        {
            AwardPopUp a = new AwardPopUp();
            a.Alpha = 0;
            a.curvePosition = 0;
            a.destAlpha = 0.75f;
            a.scale = 0;
            a.Title = title + " - " + Points.ToString() + "a";
            a.destCurvePosition = 1;
            a.curTitle = AwardTitle;

            switch (idx)
            {
                case PlayerIndex.One:
                    a.image = awardImg_P1;
                    break;
                case PlayerIndex.Two:
                    a.image = awardImg_P2;
                    break;
                case PlayerIndex.Three:
                    a.image = awardImg_P3;
                    break;
                case PlayerIndex.Four:
                    a.image = awardImg_P4;
                    break;
            }
            a.TextAlpha = 0;
            a.TextDestAlpha = 3;
            SFX_AwardUnlocked.Play();
            // add it to the popup list to be drawn.
            awardPopUps.Add(a);
        }

        void UpdateAwardPopUps()
        {
            foreach (AwardPopUp a in awardPopUps)
            {
                if (a.Alpha < a.destAlpha)
                    a.Alpha += 0.0075f;
                if (a.Alpha > a.destAlpha)
                    a.Alpha -= 0.01f;

                if (a.curvePosition < a.destCurvePosition)
                    a.curvePosition += 0.01f;
                if (a.curvePosition > a.destCurvePosition)
                {
                    a.curvePosition -= 0.01f;
                    if (a.destCurvePosition == 0)
                    {
                        a.curvePosition -= 0.005f;//speed on leaving
                    }
                }

                if (a.curvePosition > 1)
                    a.curvePosition = 1;
                if (a.curvePosition < 0)
                {
                    a.curvePosition = 0;
                    a.KillMe = true;
                }

                a.scale = awardNotifierScaleCurve.Evaluate(a.curvePosition);

                if (a.TextAlpha < a.TextDestAlpha)
                    a.TextAlpha += 0.02f;
                if (a.TextAlpha > a.TextDestAlpha)
                    a.TextAlpha -= 0.03f;

                if (a.TextAlpha > 2)
                {
                    a.TextDestAlpha = 0;
                }
                if (a.TextAlpha < 0)
                {
                    a.TextChanges++;
                    a.TextDestAlpha = 3;
                    if (a.curTitle == AwardTitle)
                    {
                        a.curTitle = a.Title;
                    }
                    else
                    {
                        a.curTitle = AwardTitle;
                    }
                }

                if (a.TextChanges > 3)
                {
                    a.destCurvePosition = 0;
                }
            }
            for (int i = 0; i < awardPopUps.Count; i++)
            {
                if (awardPopUps[i].KillMe)
                {
                    awardPopUps.RemoveAt(i);
                    i--;
                }
            }
        }
        void DrawAwardPopUps()
        {
            foreach (AwardPopUp a in awardPopUps)
            {
                // Draw the picture
                spriteBatch.Begin();
                spriteBatch.Draw(a.image, new Rectangle((int)Position.X, (int)Position.Y, (int)(a.image.Width * a.scale), (int)(a.image.Height * a.scale)), null, new Color(Color.White, a.Alpha), 0, new Vector2(a.image.Width / 2, a.image.Height / 2), SpriteEffects.None, 0);

                ///////////////////////////////////////////////
                // Draw the text

                float textAlpha = a.TextAlpha;
                if (textAlpha < 0)
                    textAlpha = 0;
                if (textAlpha > 1)
                    textAlpha = 1;

                Vector2 x = new Vector2(Font.MeasureString(a.curTitle).X / 2, Font.MeasureString(a.curTitle).Y / 2);
                spriteBatch.DrawString(Font, a.curTitle, new Vector2(AwardComponent.Position.X, AwardComponent.Position.Y), new Color(Color.White, a.TextAlpha), 0, x, a.scale, SpriteEffects.None, 0);
                spriteBatch.End();
            }
        }


        #endregion
        #region DLCRemove
        #endregion
        #region Initialize

        void InitializeAwards()
        {
            AwardList = new List<Award>();
            
            this.CreateAward(0, "Naked Stench", "Collected 0 Acme Man Blast in a game.", true);
            this.CreateAward(1, "Close to Nature", "Collected 1 Acme Man Blast in a game.", true);
            this.CreateAward(4, "MAN-boy award", "Collected 4 Acme Man Blast in a game.", true);
            this.CreateAward(7, "Pipe and Slippers", "Collected 7 Acme Man Blast in a game.", true);
            this.CreateAward(10, "Golden Armpit", "Collected 10 Acme Man Blast in a game.", true);
            this.CreateAward(15, "Lookout-Ladies!", "Collected 15 Acme Man Blast in a game.", true);
            this.CreateAward(20, "MANLY PhD", "Collected 20 Acme Man Blast in a game.", true);
            this.CreateAward(25, "The MANLY-MESSIAH", "Collected 25 Acme Man Blast in a game.", true);

            
            UpdateAwardNames();
        }

        void CreateAward(int points, string title, string desc, bool hidden)
        {
            Award award = new Award();
            award.Title = title;
            award.Desc = desc;
            award.Points = points;
            award.Hidden = hidden;
            award.HasGotten = false;
            AwardList.Add(award);
        }


        #endregion

        public static void ShowAwardsScreen(ScreenManager screenManager)
        {
            ButtonPromptsComponent.ReleasePrompts();
            screenManager.AddScreen(new DisplayAwardsScreen(awardComponent), null);
        }

        #region DisplayAwardsScreen
        class DisplayAwardsScreen : GameScreen
        {
            private AwardComponent awardComponent;
            private int YOffset;
            private int Height;
            private Rectangle safeRect;
            private int TimeSinceStart;
            private float ScreenAlpha;
            private float ScreenDestAlpha = 1;
            private bool nowExiting;

            static bool haveTransitionedOff;

            public DisplayAwardsScreen(AwardComponent a)
            {
                awardComponent = a;
                this.TimeSinceStart = Environment.TickCount;
                TransitionOnTime = TimeSpan.FromSeconds(0.5);
                TransitionOffTime = TimeSpan.FromSeconds(0.5);
                IsPopup = true;
            }

            public override void OnTransitionOff()
            {
                base.OnTransitionOff();

                if (haveTransitionedOff == false)
                {
                    BloomComponent.TransitionTo(BloomSettings.PresetSettings[0], false);
                    haveTransitionedOff = true;
                    if (MainMenuScreen.IsScreenActive())
                    {
                        MainMenuScreen.AddButtonPrompts();
                    }
                }
            }

            public override void LoadContent()
            {
                base.LoadContent();
                haveTransitionedOff = false;
                BloomComponent.TransitionTo(BloomSettings.PresetSettings[1], true);
                safeRect = this.ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;
                Height = AwardComponent.awardImg_P1.Height + 15;

                ButtonPromptsComponent.AddPrompt("leftthumbstick", "Move",
                    new Vector2(40,40), ScreenManager.Font,
                    ButtonPromptsComponent.ButtonPromptPosition.BottomRight);

                ButtonPromptsComponent.AddPrompt("b", "Back",
                    new Vector2(40, 40), ScreenManager.Font,
                    ButtonPromptsComponent.ButtonPromptPosition.BottomRight);
            }
            public override void UnloadContent()
            {
                base.UnloadContent();
            }

            public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
            {
                base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (ScreenAlpha < ScreenDestAlpha)
                    ScreenAlpha += 0.02f;

                if (ScreenAlpha > ScreenDestAlpha)
                    ScreenAlpha -= 0.03f;

                if (nowExiting)
                    if (ScreenAlpha < 0.05f)
                        ExitScreen();

                if (!nowExiting)
                {
                    if (Control.Input.buttonhit_Y)
                    {
                        AwardComponent.GetAward("Adventurer", Control.ControllingPlayer, Control.ControllingPlayer.NameFromPlayer(), "");
                    }

                    GamePadState currentState = GamePad.GetState(Control.ControllingPlayer);
                    if (Control.Input.dir.Y < 0 ||
                        (currentState.ThumbSticks.Left.Y > 0.2f))
                    {
                        YOffset += 5;
                    }
                    if (Control.Input.dir.Y > 0 ||
                        (currentState.ThumbSticks.Left.Y < -0.2f))
                    {
                        YOffset -= 5;
                    }
                    if (YOffset > 0)
                    {
                        YOffset = 0;
                    }
                    if (YOffset < -((AwardComponent.AwardList.Count - 5) * Height))
                    {
                        YOffset = -((AwardComponent.AwardList.Count - 5) * Height);
                    }

                    if (Environment.TickCount > TimeSinceStart + 500)
                        if (Control.Input.buttonhit_A || Control.Input.buttonhit_B || Control.Input.buttonhit_select)
                        {
                            ButtonPromptsComponent.ReleasePrompts();
                            nowExiting = true;
                            ScreenDestAlpha = 0;
                        }
                }
            }

            public override void Draw(GameTime gameTime)
            {
                base.Draw(gameTime);

                BloomComponent.Draw(gameTime);

                
                SpriteBatch batch = ScreenManager.SpriteBatch;
                
                batch.Begin();
                int n = 0;
                int awardsGotten = 0;
                int awardsPointsGotten = 0;
                int textPositionY = (int)((AwardComponent.awardImg_P1.Height / 2) - (AwardComponent.Font.MeasureString("ABC123").Y / 2));
                foreach (AwardComponent.Award a in AwardComponent.AwardList)
                {
                    if (a.HasGotten)
                    {
                        awardsGotten++;
                        awardsPointsGotten += a.Points;
                    }

                    int y = safeRect.Y + YOffset + (n * Height);

                    Texture2D tx = AwardComponent.awardImg_P1;
                    if (!a.HasGotten)
                    {
                        tx = AwardComponent.awardImg_locked;
                    }
                    batch.Draw(tx, new Vector2(safeRect.X, y), doColor(Color.White, 0.8f));
                    string title = a.Title + " (" + a.Points.ToString() + "a" + ")";
                    string desc = a.Desc;
                    if (a.Hidden)
                    {
                        title = "????";
                        desc = "??????";
                    }

                    string s2 = "";
                    if (a.HasGotten)
                    {
                        s2 = "Completed by " + a.GamerWhoGotIt + " on " + a.gotWhen.ToString();
                    }

                    batch.DrawString(AwardComponent.Font, title, new Vector2(safeRect.X + 100, y + (textPositionY / 2)), doColor(Color.White));
                    batch.DrawString(AwardComponent.Font, desc, new Vector2(safeRect.X + AwardComponent.awardImg_P1.Width + 30, y + 20 - textPositionY / 1.5f), doColor(Color.White));
                    batch.DrawString(AwardComponent.Font, s2, new Vector2(safeRect.X + AwardComponent.awardImg_P1.Width + 30, y + 20 + textPositionY / 1.5f), doColor(Color.White));
                    n++;
                }

                string s = "Awardments Unlocked: " + awardsGotten.ToString() + " / " + AwardComponent.AwardList.Count.ToString();
                batch.DrawString(AwardComponent.Font, s, new Vector2(safeRect.X + safeRect.Width - AwardComponent.Font.MeasureString(s).X, safeRect.Top), doColor(Color.Yellow));
                string s3 = "Total a: " + awardsPointsGotten.ToString() + "a";
                batch.DrawString(AwardComponent.Font, s3, new Vector2(safeRect.X + safeRect.Width - AwardComponent.Font.MeasureString(s).X, safeRect.Top + 40), doColor(Color.Yellow));
                batch.End();

            }

            private Color doColor(Color color)
            {
                return new Color(color, ScreenAlpha);
            }

            private Color doColor(Color color, float alpha)
            {
                float tempAlpha = ScreenAlpha;
                if (tempAlpha > alpha)
                    tempAlpha = alpha;
                return new Color(color, tempAlpha);
            }

            


        }
        #endregion

        #region AwardPopUp
        class AwardPopUp
        {
            public float TextAlpha;
            public float TextDestAlpha;
            public string curTitle;
            public string Title;
            public float scale;
            public float curvePosition;
            public float destCurvePosition;
            public float Alpha;
            public float destAlpha;
            public Texture2D image;
            public int TextChanges;
            public bool KillMe;
        }
        #endregion
    }
}
