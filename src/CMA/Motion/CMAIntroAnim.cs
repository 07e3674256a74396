/*
 * Intro timeline that fades and moves a line of text, plays a voice clip, and spins and scales an
 * image, all built in LoadContent before the timeline's own loading runs. Draw prints the running
 * time in the corner before drawing the timeline.
 */
using System;
using ObmeDor.MotionGraphics;
using ObmeDor.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;


namespace ObmeDor.CMA.Motion
{
    public class CMAIntroAnim : TimeLine
    {
        public CMAIntroAnim()
            : base(4, true)
        {
        }

        public override void LoadContent(Game game)
        {
            MGText testText = new MGText("Garrerel Studios Presents", TransitionScreen.largeFont, 100, 100);
            MGImage testImage = new MGImage(game.Content.Load<Texture2D>(@"textures/UI/cm_print_image"), 800, 400);
            MGSoundEffect sound = new MGSoundEffect(game.Content.Load<SoundEffect>(@"audio/voice/events/gameover"), 1, 0f, 0f, false);

            AddObject(testText, 0.0f, 3f);
            AddObject(sound, 0.5f, 0.5f);
            AddObject(testImage, 1f, 2f);

            // The keys rise from 0 at input 0 to 1 at input 0.5, then fall back to 0 at input 1.
            // Every modifier below uses this one curve, so all the effects peak and settle
            // together.
            Curve rangeCurve = new Curve();
            rangeCurve.Keys.Add(new CurveKey(0.0f, 0.0f));
            rangeCurve.Keys.Add(new CurveKey(0.5f, 1.0f));
            rangeCurve.Keys.Add(new CurveKey(1.0f, 0.0f));

            // The same instance drives both the text alpha and the image scale.
            MGModFloat modF = new MGModFloat(0, 1, rangeCurve);
            testText.alpha.mgModFloat = modF;
            testText.position.mgModVector2 = new MGModVector2(new Vector2(100, 100), new Vector2(400, 200), rangeCurve);

            testImage.CenterOnOrigin();
            testImage.scale.mgModFloat = modF;
            // The range of 0 to 2π is one full turn, reached when the curve peaks.
            testImage.rotation.mgModFloat = new MGModFloat(0, (float)(2 * Math.PI), rangeCurve);

            base.LoadContent(game);
        }

        public override void Draw(SpriteBatch spriteBatch, float timeSeconds)
        {
            // The time label is drawn in its own Begin/End pair before base.Draw, so the
            // timeline's objects are drawn after it.
            spriteBatch.Begin();
            spriteBatch.DrawString(TransitionScreen.mediumFont, "INTRO TIME: " + this.time, Vector2.Zero, Color.White);
            spriteBatch.End();
            base.Draw(spriteBatch, timeSeconds);
        }
    }
}
