/*
 * Draws the arena's heads-up overlay for up to Gameplay.MaxPlayers players. This covers each
 * player's panel with health, ammo and tail-spin gauges, the match clock, floating text near each
 * player, a fading centred banner, a game-over line and debug outlines of collision and bullet
 * data. LoadTextures must run first: it sets the shared engine reference, loads the white square
 * and large font, and allocates the per-player arrays that every other method indexes.
 * UpdateHUDPositions then places the panels and clock from the saved HUD zoom percentage. Each
 * frame, Update advances the banner and per-player text timers. Draw renders the debug outlines
 * and the stat panels. DrawInGameText projects each living player to screen space and stores that
 * point in playerText, where DrawPlayerStats later reads it to place the floating health bar.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using ObmeDor.Engine;
using ObmeDor.CMA.GameObjects;

namespace ObmeDor.CMA
{
    public class OverlayRenderer : Renderer
    {
        /// <summary>
        /// Vertical pixel step between the three text lines stacked inside a player panel.
        /// </summary>
        private const int HUDTextSpacing = 26;

        #region Members
        /// <summary>
        /// Ammo thresholds for the icon tint: a count above 500 is green, 201 to 500 is yellow, and
        /// 1 to 200 is pulsing red.
        /// </summary>
        private const int ammoMed = 500;
        private const int ammoLow = 200;

        /// <summary>
        /// A plain square stretched to any rectangle, used for one-pixel outline lines and the
        /// full-screen damage tint.
        /// </summary>
        public Texture2D whiteSquareTexture;
        /// <summary>
        /// Only its RGB is used by DrawHealthStatus, which supplies its own alpha from hit points.
        /// </summary>
        public Color healthColor;
        public Color awardColor;
        /// <summary>
        /// Drawn in white by DrawDebugRects after the camera offset; this class reads it but never
        /// writes it.
        /// </summary>
        public Rectangle lastGrenadeRect;

        /// <summary>
        /// Panel rectangle for each player; UpdateHUDPositions rewrites X and Y, while width and
        /// height stay the calculator's constants.
        /// </summary>
        private Rectangle[] playerHUDPosition;
        /// <summary>
        /// Nine-slice backgrounds whose target rectangles are recomputed from each panel grown by 4
        /// pixels per side.
        /// </summary>
        private NineSliceRect[] playerStaticHUDBack;

        /// <summary>
        /// Top-left of the match clock, derived from drawAreaRect in UpdateHUDPositions.
        /// </summary>
        private Vector2 timePos;

        /// <summary>
        /// Banner state: fadingTime counts down from fadingTimeout, and their ratio drives both
        /// alpha and vertical slide.
        /// </summary>
        private string fadingText;
        private Vector2 fadingPos;
        private float fadingTime;
        private float fadingTimeout;
        private bool bFadingFlash;

        /// <summary>
        /// Per-player chain counter, info message and last projected screen point, indexed by
        /// player slot.
        /// </summary>
        private PlayerText[] playerText;
        private PlayerHUDPosCalculator playerHUDPosCalculator;

        /// <summary>
        /// The 1280x720 virtual screen grown or shrunk about its centre by the HUD zoom percentage.
        /// </summary>
        public Rectangle drawAreaRect;

        public SpriteFont smallTextFont;
        public SpriteFont mediumTextFont;
        public SpriteFont largeTextFont;
        public Color largeTextColor;
        #endregion

        #region Initialization
        /// <summary>
        /// Each content load bumps game.currLoadWeight once, so this method adds two to the load
        /// progress. The four hard-coded corner rectangles need Gameplay.MaxPlayers to be at least
        /// four, or indexing throws; they hold until UpdateHUDPositions replaces their X and Y.
        /// </summary>
        public void LoadTextures(GameEngine game)
        {
            // Renderer.game is static on the base class, so every Renderer sees the engine set
            // here.
            Renderer.game = game;
            whiteSquareTexture = game.Content.Load<Texture2D>(@"sprites/white64sqr");
            game.currLoadWeight++;

            healthColor = new Color(255, 0, 0);
            awardColor = new Color(255, 255, 255, 128);

            playerHUDPosition = new Rectangle[Gameplay.MaxPlayers];
            playerHUDPosition[0] = new Rectangle(0, 0, PlayerHUDPosCalculator.HUDWidth, PlayerHUDPosCalculator.HUDHeight);
            playerHUDPosition[1] = new Rectangle(1024, 0, PlayerHUDPosCalculator.HUDWidth, PlayerHUDPosCalculator.HUDHeight);
            playerHUDPosition[2] = new Rectangle(0, 656, PlayerHUDPosCalculator.HUDWidth, PlayerHUDPosCalculator.HUDHeight);
            playerHUDPosition[3] = new Rectangle(1024, 656, PlayerHUDPosCalculator.HUDWidth, PlayerHUDPosCalculator.HUDHeight);

            playerStaticHUDBack = new NineSliceRect[Gameplay.MaxPlayers];
            for (int i = 0; i < Gameplay.MaxPlayers; i++)
            {
                playerStaticHUDBack[i] = new NineSliceRect(TextureManager.playerRectSource);
            }

            playerText = new PlayerText[Gameplay.MaxPlayers];
            for (int i = 0; i < Gameplay.MaxPlayers; i++)
            {
                playerText[i] = new PlayerText();
            }

            playerHUDPosCalculator = new PlayerHUDPosCalculator();

            // These two fonts are copied from TransitionScreen's static fields, so those must
            // already be loaded when this runs.
            smallTextFont = TransitionScreen.defaultFont;
            mediumTextFont = TransitionScreen.mediumFont;
            largeTextFont = game.Content.Load<SpriteFont>(@"fonts/textures/QuantaProEast36_outline");
            game.currLoadWeight++;

            largeTextColor = Color.Yellow;
        }

        /// <summary>
        /// Reads the zoom as a percentage. For example, zoom 90 gives a 1152x648 view, so the
        /// 1280x720 rect is inflated by (-64, -36) to (64, 36, 1152, 648). The clock then lands at
        /// (64 + 576 - 32, 36) = (608, 36). A zoom of 100 leaves the full virtual screen.
        /// </summary>
        public void UpdateHUDPositions()
        {
            int hudZoomAmount = GameData.saveGameContainer.saveGameData.HUDZoomAmount;

            Point hudPos;

            for (int i = 0; i < Gameplay.MaxPlayers; i++)
            {
                hudPos = playerHUDPosCalculator.GetScaledCoordinates(i, hudZoomAmount);
                playerHUDPosition[i].X = hudPos.X;
                playerHUDPosition[i].Y = hudPos.Y;

                Rectangle rect = playerHUDPosition[i];
                // Growing the copy by 4 on each side makes the background 8 pixels wider and
                // taller than the panel, framing it with a margin; the panel itself is untouched.
                rect.Inflate(4, 4);
                playerStaticHUDBack[i].CalculateTargetRects(TextureManager.playerRectSource, rect);
            }

            int virtualWidth = 1280;
            int virtualHeight = 720;

            drawAreaRect = new Rectangle(0, 0, virtualWidth, virtualHeight);
            int viewWidth = (int)((virtualWidth * hudZoomAmount)/100f);
            int viewHeight = (int)((virtualHeight * hudZoomAmount)/100f);
            // Inflate takes half the size change per side, which keeps the rectangle centred on
            // the virtual screen.
            drawAreaRect.Inflate((viewWidth - virtualWidth) / 2, (viewHeight - virtualHeight) / 2);

            // Offsets the clock 32 pixels left of the area's horizontal centre and pins it to the
            // area's top edge.
            timePos = new Vector2(drawAreaRect.X + drawAreaRect.Width / 2 - 32, drawAreaRect.Y);
        }

        #endregion

        #region Update + Draw

        /// <summary>
        /// Advances the banner countdown and every player's text timers by the frame's elapsed
        /// seconds.
        /// </summary>
        public override void Update(float timeSeconds)
        {
            ArenaGameScreen gameScreen = (ArenaGameScreen)game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);

            UpdateFadingTime(timeSeconds);

            for (int i = 0; i < Gameplay.MaxPlayers; i++)
            {
                playerText[i].Update(timeSeconds);
            }
        }

        public override void Draw(float totalSeconds)
        {
            // Outlines are drawn before the HUD text so the panels sit on top of them, and only in
            // the overhead view.
            if (ViewControl.bOverhead == true)
            {
                DrawDebugRects();
            }

            DrawText();
        }

        /// <summary>
        /// Scales the ortho renderer's debug centre rect from projection units to a 1280-wide
        /// screen, then centres it in 1280x720. For example, a projection width of 640 gives scale
        /// 2, so a 200x100 rect becomes 400x200 at (440, 260). Opens and closes its own sprite
        /// batch.
        /// </summary>
        private void DrawDebugBoundingRect()
        {
            ArenaGameScreen gameScreen = (ArenaGameScreen)game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
            CMALevel level = gameScreen.level;

            float scale = 1280f/ViewControl.projectionSize.X;

            Rectangle debugRect = GameData.orthoRenderer.debugCenterRect;
            debugRect.Width = (int)(debugRect.Width * scale);
            debugRect.Height = (int)(debugRect.Height * scale);
            debugRect.X = 0;
            debugRect.Y = 0;
            debugRect.X = (1280 - debugRect.Width) / 2;
            debugRect.Y = (720 - debugRect.Height) / 2;

            game.spriteBatch.Begin();
                DrawRect(debugRect);
            game.spriteBatch.End();
        }

        public void DrawRect(Rectangle rect)
        {
            DrawRect(rect, Color.Yellow);
        }

        /// <summary>
        /// Outlines with four one-pixel strips: left, right, top and bottom. The right and bottom
        /// strips sit at X+Width-1 and Y+Height-1, so a rect (10,10,5,5) keeps every pixel within x
        /// 10..14. Needs a sprite batch already begun by the caller.
        /// </summary>
        public void DrawRect(Rectangle rect, Color color)
        {
            game.spriteBatch.Draw(whiteSquareTexture, new Rectangle(rect.X, rect.Y, 1, rect.Height), color);
            game.spriteBatch.Draw(whiteSquareTexture, new Rectangle(rect.X + rect.Width - 1, rect.Y, 1, rect.Height), color);
            game.spriteBatch.Draw(whiteSquareTexture, new Rectangle(rect.X, rect.Y, rect.Width, 1), color);
            game.spriteBatch.Draw(whiteSquareTexture, new Rectangle(rect.X, rect.Y + rect.Height - 1, rect.Width, 1), color);
        }

        /// <summary>
        /// Opens one batch with SaveState so the device state is restored after the HUD. It draws
        /// the clock, then for each slot draws full stats if the player is active and alive, else
        /// the dead panel if flagged dead, else nothing.
        /// </summary>
        public void DrawText()
        {
            ArenaGameScreen gameScreen = (ArenaGameScreen)game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
            PlayerSelectScreen pScreen = (PlayerSelectScreen)game.screenSystem.GetScreen(CMAScreens.PlayerSelectScreen);

            Vector2 pos = new Vector2(0, 400);

            game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            DrawTime(gameScreen.level.time);

            Color textColor = Color.White;
            
            for (int i = 0; i < Gameplay.MaxPlayers; i++)
            {
                if (gameScreen.players[i].bActive && gameScreen.players[i].hitPoints > 0) DrawPlayerStats(i);
                else if (gameScreen.players[i].bDead) DrawDeadPlayerStats(i);
            }
            game.spriteBatch.End();
        }

        /// <summary>
        /// Centres horizontally on the viewport; the top of the text lands half a line below y. The
        /// caller must have begun the sprite batch.
        /// </summary>
        public void DrawCenteredString(SpriteFont font, string text, int y, Color textColor)
        {
            Vector2 size = font.MeasureString(text);

            Vector2 pos = new Vector2(game.graphics.GraphicsDevice.Viewport.Width / 2 - size.X / 2, y + size.Y/2);

            game.spriteBatch.DrawString(font, text, pos, textColor);
        }

        /// <summary>
        /// Splits whole seconds into hours, minutes and seconds, and truncates the fraction to
        /// hundredths. For example, 3725.5 gives hours 1, minutes (3725-3600)/60 = 2, seconds 5 and
        /// hundredths 50, so the result is "01:02:05:50".
        /// </summary>
        public string ConvertTimeToString(float totalSeconds)
        {
            string timeString;
            int minutes;
            int hours;
            int seconds = (int)totalSeconds;
            int hundreds = (int)((totalSeconds - seconds) * 100);

            hours = (int)(totalSeconds / 3600);
            minutes = (seconds - hours * 3600) / 60;
            seconds -= hours * 3600 + minutes * 60;

            timeString = String.Format("{0:00}:{1:00}:{2:00}:{3:00}", hours, minutes, seconds, hundreds);

            return timeString;
        }

        /// <summary>
        /// Drops leading units that are zero: 3725.5 gives "1h 2m 5.50s", 75.25 gives "1m 15.25s"
        /// and 9.5 gives "9.50s". Once hours are shown, minutes appear even when zero.
        /// </summary>
        public string ConvertTimeToStringShort(float totalSeconds)
        {
            string timeString;
            int minutes;
            int hours;
            int seconds = (int)totalSeconds;
            int hundreds = (int)((totalSeconds - seconds) * 100);

            hours = (int)(totalSeconds / 3600);
            minutes = (seconds - hours * 3600) / 60;
            seconds -= hours * 3600 + minutes * 60;

            if (hours > 0)
                timeString = String.Format("{0:0}h {1:0}m {2:0}.{3:00}s", hours, minutes, seconds, hundreds);
            else if (minutes > 0)
                timeString = String.Format("{0:0}m {1:0}.{2:00}s", minutes, seconds, hundreds);
            else
                timeString = String.Format("{0:0}.{1:00}s", seconds, hundreds);

            return timeString;
        }

        /// <summary>
        /// Only values above 999 get group separators from the current culture; for example, 12345
        /// gives "12,345" under an English culture. Smaller values, including negatives, use plain
        /// ToString.
        /// </summary>
        public string ConvertScoreToString(int score)
        {
            if (score > 999)
            {
                return String.Format("{0:0,0}", score);
            }
            else return score.ToString();
        }

        /// <summary>
        /// Moves to the centre of the player's rect, fixes depth at -96, and projects through the
        /// ortho renderer's projection, rotated view and world matrices. The projected depth is
        /// discarded.
        /// </summary>
        public Vector2 PlayerScreenPos(PlayerMouse player)
        {
            Vector2 screenPos = Vector2.Zero;
            Vector3 playerPos = player.transform3D.GetPosition();
            Rectangle playerRect = player.rect;

            playerPos.X = playerPos.X + player.rect.Width/2;
            playerPos.Y = playerPos.Y + player.rect.Height/2;
            playerPos.Z = -96;
            Vector3 screenSpace = GameData.game.GraphicsDevice.Viewport.Project(playerPos,
                 GameData.orthoRenderer.matrixProjection, GameData.orthoRenderer.matrixRotatedView, GameData.orthoRenderer.matrixWorld);
            screenPos.X = screenSpace.X;
            screenPos.Y = screenSpace.Y;
            return screenPos;
        }

        /// <summary>
        /// Same projection as PlayerScreenPos but for any world point at depth 0, with no centring.
        /// </summary>
        public Vector2 GetScreenPos(int x, int y)
        {
            Vector2 screenPos = Vector2.Zero;
            Vector3 worldPos = new Vector3(x, y,0);
            Vector3 screenSpace = GameData.game.GraphicsDevice.Viewport.Project(worldPos,
                 GameData.orthoRenderer.matrixProjection, GameData.orthoRenderer.matrixRotatedView, GameData.orthoRenderer.matrixWorld);

            screenPos.X = screenSpace.X;
            screenPos.Y = screenSpace.Y;
            return screenPos;
        }

        /// <summary>
        /// Runs inside DrawText's open batch. It draws the half-alpha panel background, three
        /// outlined text lines, the static bar in the panel and the floating bar near the player.
        /// Each bar is drawn as a black track overlaid by a player-coloured fill cropped to the
        /// health fraction.
        /// </summary>
        public void DrawPlayerStats(int playerIndex)
        {
            ArenaGameScreen gameScreen = (ArenaGameScreen)game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
            PlayerMouse player = gameScreen.players[playerIndex];
            Rectangle playerRect = player.rect;
            float cameraOffsetX = gameScreen.level.camera2D.cameraOffset.X;
            float cameraOffsetY = gameScreen.level.camera2D.cameraOffset.Y;

            Color colorSolid = TextureManager.playerColors[playerIndex];
            Color colorTransparent = new Color(colorSolid.R, colorSolid.G, colorSolid.B, 128);
            TextureManager.playerRectSource.Draw(game.spriteBatch, playerStaticHUDBack[playerIndex],
                TextureManager.roundedRect16_48, colorTransparent);

            // Text starts 2 pixels above the bottom of the static health bar, so the first line
            // sits just under it.
            Vector2 pos = new Vector2(playerHUDPosition[playerIndex].X + 4, (playerHUDPosition[playerIndex].Y + TextureManager.HUD_static_health.Height) - 2);
            DrawStringWithBaseCoat(smallTextFont, "HEALTH: " + player.hitPoints + "/" + player.startingHP + "  EMP [" + player.empCount + "]", pos, Color.White, Color.Black);
            pos.Y = pos.Y + HUDTextSpacing;
            DrawStringWithBaseCoat(smallTextFont, "FUNDS: " + player.score, pos, Color.White, Color.Black);
            pos.Y = pos.Y + HUDTextSpacing;
            string ammoStr = "[" + player.weapons[0].ammo + "] ";
            string grenadeStr = "[" + player.weapons[1].ammo + "]";
            DrawStringWithBaseCoat(smallTextFont, "AMMO " + ammoStr + grenadeStr, pos, Color.White, Color.Black);

            // This is the point last stored by DrawInGameText, so the floating bar follows the
            // player only as often as that method refreshes it.
            Vector2 textPos = playerText[playerIndex].pos2D;
            Rectangle healthRect = new Rectangle((int)textPos.X, (int)textPos.Y, TextureManager.HUD_player_health.Width, TextureManager.HUD_player_health.Height);
            
            // In overhead view the bar is centred and lifted above the player by half the player's
            // height plus its own height. Otherwise it is only centred, with its top at the
            // projected point.
            if (ViewControl.bOverhead == true)
            {
                healthRect.X = healthRect.X - healthRect.Width / 2;
                healthRect.Y = healthRect.Y - (player.rect.Height / 2 + healthRect.Height);
            }
            else
            {
                healthRect.X = healthRect.X - healthRect.Width / 2;
            }

            Vector2 center = new Vector2(healthRect.Center.X, healthRect.Y);
            center.Y = center.Y + healthRect.Height ;
            game.spriteBatch.Draw(TextureManager.HUD_player_health, healthRect, Color.Black);

            Rectangle playerHealthRect = new Rectangle(playerHUDPosition[playerIndex].X, playerHUDPosition[playerIndex].Y, TextureManager.HUD_static_health.Width, TextureManager.HUD_static_health.Height);
            game.spriteBatch.Draw(TextureManager.HUD_static_health, playerHealthRect, Color.Black);

            // For example, 30 of 120 hit points gives 0.25, so a 64-pixel bar fills 16 pixels. The
            // matching source rect crops the texture instead of squashing it.
            float healthPerc = (float)player.hitPoints / (float)player.startingHP;
            Rectangle r = healthRect;
            r.Width = (int)(healthPerc * healthRect.Width);
            Rectangle source = new Rectangle(0, 0, r.Width, r.Height);

            game.spriteBatch.Draw(TextureManager.HUD_player_health, r, source, TextureManager.playerColors[playerIndex]);

            playerHealthRect.Width = (int)(healthPerc * playerHealthRect.Width);
            source = new Rectangle(0, 0, playerHealthRect.Width, playerHealthRect.Height);
            game.spriteBatch.Draw(TextureManager.HUD_static_health, playerHealthRect, source, TextureManager.playerColors[playerIndex]);

            // Ammo icons are hidden while the infinite-ammo shortcut is on; the tail-spin gauge
            // always shows.
            if (GameData.shortcuts.bInfiniteAmmo == false) 
                DrawHUDAmmo(player, healthRect);

            DrawHUDTailSpin(player, healthRect);
        }

        /// <summary>
        /// Places the gauge 48 pixels right of and 10 below the health bar's top-left, as a black
        /// track. The energy value is used as the width fraction and as all three colour channels.
        /// For example, 0.5 fills half the width in a mid grey, and the fill brightens as energy
        /// grows.
        /// </summary>
        private void DrawHUDTailSpin(PlayerMouse playerMouse, Rectangle healthRect)
        {
            Rectangle spinRect = new Rectangle(healthRect.X + 48, healthRect.Y + 10, TextureManager.HUD_player_tailspin.Width, TextureManager.HUD_player_tailspin.Height);
            game.spriteBatch.Draw(TextureManager.HUD_player_tailspin, spinRect, Color.Black);

            Color color = new Color(playerMouse.tailSpinEnergy, playerMouse.tailSpinEnergy, playerMouse.tailSpinEnergy);
            spinRect.Width = (int)(spinRect.Width * playerMouse.tailSpinEnergy);
            Rectangle source = new Rectangle(0, 0, spinRect.Width, spinRect.Height);
            game.spriteBatch.Draw(TextureManager.HUD_player_tailspin, spinRect, source, color);
        }

        /// <summary>
        /// Tints each ammo icon by its count: above ammoMed it is green, above ammoLow yellow,
        /// above zero a pulsing red, and at zero it is black.
        /// </summary>
        private void DrawHUDAmmo(PlayerMouse playerMouse, Rectangle healthRect)
        {
            // Starting from black means a count at or below zero leaves the icon black.
            Color color = Color.Black;

            // A slot whose weapon has no template gets no icon at all.
            if (playerMouse.weapons[0].weapon.template != null)
            {
                int ammoCount = playerMouse.weapons[0].ammo;
                if (ammoCount > ammoMed)
                {
                    color = Color.Green;
                }
                else if (ammoCount > ammoLow)
                {
                    color = Color.Yellow;
                }
                else if (ammoCount > 0)
                {
                    color = Color.Red;
                    // The colour pulses between black and red at four radians per second of the
                    // player's life time.
                    float blink = (float)Math.Abs(Math.Sin(playerMouse.lifeTime * 4));
                    // Only red is driven by the pulse. For example, lifeTime 0.1 gives |sin(0.4)|
                    // = 0.389, so R is 99 while G and B stay 0.
                    color.R = (byte)(blink * 255);
                }

                // The left icon sits 2 pixels below the floating health bar, aligned to its left
                // edge.
                Rectangle weaponAmmoRect = new Rectangle(healthRect.X, healthRect.Y + healthRect.Height + 2, TextureManager.HUD_player_ammo_left.Width, TextureManager.HUD_player_ammo_left.Height);
                game.spriteBatch.Draw(TextureManager.HUD_player_ammo_left, weaponAmmoRect, color);
            }

            // The right weapon's icon starts from black too.
            if (playerMouse.weapons[1].weapon.template != null)
            {
                color = Color.Black;
                int ammoCount = playerMouse.weapons[1].ammo;
                if (ammoCount > ammoMed)
                {
                    color = Color.Green;
                }
                else if (ammoCount > ammoLow)
                {
                    color = Color.Yellow;
                }
                else if (ammoCount > 0)
                {
                    color = Color.Red;
                    float blink = (float)Math.Abs(Math.Sin(playerMouse.lifeTime * 4));
                    color.R = (byte)(blink * 255);
                }

                // The right icon is placed past the left icon's width plus a 2-pixel gap, so it
                // keeps its spot even when the left slot is empty.
                Rectangle grenadeAmmoRect = new Rectangle(healthRect.X + TextureManager.HUD_player_ammo_left.Width + 2, healthRect.Y + healthRect.Height + 2, TextureManager.HUD_player_ammo_right.Width, TextureManager.HUD_player_ammo_right.Height);
                game.spriteBatch.Draw(TextureManager.HUD_player_ammo_right, grenadeAmmoRect, color);
            }
        }

        /// <summary>
        /// Each message draws only while its timeout is positive, both anchored at the stored
        /// screen point. The chain counter uses the small font in white, and the info message uses
        /// the large font in the player's colour. Needs the batch begun by DrawInGameText.
        /// </summary>
        private void DrawPlayerText(int playerIndex)
        {
            PlayerText playerText = this.playerText[playerIndex];

            if (playerText.chainCounter.timeout > 0)
            {
                playerText.chainCounter.Draw(game.spriteBatch, smallTextFont, playerText.pos2D, Color.White);
            }

            if (playerText.infoMessage.timeout > 0)
            {
                playerText.infoMessage.Draw(game.spriteBatch, largeTextFont, playerText.pos2D, TextureManager.playerColors[playerIndex]);
            }
        }

        /// <summary>
        /// Replaces any current chain text and restarts its clock at zero; chain messages never
        /// flash.
        /// </summary>
        public void SetPlayerChainMessage(int playerIndex, string text, float timeout, bool bFading)
        {
            PlayerText playerText = this.playerText[playerIndex];
            playerText.chainCounter.text = text;
            playerText.chainCounter.time = 0;
            playerText.chainCounter.timeout = timeout;
            playerText.chainCounter.bFlash = false;
            playerText.chainCounter.bFade = bFading;
        }

        /// <summary>
        /// Same reset as the chain message, but info messages always flash.
        /// </summary>
        public void SetPlayerInfoMessage(int playerIndex, string text, float timeout, bool bFading)
        {
            PlayerText playerText = this.playerText[playerIndex];
            playerText.infoMessage.text = text;
            playerText.infoMessage.time = 0;
            playerText.infoMessage.timeout = timeout;
            playerText.infoMessage.bFlash = true;
            playerText.infoMessage.bFade = bFading;
        }

        /// <summary>
        /// The panel background uses alpha 64, half the living panel's 128, so dead panels look
        /// faded. The lines show funds and survival time in the short format.
        /// </summary>
        public void DrawDeadPlayerStats(int playerIndex)
        {
            ArenaGameScreen gameScreen = (ArenaGameScreen)game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
            PlayerMouse player = gameScreen.players[playerIndex];
            Rectangle playerRect = player.rect;

            Color colorSolid = TextureManager.playerColors[playerIndex];
            Color colorTransparent = new Color(colorSolid.R, colorSolid.G, colorSolid.B, 64);
            TextureManager.playerRectSource.Draw(game.spriteBatch, playerStaticHUDBack[playerIndex],
                TextureManager.roundedRect16_48, colorTransparent);

            Vector2 pos = new Vector2(playerHUDPosition[playerIndex].X + 4, (playerHUDPosition[playerIndex].Y + TextureManager.HUD_static_health.Height) - 2);

            DrawStringWithBaseCoat(smallTextFont, "PLAYER DEAD", pos, Color.White, Color.Black);
            pos.Y = pos.Y + HUDTextSpacing;
            DrawStringWithBaseCoat(smallTextFont, "FUNDS: " + player.score, pos, Color.White, Color.Black);
            pos.Y = pos.Y + HUDTextSpacing;
            DrawStringWithBaseCoat(smallTextFont, "LIFE: " + ConvertTimeToStringShort(player.lifeTime), pos, Color.White, Color.Black);
        }

        /// <summary>
        /// Tints the whole back buffer red once hit points fall below 100, with alpha
        /// 255*(100-hp)/200. For example, 60 hp gives 51, 0 hp gives 127 and -20 hp gives 153.
        /// Opens and closes its own batch.
        /// </summary>
        public void DrawHealthStatus(PlayerMouse playerMouse)
        {
            if (playerMouse.hitPoints < 100)
            {
                int alpha = (int)(255 * (100 - playerMouse.hitPoints) / 200.0);
                Color color = new Color(healthColor.R, healthColor.G, healthColor.B, (byte)alpha);
                game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                game.spriteBatch.Draw(whiteSquareTexture, new Rectangle(0, 0, game.graphics.PreferredBackBufferWidth, game.graphics.PreferredBackBufferHeight), color);
                game.spriteBatch.End();
            }
        }

        /// <summary>
        /// Shifts every world rect by the camera offset, with X as given and Y negated. It outlines
        /// collision-cell objects and pickups in yellow, and active bullets and fire particles in
        /// red. The last grenade rect is white. When the collision manager flags a hit, its source,
        /// target and overlap rects are drawn in green, red and blue.
        /// </summary>
        public void DrawDebugRects()
        {
            Point offset = Point.Zero;
            ArenaGameScreen gameScreen = (ArenaGameScreen)game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
            CMALevel level = gameScreen.level;

            offset.X = (int)level.camera2D.cameraOffset.X;
            offset.Y = (int)(-level.camera2D.cameraOffset.Y);

            game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            TileMapCollisionManager collisionMgr = level.collisionMgr;

            //draw block world objects
            GameObject obj;
            Rectangle rect;
            Point mapSize = collisionMgr.GetMapSize();

            TileMapCollisionCell mapCell;

            for (int y = 0; y < mapSize.Y; y++)
            {
                for (int x = 0; x < mapSize.X; x++)
                {
                    mapCell = collisionMgr.GetCell(x, y);
                    // Each cell holds a singly linked list of objects from head through next.
                    for (obj = mapCell.head; obj != null; obj = obj.next)
                    {
                        rect = obj.rect;
                        rect.Offset(offset);
                        DrawRect(rect);
                    }
                }
            }

            BulletSystem bulletSys = level.bulletSystem;
            Rectangle bulletRect;
            Bullet bullet;

            for (int i = 0; i < bulletSys.bullets.Length; i++)
            {
                bullet = bulletSys.bullets[i];
                if (bullet.bActive == false)
                    continue;
                // The bullet position is used as the top-left corner of a square whose side is
                // twice its size.
                bulletRect = new Rectangle((int)bullet.position.X, (int)bullet.position.Y, bullet.size * 2, bullet.size * 2);
                bulletRect.Offset(offset);
                DrawRect(bulletRect, Color.Red);
            }

            bulletSys = level.fireSystem;
            for (int i = 0; i < bulletSys.bullets.Length; i++)
            {
                bullet = bulletSys.bullets[i];
                if (bullet.bActive == false)
                    continue;
                bulletRect = new Rectangle((int)bullet.position.X, (int)bullet.position.Y, bullet.size * 2, bullet.size * 2);
                bulletRect.Offset(offset);
                DrawRect(bulletRect, Color.Red);
            }

            GameObjectManager pickupMgr = level.gameObjMgr[(int)CMAObjectTypes.Pickup];
            for (int i = 0; i < pickupMgr.gameObjects.Count; i++)
            {
                rect = pickupMgr.gameObjects[i].rect;
                rect.Offset(offset);
                DrawRect(rect);
            }

            rect = lastGrenadeRect;
            rect.Offset(offset);
            DrawRect(rect, Color.White);

            if (collisionMgr.bCollision == true)
            {
                rect = collisionMgr.sourceRect;
                rect.Offset(offset);
                DrawRect(rect, Color.Green);
                rect = collisionMgr.targetRect;
                rect.Offset(offset);
                DrawRect(rect, Color.Red);
                rect = collisionMgr.collisionRect;
                rect.Offset(offset);
                DrawRect(rect, Color.Blue);
            }

            game.spriteBatch.End();
        }

        /// <summary>
        /// Sets the countdown and its total to the same value so the fade ratio starts at 1, and
        /// centres the text on the viewport using the large font. A time of zero or less means the
        /// banner never draws.
        /// </summary>
        public void SetFadingText(string text, float time, bool bFlash)
        {
            fadingText = text;
            fadingTime = time;
            fadingTimeout = time;
            bFadingFlash = bFlash;

            Vector2 size = largeTextFont.MeasureString(text);
            fadingPos = new Vector2(game.graphics.GraphicsDevice.Viewport.Width / 2 - size.X / 2, game.graphics.GraphicsDevice.Viewport.Height / 2 - size.Y / 2);
        }

        private void UpdateFadingTime(float timeSeconds)
        {
            // The last step can take fadingTime below zero, which DrawFadingText treats as hidden.
            if (fadingTime > 0)
            {
                fadingTime -= timeSeconds;
            }
        }

        /// <summary>
        /// The ratio goes from 1 to 0 and scales both alpha and Y, so the text slides from the
        /// centre up to the top while fading. For example, a 2-second banner with 0.5 left has
        /// ratio 0.25, alpha 63 and a quarter of the centred Y.
        /// </summary>
        private void DrawFadingText(CMALevel level, float timeSeconds)
        {
            if (fadingTime > 0)
            {
                float scale = (fadingTime / fadingTimeout);
                Color color = Color.Yellow;
                color.A = (byte)(scale * 255);
                if (bFadingFlash == true)
                {
                    // Flashing multiplies RGB by |sin(level.time*4)|, pulsing the text toward
                    // black while alpha keeps fading.
                    float colorScale = (float)Math.Abs(Math.Sin(level.time * 4));
                    color.R = (byte)(colorScale * color.R);
                    color.G = (byte)(colorScale * color.G);
                    color.B = (byte)(colorScale * color.B);
                }
                Vector2 pos = fadingPos;                
                pos.Y = fadingPos.Y * scale;
                game.spriteBatch.Begin();
                game.spriteBatch.DrawString(largeTextFont, fadingText, pos, color);
                game.spriteBatch.End();
            }
        }

        /// <summary>
        /// Centres the text. During the end transition, Y is scaled by gameEndTransitionTime as it
        /// stands, so 0.5 puts it halfway between the top and the centre. The colour always pulses.
        /// </summary>
        private void DrawGameOver(CMALevel level)
        {
            Color color = largeTextColor;
            string text = "Game Over";
            Viewport viewport = level.gameplay.gameEngine.GraphicsDevice.Viewport;
            Vector2 size = largeTextFont.MeasureString(text);
            Vector2 pos = new Vector2(viewport.Width / 2 - size.X / 2, viewport.Height / 2 - size.Y / 2);
            if (level.bGameEndTransition)
            {
                float scale = level.gameEndTransitionTime / 1;
                pos.Y = pos.Y * scale;
            }
            float colorScale = (float)Math.Abs(Math.Sin(level.time * 4));
            color.R = (byte)(colorScale * color.R);
            color.G = (byte)(colorScale * color.G);
            color.B = (byte)(colorScale * color.B);

            game.spriteBatch.Begin();
            game.spriteBatch.DrawString(largeTextFont, text, pos, color);
            game.spriteBatch.End();
        }

        /// <summary>
        /// Draws translucent yellow lines through the viewport centre and prints the camera's focus
        /// and offset beside them.
        /// </summary>
        private void DrawDebugCenterLines(CMALevel level)
        {
            Viewport viewport = level.gameplay.gameEngine.GraphicsDevice.Viewport;
            Color color = Color.Yellow;
            color.A = 128;
            Vector2 pos = new Vector2(viewport.Width / 2 + 20, viewport.Height / 2 - 20);
            Rectangle horiz = new Rectangle(0, viewport.Height / 2, viewport.Width, 2);
            Rectangle vert = new Rectangle(viewport.Width / 2, 0, 2, viewport.Height);

            game.spriteBatch.Begin();
            game.spriteBatch.Draw(TransitionScreen.fadeTexture, horiz, color);
            game.spriteBatch.Draw(TransitionScreen.fadeTexture, vert, color);
            game.spriteBatch.DrawString(smallTextFont, "Camera2D.focus: " + level.camera2D.cameraFocus, pos, color);
            pos.Y = pos.Y + 20;
            game.spriteBatch.DrawString(smallTextFont, "Camera2D.offset: " + level.camera2D.cameraOffset, pos, color);
            game.spriteBatch.End();
        }

        /// <summary>
        /// Prints the flame particle system's active particle count at the top, right of the
        /// centre.
        /// </summary>
        private void DrawDebugFlameThrower(CMALevel level)
        {
            Color color = Color.White;
            Viewport viewport = level.gameplay.gameEngine.GraphicsDevice.Viewport;
            Vector2 pos = new Vector2(viewport.Width / 2 + 20, 0);
            int num = GameData.orthoRenderer.flameFireParticles.GetNumActiveParticles();

            game.spriteBatch.Begin();
            game.spriteBatch.DrawString(smallTextFont, "numParticles.focus: " + num, pos, color);
            game.spriteBatch.End();
        }

        /// <summary>
        /// Shrinks the text uniformly only when it is wider than maxWidth and never enlarges it.
        /// For example, 300 pixels wide with a 200 limit gives scale 0.667, and the height shrinks
        /// to match.
        /// </summary>
        public void DrawStringConstrained(string text, Vector2 pos, float maxWidth, Color color)
        {
            float scale = 1;
            Vector2 size = smallTextFont.MeasureString(text);
            if (size.X > maxWidth)
                scale = maxWidth / size.X;
            game.spriteBatch.DrawString(smallTextFont, text, pos, color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }

        public void DrawStringCenteredConstrained(string text, Vector2 pos, float maxWidth, Color color)
        {
            float scale = 1;
            Vector2 size = smallTextFont.MeasureString(text);
            if (size.X > maxWidth)
                scale = maxWidth / size.X;
            // The origin is in unscaled text units at the top-centre, so pos stays the horizontal
            // centre after scaling.
            Vector2 origin = new Vector2(size.X/2, 0);
            game.spriteBatch.DrawString(smallTextFont, text, pos, color, 0, origin, scale, SpriteEffects.None, 0);
        }        

        /// <summary>
        /// Draws into the batch begun by DrawText, at the spot set by UpdateHUDPositions.
        /// </summary>
        public void DrawTime(float time)
        {
            string timeText = ConvertTimeToStringShort(time);
            DrawStringWithBaseCoat(mediumTextFont, timeText, timePos, Color.White, Color.Black);
        }

        /// <summary>
        /// Outlines the text by drawing the base colour offset one pixel down-right and one
        /// up-left, then the text on top. In deferred mode later draws cover earlier ones, so this
        /// order keeps the text visible.
        /// </summary>
        public void DrawStringWithBaseCoat(SpriteFont font, string text, Vector2 textPos, Color textColor, Color baseColor)
        {
            Vector2 pos = textPos;
            pos.X += 1;
            pos.Y += 1;
            game.spriteBatch.DrawString(font, text, pos, baseColor);
            pos.X -= 2;
            pos.Y -= 2;
            game.spriteBatch.DrawString(font, text, pos, baseColor);
            game.spriteBatch.DrawString(font, text, textPos, textColor);
        }

        /// <summary>
        /// The banner and game-over line open and close their own batches before this method's
        /// batch begins. Only active, living players get a fresh screen point and floating text;
        /// others keep their last stored point.
        /// </summary>
        public void DrawInGameText(float timeSeconds)
        {

            ArenaGameScreen gameScreen = (ArenaGameScreen)game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
            CMALevel level = gameScreen.level;

            DrawFadingText(level, timeSeconds);

            // Game over shows during the end transition, during the end delay, or once gameplay
            // has ended.
            if (level.bGameEndTransition || level.bGameEndDelay || level.gameplay.bGameEnded) DrawGameOver(level);

            game.spriteBatch.Begin();
            for (int i = 0; i < Gameplay.MaxPlayers; i++)
            {
                if (gameScreen.players[i].bActive && gameScreen.players[i].hitPoints > 0)
                {
                    PlayerMouse playerMouse = gameScreen.players[i];
                    Vector2 screenPos = PlayerScreenPos(playerMouse);
                    playerText[i].pos2D = screenPos;
                    DrawPlayerText(i);
                }
            }
            game.spriteBatch.End();
        }

        /// <summary>
        /// Prints the ortho renderer's debug depth and scale, with the second line one font line
        /// lower.
        /// </summary>
        public void DebugSunburn()
        {
            Vector2 pos = new Vector2(0, 300);

            game.spriteBatch.Begin();
                game.spriteBatch.DrawString(smallTextFont, "DebugZ: " + GameData.orthoRenderer.debugZ, pos, Color.White);
                pos.Y += smallTextFont.LineSpacing;
                game.spriteBatch.DrawString(smallTextFont, "Scale: " + GameData.orthoRenderer.debugScale, pos, Color.White);
            game.spriteBatch.End();
        }
    }
        #endregion
}
