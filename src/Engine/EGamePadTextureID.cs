/*
 * Names the gamepad button images; NumTextures, value 3, sizes the texture array and must stay
 * last.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ObmeDor.Engine
{
    //-------------------------------------
    // Game Pad Texture IDs
    //-------------------------------------
    public enum EGamePadTextureID
    {
        A,
        B,
        DPad,
        NumTextures
    }
}
