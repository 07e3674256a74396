/*
 * A play screen that loads shared game content. After the base screen's own loading, it loads the
 * textures through TextureManager and then GameData's content, both against the running game.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    public class ContentLoadScreen : PlayScreen
    {
        public ContentLoadScreen()
        {
            loadWeight = 75;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            TextureManager.LoadTextures(game);

            GameData.LoadContent(game);
        }
    }
}
