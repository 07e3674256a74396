/*
 * A play screen that, when the game uses threaded loading, runs the game's ThreadLoad on a
 * background thread. It calls LoadingDone once on the update thread after both loading and the
 * animation have finished. The loading state lives in static flags, so it is shared by every
 * LoadingScreen and Reset does not touch it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Threading;


namespace ObmeDor.Engine
{
    public class LoadingScreen : PlayScreen
    {

        protected float time;

        //threaded loading
        protected static bool bLoadingThreadStarted;
        protected static bool bLoadingThreadFinished;
        protected static bool bLoadingThreadDone;
        protected Thread loadingThread;

        /// <summary>
        /// Set true by the constructor, so by default finishing waits only on the load.
        /// </summary>
        public static bool bAnimationComplete;
        public static bool bCanSkipAnimation;

        public LoadingScreen()
        {
            //animation will not wait for load-progress
            bAnimationComplete = true;

        }

        public override void Initialize()
        {

        }

        public override void LoadContent()
        {

        }

        public override void Reset()
        {
            base.Reset();

            time = 0;

        }

        //starts gameplay screen content becomes valid in this function
        public override void Update(float totalSeconds)
        {
            base.Update(totalSeconds);

            if (TransitionScreen.game.bUseThreadedLoading == true)
            {
                  
                // Across frames, the first call starts the thread, later calls poll until both
                // flags are set, and then LoadingDone runs once.
                if (bLoadingThreadDone == false)
                {
                    if (bLoadingThreadStarted == true)
                    {
                        if (bLoadingThreadFinished == true &&
                            bAnimationComplete == true)
                        {
                            //clean up thread
                            loadingThread.Abort();
                            LoadingDone();
                            bLoadingThreadDone = true;

                        }
                    }
                    else
                    {
                        ThreadStart ThreadLoad = new ThreadStart(delegate()
                        {
                            TransitionScreen.game.ThreadLoad();
                            // Written on the loading thread and read in a later Update on the
                            // update thread.
                            bLoadingThreadFinished = true;
                        });

                        loadingThread = new Thread(ThreadLoad);
                        bLoadingThreadStarted = true;
                        loadingThread.Start();
                    }

                }
            }
           

            

            time += totalSeconds;

            
        }

        /// <summary>
        /// An empty hook that runs once on the update thread after loading ends; subclasses can
        /// override it.
        /// </summary>
        public virtual void LoadingDone()
        {

        }

        public override void Draw(float totalSeconds)
        {
            // Pauses the drawing thread for 10 ms each frame, which leaves processor time to the
            // loading thread.
            Thread.Sleep(10);
        }
    }
}
