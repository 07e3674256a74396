using ObmeDor.CMA;

namespace ObmeDor
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (ObmeDor.Engine.GameEngine game = new ObmeDor.Engine.GameEngine())
            {
                game.Run();
            }
        }
    }
#endif
}
