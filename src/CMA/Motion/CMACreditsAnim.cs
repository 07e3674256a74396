/*
 * Builds a 20-second looping credits timeline. A music track, a title and a web address stay up
 * the whole time, while four five-second credit pages follow one another, starting at 0, 5, 10 and
 * 15 seconds. Each page has a heading and one to three name lines centred on x = 640. Headings are
 * driven by a scale modifier, and name lines also by position and rotation modifiers, all sharing
 * one curve. Every object is added to the timeline before the base LoadContent loads their
 * content.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using ObmeDor.Engine;

namespace ObmeDor.CMA.Motion
{
    public class CMACreditsAnim : ObmeDor.MotionGraphics.TimeLine
    {
        public ObmeDor.MotionGraphics.MGSoundEffect soundEffect;

        /// <summary>
        /// Length of 20 seconds and looping, matching the span of the four pages.
        /// </summary>
        public CMACreditsAnim() : base(20.0f, true)
        {

        }

        public override void LoadContent(Game game)
        {
            // The music is a timeline object too, so pausing and resuming the timeline pauses and
            // resumes it with the rest.
            soundEffect = new ObmeDor.MotionGraphics.MGSoundEffect(game.Content.Load<SoundEffect>("audio/music/FeelTheFunk"), 1.0f, 0.0f, 0.0f, false);

            // All text uses x = 640, the horizontal centre of the 1280-wide screen used elsewhere.
            MotionGraphics.MGText title = new MotionGraphics.MGText("ObmeDor Arena", TransitionScreen.largeFont, 640, 150);
            MotionGraphics.MGText web = new MotionGraphics.MGText("www.rodentbattle.example", TransitionScreen.largeFont, 640, 550);
            title.CenterOnOrigin();
            web.CenterOnOrigin();

            MotionGraphics.MGText des = new MotionGraphics.MGText("DESIGN & PROGRAMMING", TransitionScreen.largeFont, 640, 200);
            MotionGraphics.MGText desCont = new MotionGraphics.MGText("Sam Porter", TransitionScreen.largeFont, 640, 250);
            des.CenterOnOrigin();
            desCont.CenterOnOrigin();

            MotionGraphics.MGText art = new MotionGraphics.MGText("ART", TransitionScreen.largeFont, 640, 200);
            MotionGraphics.MGText artCont1 = new MotionGraphics.MGText("Lee Harding", TransitionScreen.largeFont, 640, 250);
            MotionGraphics.MGText artCont2 = new MotionGraphics.MGText("Ray Dalton", TransitionScreen.largeFont, 640, 300);
            MotionGraphics.MGText artCont3 = new MotionGraphics.MGText("Ben Walker", TransitionScreen.largeFont, 640, 350);
            art.CenterOnOrigin();
            artCont1.CenterOnOrigin();
            artCont2.CenterOnOrigin();
            artCont3.CenterOnOrigin();

            MotionGraphics.MGText aud = new MotionGraphics.MGText("AUDIO", TransitionScreen.largeFont, 640, 200);
            MotionGraphics.MGText audCont = new MotionGraphics.MGText("Dan Fletcher", TransitionScreen.largeFont, 640, 250);
            aud.CenterOnOrigin();
            audCont.CenterOnOrigin();

            MotionGraphics.MGText ui = new MotionGraphics.MGText("UI", TransitionScreen.largeFont, 640, 200);
            MotionGraphics.MGText uiCont = new MotionGraphics.MGText("Chris Holloway", TransitionScreen.largeFont, 640, 250);
            ui.CenterOnOrigin();
            uiCont.CenterOnOrigin();

            // The curve is 0 at its start and end and 1 from 0.1 to 0.9, so values built on it
            // rise quickly, hold, and fall back at the end.
            Curve curve = new Curve();
            curve.Keys.Add(new CurveKey(0.0f, 0.0f));
            curve.Keys.Add(new CurveKey(0.1f, 1.0f));
            curve.Keys.Add(new CurveKey(0.9f, 1.0f));
            curve.Keys.Add(new CurveKey(1.0f, 0.0f));

            MotionGraphics.MGModFloat exitScale = new MotionGraphics.MGModFloat(0.0f, 1.0f, curve);
            MotionGraphics.MGModVector2 exitLeft = new MotionGraphics.MGModVector2(new Vector2(900.0f, 500.0f), new Vector2(640.0f, 200.0f), curve);
            // The second vector of each position modifier equals a name line's resting position (y
            // 250, 300 or 350), and the first is a point lower on the screen. exitRight1 serves
            // the single-name pages as well as the first art line.
            MotionGraphics.MGModVector2 exitRight1 = new MotionGraphics.MGModVector2(new Vector2(150.0f, 500.0f), new Vector2(640.0f, 250.0f), curve);
            MotionGraphics.MGModVector2 exitRight2 = new MotionGraphics.MGModVector2(new Vector2(350.0f, 500.0f), new Vector2(640.0f, 300.0f), curve);
            MotionGraphics.MGModVector2 exitRight3 = new MotionGraphics.MGModVector2(new Vector2(550.0f, 500.0f), new Vector2(640.0f, 350.0f), curve);
            // Rotation runs between a full turn (2π) and zero along the same curve.
            MotionGraphics.MGModFloat exitRotation = new MotionGraphics.MGModFloat(2.0f * MathHelper.Pi, 0.0f, curve);

            // The same modifier instances are shared by every text, and the headings get scale
            // only.
            des.scale.mgModFloat = exitScale;
            desCont.scale.mgModFloat = exitScale;
            desCont.position.mgModVector2 = exitRight1;
            desCont.rotation.mgModFloat = exitRotation;

            art.scale.mgModFloat = exitScale;
            artCont1.scale.mgModFloat = exitScale;
            artCont1.position.mgModVector2 = exitRight1;
            artCont1.rotation.mgModFloat = exitRotation;
            artCont2.scale.mgModFloat = exitScale;
            artCont2.position.mgModVector2 = exitRight2;
            artCont2.rotation.mgModFloat = exitRotation;
            artCont3.scale.mgModFloat = exitScale;
            artCont3.position.mgModVector2 = exitRight3;
            artCont3.rotation.mgModFloat = exitRotation;

            aud.scale.mgModFloat = exitScale;
            audCont.scale.mgModFloat = exitScale;
            audCont.position.mgModVector2 = exitRight1;
            audCont.rotation.mgModFloat = exitRotation;

            ui.scale.mgModFloat = exitScale;
            uiCont.scale.mgModFloat = exitScale;
            uiCont.position.mgModVector2 = exitRight1;
            uiCont.rotation.mgModFloat = exitRotation;

            // Objects must be added in start-time order, because TimeLine.Update activates them in
            // list order and stops at the first whose start lies in the future.
            AddObject(soundEffect, 0.0f, 20.0f);
            AddObject(title, 0.0f, 20.0f);
            AddObject(web, 0.0f, 20.0f);

            AddObject(des, 0.0f, 5.0f);
            AddObject(desCont, 0.0f, 5.0f);

            AddObject(art, 5.0f, 5.0f);
            AddObject(artCont1, 5.0f, 5.0f);
            AddObject(artCont2, 5.0f, 5.0f);
            AddObject(artCont3, 5.0f, 5.0f);

            AddObject(aud, 10.0f, 5.0f);
            AddObject(audCont, 10.0f, 5.0f);

            AddObject(ui, 15.0f, 5.0f);
            AddObject(uiCont, 15.0f, 5.0f);

            // Called last so that the base loads content for every object added above.
            base.LoadContent(game);
        }

        public override void Draw(SpriteBatch spriteBatch, float timeSeconds)
        {
            // Drawing is left entirely to the timeline, which draws only its active objects.
            base.Draw(spriteBatch, timeSeconds);
        }
    }
}
