/*
 * Holds, in static fields, the textures, colors and per-map tables shared by menus and the HUD,
 * all set once by LoadTextures. Each content load is followed by an increment of
 * game.currLoadWeight, which counts load steps. Fields stay null until LoadTextures has run.
 * InitPlayerSkinColors is called from it only after playerColors is filled, because four skin
 * colors reuse those entries.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ObmeDor.Engine;


namespace ObmeDor.CMA
{
    public static class TextureManager
    {
        /// <summary>
        /// Number of fur colours; it sizes the colour table and the glow colour menu.
        /// </summary>
        public const int NumSkinColors = 16;

        /// <summary>
        /// Engine passed to the most recent LoadTextures call.
        /// </summary>
        static GameEngine game;

        public static Texture2D awardSelector;
        public static Color[] awardColors;

        public static Texture2D roundedRect16_48;

        public static Texture2D[] keyboardNormal;
        public static Texture2D[] keyboardSelected;

        public static NineSliceScaler playerRectSource;
        public static NineSliceRect[] playerRects;
        public static Color[] playerColors;
        public static Color[] teamColors;
        public static byte playerRectAlpha;
        public static Texture2D HUD_static_health;
        public static Texture2D HUD_static_tailspin;
        public static Texture2D HUD_player_health;
        public static Texture2D HUD_player_tailspin;
        public static Texture2D HUD_player_ammo_left;
        public static Texture2D HUD_player_ammo_right;
        public static Texture2D cmPrintImage;

        public static Color roundedRectColor;

        public static float[] mapDiscoRadiusMod;
        public static Vector3[] mapColors;
        public static Vector3[] miniMapColors;

        public static Texture2D controllerGraphic;
        public static Texture2D HUDGraphic;

        public static PlayerSkinColor[] playerSkinColors;

        public static Texture2D furColorTexture;
        public static Texture2D furColorSelector;

        public static void LoadTextures(GameEngine game)
        {
            TextureManager.game = game;
            awardSelector = game.Content.Load<Texture2D>("textures/awards/award_selector");
            game.currLoadWeight++;

            // Eight slots are allocated; the first four are assigned here.
            awardColors = new Color[8];
            awardColors[0] = new Color(140, 120, 83);
            awardColors[1] = Color.Silver;
            awardColors[2] = Color.Gold;
            awardColors[3] = Color.White;

            roundedRect16_48 = game.Content.Load<Texture2D>("textures/UI/rounded_rect_16_48");
            game.currLoadWeight++;

            keyboardNormal = new Texture2D[2];
            keyboardNormal[0] = game.Content.Load<Texture2D>("textures/UI/NameEdit/keyboard_no_caps");
            game.currLoadWeight++;

            keyboardNormal[1] = game.Content.Load<Texture2D>("textures/UI/NameEdit/keyboard_caps");
            game.currLoadWeight++;

            keyboardSelected = new Texture2D[2];
            keyboardSelected[0] = game.Content.Load<Texture2D>("textures/UI/NameEdit/keyboard_no_caps_selected");
            game.currLoadWeight++;

            keyboardSelected[1] = game.Content.Load<Texture2D>("textures/UI/NameEdit/keyboard_caps_selected");
            game.currLoadWeight++;

            playerRectSource = new NineSliceScaler(new Point(48, 48), 16);
            playerRects = new NineSliceRect[Gameplay.MaxPlayers];

            playerColors = new Color[Gameplay.MaxPlayers];
            // Both arrays are sized by MaxPlayers and MaxTeams, while the assignments below write
            // indices 0 to 3, so both limits must be at least 4 or an IndexOutOfRangeException is
            // thrown.
            teamColors = new Color[GameObjects.PlayerMouse.MaxTeams];

            for (int i = 0; i < Gameplay.MaxPlayers; i++)
            {
                // Player panels sit side by side, each 256 wide and 488 tall from y = 112: player
                // 0 starts at x = 128, player 1 at 384 and player 3 at 896.
                playerRects[i] = new NineSliceRect(playerRectSource, new Rectangle(128 + (i * 256), 112, 256, 488));
            }

            playerColors[0] = Color.Red;
            playerColors[1] = Color.Green;
            playerColors[2] = Color.Blue;
            playerColors[3] = Color.Orange;

            teamColors[0] = Color.Cyan;
            teamColors[1] = Color.Yellow;
            teamColors[2] = Color.Magenta;
            teamColors[3] = Color.Gray;

            for (int i = 0; i < GameObjects.PlayerMouse.MaxTeams; i++)
            {
                // Every team color gets an alpha of 212 out of 255, about 83 percent opaque.
                teamColors[i].A = 212;
            }

            HUD_static_health = game.Content.Load<Texture2D>("textures/HUD/static/HUD_static_health");
            game.currLoadWeight++;

            HUD_static_tailspin = game.Content.Load<Texture2D>("textures/HUD/static/HUD_static_tailspin");
            game.currLoadWeight++;

            HUD_player_health = game.Content.Load<Texture2D>("textures/HUD/player/HUD_player_health");
            game.currLoadWeight++;

            HUD_player_tailspin = game.Content.Load<Texture2D>("textures/HUD/player/HUD_player_tailspin");
            game.currLoadWeight++;

            HUD_player_ammo_left = game.Content.Load<Texture2D>("textures/HUD/player/HUD_player_ammo_left");
            game.currLoadWeight++;

            HUD_player_ammo_right = game.Content.Load<Texture2D>("textures/HUD/player/HUD_player_ammo_right");
            game.currLoadWeight++;

            cmPrintImage = game.Content.Load<Texture2D>("textures/UI/cm_print_image");
            game.currLoadWeight++;

            // Gray at alpha 192, 75 percent opaque, tints the rounded rectangle panels;
            // playerRectAlpha uses the same 192.
            roundedRectColor = Color.Gray;
            roundedRectColor.A = 192;
            playerRectAlpha = 192;

            // Candidate per-map tints, ranging from white (1,1,1) down to mid gray (0.5,0.5,0.5).
            Vector3 mapLower = new Vector3(1, 1, 1);
            Vector3 mapLow = new Vector3(0.9f, 0.9f, 0.9f);
            Vector3 mapMid = new Vector3(1f, 0.8f, 0.8f);
            Vector3 mapMidHigh = new Vector3(0.9f, 0.9f, 0.5f);
            Vector3 mapHigh = new Vector3(0.5f, 0.5f, 0.5f);

            // Indexed per map; each array here holds one entry per map.
            mapColors = new Vector3[(int)EMaps.NumTypes];
            mapColors[0] = mapLow;
            mapColors[1] = mapLower;
            mapColors[2] = mapLower;
            mapColors[3] = mapLower;
            mapColors[4] = mapLower;

            // Minimap tints use the same candidates; only map 2 gets the darker mapHigh.
            miniMapColors = new Vector3[(int)EMaps.NumTypes];
            miniMapColors[0] = mapLower;
            miniMapColors[1] = mapLower;
            miniMapColors[2] = mapHigh;
            miniMapColors[3] = mapLower;
            miniMapColors[4] = mapLower;

            controllerGraphic = game.Content.Load<Texture2D>("textures/UI/Controls/controller_graphic");
            game.currLoadWeight++;

            HUDGraphic = game.Content.Load<Texture2D>("textures/UI/Controls/HUD_graphic");
            game.currLoadWeight++;

            furColorTexture = game.Content.Load<Texture2D>("textures/UI/fur_color_box");
            game.currLoadWeight++;

            furColorSelector = game.Content.Load<Texture2D>("textures/UI/fur_color_selector");
            game.currLoadWeight++;

            // Must run after playerColors is filled, because skin colors 4 to 7 copy entries 0 to
            // 3.
            InitPlayerSkinColors();

            // Per-map radius factors ranging from 1.2 to 1.8.
            mapDiscoRadiusMod = new float[(int)EMaps.NumTypes];
            mapDiscoRadiusMod[0] = 1.5f;
            mapDiscoRadiusMod[1] = 1.8f;
            mapDiscoRadiusMod[2] = 1.5f;
            mapDiscoRadiusMod[3] = 1.2f;
            mapDiscoRadiusMod[4] = 1.2f;
        }

        public static void InitPlayerSkinColors()
        {
            // All sixteen slots are assigned below, each with a display name and one or more
            // colors.
            playerSkinColors = new PlayerSkinColor[NumSkinColors];
            playerSkinColors[0].SetColor("Gray", Color.Gray);
            playerSkinColors[1].SetColor("White", Color.White, Color.White);
            playerSkinColors[2].SetColor("Brown", new Color(102, 51, 0));
            playerSkinColors[3].SetColor("Black", Color.Black);
            // Red, Green, Blue and Orange reuse the player colors, so these four skins match
            // playerColors as it stands when this runs.
            playerSkinColors[4].SetColor("Red", playerColors[0]);
            playerSkinColors[5].SetColor("Green", playerColors[1]);
            playerSkinColors[6].SetColor("Blue", playerColors[2]);
            playerSkinColors[7].SetColor("Orange", playerColors[3]);
            playerSkinColors[8].SetColor("Purple2", new Color(153, 0, 51));
            playerSkinColors[9].SetColor("Pink", Color.Pink);
            playerSkinColors[10].SetColor("Blue2", new Color(0, 102, 102));
            playerSkinColors[11].SetColor("Cream", new Color(255, 233, 185));
            playerSkinColors[12].SetColor("Magenta", Color.Magenta);
            playerSkinColors[13].SetColor("Lime", Color.Lime);
            playerSkinColors[14].SetColor("Cyan", Color.Cyan);
            playerSkinColors[15].SetColor("Yellow", Color.Yellow, new Color(128, 128, 0), Color.Yellow);
        }
    }
}
