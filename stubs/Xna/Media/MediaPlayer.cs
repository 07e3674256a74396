// Stand-in for XNA Game Studio 3.1: songs and the media player. Nothing is heard; the player
// keeps the state the game reads back, and the visualisation data is silence.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState { Stopped, Playing, Paused }

    public class Song
    {
        internal Song()
        {
        }

        public TimeSpan Duration
        {
            // Always zero in this stub, where XNA gives the song's length.
            get { return TimeSpan.Zero; }
        }
    }

    public class MediaQueue
    {
        public Song ActiveSong { get; internal set; }
    }

    public class VisualizationData
    {
        public VisualizationData()
        {
            Frequencies = new ReadOnlyCollection<float>(new float[256]);
        }

        public ReadOnlyCollection<float> Frequencies { get; private set; }
    }

    public static class MediaPlayer
    {
        private static MediaQueue queue = new MediaQueue();

        public static MediaQueue Queue
        {
            get { return queue; }
        }

        public static MediaState State { get; private set; }

        public static bool GameHasControl
        {
            get { return true; }
        }

        public static bool IsRepeating { get; set; }
        public static bool IsVisualizationEnabled { get; set; }
        public static float Volume { get; set; }

        public static void Play(Song song)
        {
            queue.ActiveSong = song;
            State = MediaState.Playing;
        }

        public static void Pause()
        {
            if (State == MediaState.Playing)
            {
                State = MediaState.Paused;
            }
        }

        public static void Resume()
        {
            if (State == MediaState.Paused)
            {
                State = MediaState.Playing;
            }
        }

        /// <summary>
        /// Leaves the data untouched here, so frequencies stay zero; XNA fills it from the playing
        /// song.
        /// </summary>
        public static void GetVisualizationData(VisualizationData visualizationData)
        {
        }
    }
}
