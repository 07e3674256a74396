/*
 * Base for game-specific event sets, which must implement LoadEvents.
 */
namespace ObmeDor.Engine
{
    public abstract class GameEvents
    {
        protected GameEvents()
        {
        }

        public abstract void LoadEvents();
    }
}
