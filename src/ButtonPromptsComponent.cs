/*
 * Keeps a static, shared list of controller-button prompts, each an icon with a text label, that
 * any screen can add and release, and draws them every frame from one registered component
 * instance. Initialize must run first: it creates the list and loads the icon textures, and Draw
 * returns early until that load has set ContentHasLoaded. A prompt is pinned either to a corner of
 * the viewport's TitleSafeArea or to an explicit pixel position. Corner prompts stack in list
 * order, and right-hand corners are aligned by the widest prompt there. Added prompts fade in
 * while Alive, fade out once released, and Draw removes them when fully transparent.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarWrapper
{
    public class ButtonPromptsComponent : DrawableGameComponent
    {
        /// <summary>
        /// One prompt. When position is NULL, overridePosition is used instead of a corner; size is
        /// the icon's pixel size, and the label is drawn just to the right of the icon.
        /// </summary>
        public class Button
        {
            public ButtonPromptPosition position;
            public string text;
            /// <summary>
            /// Icon code 1 to 14 set by FillButtonInfo; Draw re-fetches the texture from it each
            /// frame, while 0 leaves texture as supplied.
            /// </summary>
            public int kind;
            public int id;
            public Vector2 size;
            public SpriteFont font;
            public Texture2D texture;
            public Vector2 overridePosition;
            /// <summary>
            /// Opacity from 0 to 1, advanced by Draw; Alive picks the direction of the fade.
            /// </summary>
            public float Alpha;
            public bool Alive;
        }

        public enum ButtonPromptPosition
        {
            TopLeft,
            TopRight,
            BottomRight,
            BottomLeft,
            /// <summary>
            /// Not a corner: selects the prompt's overridePosition.
            /// </summary>
            NULL
        }

        const int FontYOffset = 0;

        /// <summary>
        /// Null until Initialize runs, so calling AddPrompt before that throws a
        /// NullReferenceException.
        /// </summary>
        public static List<Button> buttonList;
        public static SpriteBatch spriteBatch;

        //Texture2Ds
        public static Texture2D xboxButtonA { get; private set; }
        public static Texture2D xboxButtonB { get; private set; }
        public static Texture2D xboxButtonX { get; private set; }
        public static Texture2D xboxButtonY { get; private set; }
        public static Texture2D xboxDPad { get; private set; }
        public static Texture2D xboxLeftThumbstick { get; private set; }
        public static Texture2D xboxRightThumbstick { get; private set; }
        public static Texture2D xboxBack { get; private set; }
        public static Texture2D xboxGuide { get; private set; }
        public static Texture2D xboxLeftShoulder { get; private set; }
        public static Texture2D xboxLeftTrigger { get; private set; }
        public static Texture2D xboxRightShoulder { get; private set; }
        public static Texture2D xboxRightTrigger { get; private set; }
        public static Texture2D xboxStart { get; private set; }

        static SpriteFont defaultFont;

        /// <summary>
        /// Scratch value, overwritten with each prompt's icon height in Draw before it is used.
        /// </summary>
        static int HEIGHT = 0;
        /// <summary>
        /// Guards Draw, which can run before Initialize has built the list and loaded the textures.
        /// </summary>
        static bool ContentHasLoaded = false;

        static ContentManager content;
        public static void Initialize(ContentManager contentManager, SpriteBatch sBatch)
        {
            // Creating a new list drops any prompts already registered.
            buttonList = new List<Button>();
            content = contentManager;
            spriteBatch = sBatch;
            Load();
        }

        public ButtonPromptsComponent(Game gm)
            : base(gm)
        {
            
        }

        static void Load()
        {
            //Load texture2Ds
            string promptPath = "ButtonPrompts\\";
            xboxButtonA = content.Load<Texture2D>(promptPath + "xboxControllerButtonA");
            xboxButtonB = content.Load<Texture2D>(promptPath + "xboxControllerButtonB");
            xboxButtonX = content.Load<Texture2D>(promptPath + "xboxControllerButtonX");
            xboxButtonY = content.Load<Texture2D>(promptPath + "xboxControllerButtonY");
            xboxDPad = content.Load<Texture2D>(promptPath + "xboxControllerDPad");
            xboxLeftThumbstick = content.Load<Texture2D>(promptPath + "xboxControllerLeftThumbstick");
            xboxBack = content.Load<Texture2D>(promptPath + "xboxControllerBack");
            xboxGuide = content.Load<Texture2D>(promptPath + "xboxControllerButtonGuide");
            xboxLeftShoulder = content.Load<Texture2D>(promptPath + "xboxControllerLeftShoulder");
            xboxLeftTrigger = content.Load<Texture2D>(promptPath + "xboxControllerLeftTrigger");
            xboxRightShoulder = content.Load<Texture2D>(promptPath + "xboxControllerRightShoulder");
            xboxRightThumbstick = content.Load<Texture2D>(promptPath + "xboxControllerRightThumbstick");
            xboxRightTrigger = content.Load<Texture2D>(promptPath + "xboxControllerRightTrigger");
            xboxStart = content.Load<Texture2D>(promptPath + "xboxControllerStart");

            defaultFont = content.Load<SpriteFont>("Fonts\\Fill_23");

            // Set only after every texture is assigned, so Draw never works with a half-loaded
            // set.
            ContentHasLoaded = true;
        }

        public static void AddPrompt(Button b)
        {
            // Starts transparent so the prepared prompt fades in; its id, kind and texture are
            // used exactly as the caller set them.
            b.Alpha = 0;
            b.Alive = true;
            buttonList.Add(b);
        }

        public static void AddPrompt(string button, string text, Vector2 size, SpriteFont font, ButtonPromptPosition pos)
        {
            Button b = new Button();
            // The id is the list length at the time of adding, which is the prompt's index before
            // any removals.
            b.id = buttonList.Count;
            b.text = text;
            b.position = pos;
            b.size = size;
            b.font = font;

            // Trigger icons are narrowed to 60% width, so a 40-pixel size becomes 24; the match
            // ignores case, like FillButtonInfo.
            if (button.ToUpper() == "RT" || button.ToUpper() == "LT")
            {
                b.size.X *= 0.6f;
            }

            FillButtonInfo(b, button);
            buttonList.Add(b);
        }

        public static void AddPrompt(string button, string text, Vector2 size, SpriteFont font, Vector2 position)
        {
            Button b = new Button();
            b.id = buttonList.Count;
            b.text = text;
            b.position = ButtonPromptPosition.NULL;
            b.size = size;
            b.font = font;

            // The pixel position is used as given, with no TitleSafeArea offset or stacking, and
            // trigger icons are not narrowed on this path.
            b.overridePosition = position;

            FillButtonInfo(b, button);

            buttonList.Add(b);
        }

        static void FillButtonInfo(Button b, string button)
        {
            b.Alive = true;
            b.Alpha = 0;

            // Names are matched case-insensitively; an unrecognised name leaves kind 0 and texture
            // null.
            switch (button.ToUpper())
            {
                case "A":
                    {
                        b.kind = 1;
                        b.texture = xboxButtonA;
                        break;
                    }
                case "B":
                    {
                        b.kind = 2;
                        b.texture = xboxButtonB;
                        break;
                    }
                case "X":
                    {
                        b.kind = 3;
                        b.texture = xboxButtonX;
                        break;
                    }
                case "Y":
                    {
                        b.kind = 4;
                        b.texture = xboxButtonY;
                        break;
                    }
                case "LEFTTHUMBSTICK":
                    {
                        b.kind = 5;
                        b.texture = xboxLeftThumbstick;
                        break;
                    }
                case "RIGHTTHUMBSTICK":
                    {
                        b.kind = 6;
                        b.texture = xboxRightThumbstick;
                        break;
                    }
                case "DPAD":
                    {
                        b.kind = 7;
                        b.texture = xboxDPad;
                        break;
                    }
                case "LB":
                    {
                        b.kind = 8;
                        b.texture = xboxLeftShoulder;
                        break;
                    }
                case "RB":
                    {
                        b.kind = 9;
                        b.texture = xboxRightShoulder;
                        break;
                    }
                case "LT":
                    {
                        b.kind = 10;
                        b.texture = xboxLeftTrigger;
                        break;
                    }
                case "RT":
                    {
                        b.kind = 11;
                        b.texture = xboxRightTrigger;
                        break;
                    }
                case "START":
                    {
                        b.kind = 12;
                        b.texture = xboxStart;
                        break;
                    }
                case "BACK":
                    {
                        b.kind = 13;
                        b.texture = xboxBack;
                        break;
                    }
                case "GUIDE":
                    {
                        b.kind = 14;
                        b.texture = xboxGuide;
                        break;
                    }
            }
        }

        public static void ReleasePrompts()
        {
            foreach (Button b in buttonList)
            {
                // Prompts are only flagged; Draw fades each one out by 0.05 per call, about 20
                // calls, and then removes it.
                b.Alive = false;
            }
        }

        public static void ReleasePrompts(bool NOW)
        {
            // The argument is not read; this drops every prompt at once with no fade.
            buttonList.Clear();
        }

        public override void Draw(GameTime gameTime)
        {
            //Don't do anything until the content's done loading
            base.Draw(gameTime);
            if (ContentHasLoaded == false)
            {
                return;
            }

            // Per-corner slot counters start at -1, so the first prompt in a corner gets slot 0.
            int TR = -1;
            int BR = -1;
            int BL = -1;
            int TL = -1;

            foreach (Button b in buttonList)
            {
                if (b != null)
                {
                    if (b.Alive)
                    {
                        // Fades move per Draw call rather than per elapsed time: fading in at 0.03
                        // reaches the 1.0 clamp after 34 calls, and fading out at 0.05 reaches 0
                        // after 20.
                        b.Alpha += 0.03f;
                        if (b.Alpha > 1.0f)
                        {
                            b.Alpha = 1.0f;
                        }
                    }
                    else
                    {
                        b.Alpha -= 0.05f;
                        if (b.Alpha <= 0.0f)
                        {
                            // Clamping to exactly 0.0f is what lets the equality test in the
                            // removal loop match.
                            b.Alpha = 0.0f;
                        }
                    }

                    // Corner layouts are placed inside the current viewport's TitleSafeArea.
                    Rectangle rect = GraphicsDevice.Viewport.TitleSafeArea;
                    HEIGHT = (int)b.size.Y;
                    Vector2 offsettedPosition = new Vector2();
                    switch (b.position)
                    {
                        case ButtonPromptPosition.TopLeft:
                            {
                                TL++;
                                offsettedPosition.X = rect.X;
                                // Top corners stack downward from the top edge, one icon height
                                // per slot.
                                offsettedPosition.Y = rect.Y + TL * HEIGHT;
                                break;
                            }
                        case ButtonPromptPosition.TopRight:
                            {
                                TR++;
                                // Right corners share one left edge: the right edge minus the
                                // widest prompt there, counting icon plus label, so the widest
                                // label ends at the right edge.
                                offsettedPosition.X = rect.X + rect.Width - GetMaxTR();
                                offsettedPosition.Y = rect.Y + TR * (HEIGHT);
                                break;
                            }
                        case ButtonPromptPosition.BottomLeft:
                            {
                                BL++;
                                offsettedPosition.X = rect.X;
                                // Bottom corners stack upward using the count of every prompt in
                                // that corner, including ones still fading out, so the layout does
                                // not jump while they fade. Example: TitleSafeArea Y 36, height
                                // 648, two 40-pixel prompts; the first goes at 684 - 80 = 604, the
                                // second at 644, ending on the bottom edge.
                                offsettedPosition.Y = rect.Y + rect.Height - (TotalBLs() * HEIGHT) + (BL * HEIGHT);
                                break;
                            }
                        case ButtonPromptPosition.BottomRight:
                            {
                                BR++;
                                offsettedPosition.X = rect.X + rect.Width - GetMaxBR();
                                offsettedPosition.Y = rect.Y + rect.Height - (TotalBRs() * HEIGHT) + (BR * HEIGHT);
                                break;
                            }
                        case ButtonPromptPosition.NULL:
                            {
                                offsettedPosition.X = b.overridePosition.X;
                                offsettedPosition.Y = b.overridePosition.Y;
                                break;
                            }
                    }

                    Rectangle newRect = new Rectangle((int)offsettedPosition.X, (int)offsettedPosition.Y, (int)b.size.X, (int)b.size.Y);

                    // Prompts with a kind get their icon refreshed from the loaded textures; kind
                    // 0 keeps whatever texture was supplied.
                    if (b.kind != 0)
                        b.texture = GetTextureFromKind(b.kind);
                    if (ContentHasLoaded && spriteBatch != null)
                    {
                        // Each prompt opens and closes its own sprite batch.
                        spriteBatch.Begin();
                        spriteBatch.Draw(b.texture, newRect, new Color(Color.White, b.Alpha));
                        // The label starts at the icon's right edge, shifted vertically by
                        // FontYOffset.
                        spriteBatch.DrawString(b.font, b.text, new Vector2(offsettedPosition.X + b.size.X, offsettedPosition.Y + FontYOffset), new Color(Color.White, b.Alpha));
                        spriteBatch.End();
                    }
                }
            }

            //Remove all buttons if need be
            for (int i = 0; i < buttonList.Count; i++)
            {
                // Only prompts that are released and fully faded are removed; a newly added prompt
                // also has alpha 0 but is still Alive, so it stays. Stepping i back stops the
                // element that shifts into this slot from being skipped.
                if (buttonList[i].Alpha == 0 && buttonList[i].Alive == false)
                {
                    buttonList.RemoveAt(i);
                    i--;
                }
            }
        }

        int GetMaxTR()
        {
            // Largest total width among top-right prompts; sorting and taking Last gives the
            // maximum. Draw calls this only while placing a top-right prompt, so the list is not
            // empty there.
            List<int> lengths = new List<int>();
            foreach (Button b in buttonList)
            {
                if (b.position != ButtonPromptPosition.TopRight)
                {
                    continue;
                }

                int val = GetTotalLength(b);
                lengths.Add(val);
            }

            lengths.Sort();
            return lengths.Last();
        }

        int GetMaxBR()
        {
            List<int> lengths = new List<int>();
            foreach (Button b in buttonList)
            {
                if (b.position != ButtonPromptPosition.BottomRight)
                {
                    continue;
                }

                int val = GetTotalLength(b);
                lengths.Add(val);
            }

            lengths.Sort();
            return lengths.Last();
        }

        Texture2D GetTextureFromKind(int kind)
        {
            // Unknown kinds fall back to the A icon.
            Texture2D result = xboxButtonA;

            switch (kind)
            {
                case 1:
                    result = xboxButtonA;
                    break;

                case 2:
                    result = xboxButtonB;
                    break;

                case 3:
                    result = xboxButtonX;
                    break;

                case 4:
                    result = xboxButtonY;
                    break;

                case 5:
                    result = xboxLeftThumbstick;
                    break;

                case 6:
                    result = xboxRightThumbstick;
                    break;

                case 7:
                    result = xboxDPad;
                    break;

                case 8:
                    result = xboxLeftShoulder;
                    break;

                case 9:
                    result = xboxRightShoulder;
                    break;

                case 10:
                    result = xboxLeftTrigger;
                    break;

                case 11:
                    result = xboxRightTrigger;
                    break;
                case 12:
                    result = xboxStart;
                    break;

                case 13:
                    result = xboxBack;
                    break;

                case 14:
                    result = xboxGuide;
                    break;
            }

            return result;
        }

        int GetTotalLength(Button b)
        {
            // Icon width plus the measured label width, truncated to an int; for example 40 + 95.6
            // gives 135.
            return (int)(b.size.X + b.font.MeasureString(b.text).X);
        }

        int TotalBLs()
        {
            // Counts every bottom-left prompt in the list, whether alive or fading, to anchor that
            // corner's stack to the bottom edge.
            int BLs = 0;
            foreach (Button b in buttonList)
            {
                if (b.position == ButtonPromptPosition.BottomLeft)
                {
                    BLs++;
                }
            }
            return BLs;
        }

        int TotalBRs()
        {
            // Same count for bottom-right prompts, used the same way for the bottom-right stack.
            int BRs = 0;
            foreach (Button b in buttonList)
            {
                if (b.position == ButtonPromptPosition.BottomRight)
                {
                    BRs++;
                }
            }
            return BRs;
        }

    }
}
