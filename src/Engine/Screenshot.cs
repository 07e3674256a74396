/*
 * Takes screenshots of the game. The back buffer is copied into a texture on the calling thread,
 * and a new thread then writes it as a PNG. Files go into a fixed folder that the constructor
 * creates if it is missing. The worker reads the texture and the name from fields that
 * TakeScreenshot sets just before starting it. Each file name joins the given name with a local
 * timestamp.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using System.Threading;
using System.IO;

namespace ObmeDor.Engine
{
    public class Screenshot
    {
        private ResolveTexture2D screenshotRT;
        private String screenshotPath;
        private String name;

        public Screenshot()
        {
            screenshotPath = @"D:\2009\ObmeDor\Game\screenshots\maps";
            if( !Directory.Exists( screenshotPath ) )
            {
                Directory.CreateDirectory( screenshotPath );
            }
        }

        public void TakeScreenshot( GraphicsDevice device, String filename )
        {
            name = filename;
            
            int width = device.PresentationParameters.BackBufferWidth;
            int height = device.PresentationParameters.BackBufferHeight;

            // Copying the back buffer happens on the calling thread; only naming and writing the
            // file are moved to the worker.
            screenshotRT = new ResolveTexture2D( device, width, height, 1, SurfaceFormat.Color );
            device.ResolveBackBuffer( screenshotRT );
            
            Thread screenShotThread = new Thread( new ThreadStart( ScreenshotThread ) );
            screenShotThread.Start();
        }

        private void ScreenshotThread()
        {
            // Saving is skipped if the texture has already been disposed. After a save, the worker
            // disposes the texture itself.
            if( !screenshotRT.IsDisposed )
            {
                String saveTime = DateTime.Now.ToString( "yyyyMMdd_HHmmss" );
                int fileCount = 1;
                // When a name is already taken, a counter suffix is appended, and suffixes build
                // up: a timestamp T becomes "T (1)" and then "T (1) (2)".
                while( File.Exists(String.Format("{0}\\{1}_{2}.png",screenshotPath,name,saveTime)) )
                {
                    saveTime = saveTime + " (" + fileCount + ")";
                    fileCount++;
                }

                String path = String.Format( "{0}\\{1}_{2}.png", screenshotPath, name, saveTime);
                screenshotRT.Save( path, ImageFileFormat.Png );
                // The texture is released right after saving, so each capture creates a fresh one.
                screenshotRT.Dispose();
            }
        }
    }
}
