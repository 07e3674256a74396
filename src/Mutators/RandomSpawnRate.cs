/*
 * A mutator that holds a spawn-rate range and a helper that picks a rate within it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObmeDor.Engine;

namespace ObmeDor.Mutators
{
    public class RandomSpawnRate:Mutator
    {
        public float minRate;
        public float maxRate;

        public override void Run()
        {
            base.Run();
        }

        float GetRandomRate()
        {
            // NextDouble lies in [0, 1), so the result falls in [minRate, maxRate); with 2 and 5
            // and a draw of 0.5, it is 3.5.
            float diff = maxRate - minRate;
            float result = (float)(diff * CMA.GameData.random.NextDouble() + minRate);
            return result;
        }
    }
}
