/*
 * Holds the advertised games and draws each game's background either plainly or through a wipe
 * mask. The static Load fills Games with five fixed entries (title, box art, background,
 * description and bullet points) and loads the shared mask effect, blank texture and fonts. Each
 * instance clones the effect and owns a render target. For the masked path, DoRenderTarget must
 * run before Draw in the same frame: it paints a white rectangle over part of the target, and Draw
 * passes that texture to the effect while drawing the background. DrawNormal skips the mask and
 * only tints by alpha.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace AvatarWrapper
{
    class GameAdv
    {
        /// <summary>
        /// Full-screen image drawn behind the text; boxart is drawn separately by the screen at the
        /// left of the safe area.
        /// </summary>
        public Texture2D background;
        public Texture2D boxart;
        public string title;
        public string description;
        /// <summary>
        /// Entries may contain '\n' line breaks, which the screen counts to space the list.
        /// </summary>
        public List<string> bulletpoints;
        /// <summary>
        /// Null until Load runs; the screen indexes it directly, so Load must come before the
        /// screen draws.
        /// </summary>
        public static List<GameAdv> Games;

        /// <summary>
        /// Per-instance clone of the shared effect, so each game keeps its own mask texture and
        /// alpha values when two games are drawn in one frame.
        /// </summary>
        Effect urEffect;
        static Effect effect;
        /// <summary>
        /// Mask texture from the last DoRenderTarget call; null until that runs, and Draw hands it
        /// to the effect.
        /// </summary>
        Texture2D tex;
        static Texture2D blank;
        static SpriteFont font;
        static SpriteFont bulletFont;

        RenderTarget2D rt;

        public static void Load(ContentManager content, GraphicsDevice gd)
        {
            blank = content.Load<Texture2D>("blank");
            // The shared effect is loaded before any GameAdv is built because the constructor
            // clones it.
            effect = content.Load<Effect>("games/effect");
            Games = new List<GameAdv>();

            GameAdv sahf = new GameAdv(gd);
            sahf.title = "Super Avatar Hero Force";
            sahf.boxart = content.Load<Texture2D>("games/sahf");
            sahf.background = content.Load<Texture2D>("games/sahfscreen");
            sahf.description = "Become a hero, fight zombie avatars and giant robots, save the kittens!";
            sahf.bulletpoints = new List<string>() {
                "Full Avatar support - You ARE the Hero!", 
                "5 levels of increasingly ZANY pulse-pounding action,\nplus a full STORY mode!",
                "Watch the city BURN as it becomes progressively more destroyed,\nwhile you fight to defend what's left of it from the UNSTOPPABLE ONSLAUGHT!!!" ,
                "Awardments and Global Scoreboards for each difficulty\nlevel, so everyone else can see how INCREDIBLY AWESOME you are!" ,
                "From Avatars to Zombie Avatars to giant robots to adorable kittens,\nthis game has it all. The only thing it's missing is YOU!",
                "Did we mention it has kittens? Everyone likes kittens."
            };
            Games.Add(sahf);

            GameAdv DA = new GameAdv(gd);
            DA.title = "Dungeon Adventure";
            DA.boxart = content.Load<Texture2D>("games/da");
            DA.background = content.Load<Texture2D>("games/dascreen");
            DA.description = "The first and only Roguelike for the Xbox 360.";
            DA.bulletpoints = new List<string>() {
                "Infinite number of randomly generated dungeons to explore",
                "Full character creator with Avatar support",
                "Global Scoreboards, with both character stats and overall gold",
                "Voted one of the top 10 XBLIGs of 2009 by XBLIGR",
                "\"This is just awesome fun, brilliantly executed and totally faithful\nto the good old days of monochrome monitors and Ultima 1 - when\nimagination filled in the gaps. Much love.\" - XBLIGR",
                "\"Dungeon Adventure is probably my second fave rouge-like. The first is\n an imaginary one that I will get around to making in a few projects time.\"\n- ForumFan77 - XNA Peer Review forums"
            };
            Games.Add(DA);

            GameAdv AGOT = new GameAdv(gd);
            AGOT.title = "A Game of Tennis";
            AGOT.boxart = content.Load<Texture2D>("games/agot");
            AGOT.background = content.Load<Texture2D>("games/agotscreen");
            AGOT.description = "The classic tennis game you love, brought into the 21st century.";
            AGOT.bulletpoints = new List<string>() {
                "Global Scoreboards",
                "Local and online multiplayer",
                "Adaptive difficulty for all player levels",
                "\"...you did a great job! It's amazing how such a simple game holds up \nso well after all this time... but it's the features (online and Global\nScoreboards) that you've added that make it worth the purchase.\"\n- Xbox.com forums",
                "\"Fun to see this classic back in action. Now we need paddle controllers!\"\n- XNA Peer Review forums"
            };
            Games.Add(AGOT);

            GameAdv AT = new GameAdv(gd);
            AT.title = "Awesome Tank";
            AT.boxart = content.Load<Texture2D>("games\\at");
            AT.background = content.Load<Texture2D>("games/atscreen");
            AT.description = "Exposive tank warfare at it's finest.";
            AT.bulletpoints = new List<string>() { 
                "Addictive single player mode", 
                "Local, System Link and LIVE co-op", 
                "Global Scoreboards for all game modes",
                "8/10: \"Awesome Tank in a word is...well...\"Awesome.\" It truly\nlives up to it's name in terms of its fun gameplay, co-op \nmultiplayer, and endless replay value. This is a game you can't\nafford to pass up on.\" - SFX-360.com",
                "\"Sure, there's always the silly programmer's test with crappy\ngraphics but if you download and try each game on the service\nlike I do, you're going to find quite a few gems. And one of \nthese is Awesome Tank.\" - Xbox LIVE Community Team"
            };
            Games.Add(AT);

            GameAdv GF = new GameAdv(gd);
            GF.title = "GameFinder";
            GF.boxart = content.Load<Texture2D>("games\\gf");
            GF.background = content.Load<Texture2D>("games/gfscreen");
            GF.description = "Rate games. Sort games. Find the best games to play.";
            GF.bulletpoints = new List<string>() {
                "Easily search through games on XBLIG to find the right one for you",
                "Share your opinion with other gamers through online ratings",
                "The most advanced sorting features on your Xbox, with\nthree different views, plus keyword, feature, and rating filters",
                "\"The best Indie Game App in the world ever!\nIt is a must have for anyone who wants to not only find the best\ncontent suitable for their gaming taste, their budget, or even\ntheir children - but even browsing through the games on a \nvirtual shelf is awesome in itself!\" - xboxic.com",
                "\"I think this is the only app I've come across which deserves a \nspot in indie games.\" - XNA Peer Review forums",
            };
            Games.Add(GF);

            // The fonts are loaded last, so Font and BulletFont return null until Load completes.
            font = content.Load<SpriteFont>("games\\Font");
            bulletFont = content.Load<SpriteFont>("games\\bulletFont");
        }

        public static SpriteFont Font
        {
            get
            {
                return font;
            }
        }
        public static SpriteFont BulletFont
        {
            get
            {
                return bulletFont;
            }
        }

        public GameAdv(GraphicsDevice gd)
        {
            urEffect = effect.Clone(gd);
            // The height keeps a 16:9 shape. 1920*0.75 = 1440 and 1080*0.75 = 810, so 600 / 1440 *
            // 810 = 337.5, truncated to 337.
            rt = new RenderTarget2D(gd, 600, (int)(600 / (1920f * 0.75f) * 1080f * 0.75f), 0, SurfaceFormat.Color);
        }

        public void DoRenderTarget(SpriteBatch sb, GraphicsDevice gd, float trans, int dir)
        {
            gd.SetRenderTarget(0, rt);
            // Clears to fully transparent black, so parts outside the rectangle stay empty in the
            // mask.
            gd.Clear(ClearOptions.Target, new Color(0, 0, 0, 0), 0, 0);
            sb.Begin();
            // With dir > 0 the white area grows from the left edge: trans 0.25 on the 600-wide
            // target covers x 0 to 150. Otherwise it starts at x = 600 * (1 - 0.25) = 450 and
            // reaches past the right edge, so it grows from the right.
            sb.Draw(blank, dir > 0 ? new Rectangle(0, 0, (int)(rt.Width * trans), rt.Height) : new Rectangle((int)(rt.Width * (1 - trans)), 0, rt.Width, rt.Height), Color.White);
            sb.End();
            // Switches drawing back to the back buffer, then keeps the target's contents as the
            // mask texture.
            gd.SetRenderTarget(0, null);
            tex = rt.GetTexture();
        }

        public void Draw(SpriteBatch sb, Rectangle dest, float alpha)
        {
            urEffect.Parameters["alpha"].SetValue(tex);
            // The effect receives alpha divided by 255; a caller passing 255 sends 1.
            urEffect.Parameters["a"].SetValue(alpha / 255f);
            // SaveStateMode.SaveState puts back, at End, the device state saved at Begin, so the
            // effect's changes don't leak into later drawing.
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            //Effects
            urEffect.Begin();
            // The background is drawn between pass Begin and End so pass 0 of this game's effect
            // applies with the mask and alpha set above.
            urEffect.CurrentTechnique.Passes[0].Begin();
            sb.Draw(background, dest, Color.White);
            urEffect.CurrentTechnique.Passes[0].End();
            urEffect.End();

            sb.End();
        }
        public void DrawNormal(SpriteBatch sb, Rectangle dest, float alpha)
        {
            sb.Begin();
            // No mask here: the background's opacity comes only from alpha.
            sb.Draw(background, dest, new Color(Color.White, alpha));
            sb.End();
        }
    }
}
