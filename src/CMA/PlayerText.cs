/*
 * Keeps short timed text messages for a player and draws each one centered on its point,
 * optionally moving, flashing or fading it as it ages. ScreenText adds elapsed time until it
 * reaches its timeout, then zeroes the timeout so later updates stop advancing time. PlayerText
 * owns two such messages, both drawn 32 units up from the draw origin, and only the info message
 * drifts upward over its lifetime.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SynapseGaming.LightingSystem.Editor;

namespace ObmeDor.CMA
{
	public class ScreenText
	{
		public string text;
		public Vector2 pos;
		public Vector2 offset;
		public float time;
		public float timeout;
		public bool bFlash;
		public bool bFade;

		public void Update(float timeSeconds)
		{
			if (timeout > 0.0f)
			{
				time += timeSeconds;
				if (time >= timeout)
				{
					timeout = 0.0f;
				}
			}
		}

		public void Draw(SpriteBatch spriteBatch, SpriteFont font, Vector2 initPos, Color baseColor)
		{
			// While the message is active, percent grows from 0 toward 1; for example, time 0.5
			// with timeout 2 gives 0.25, so a quarter of the offset is applied and a fading
			// message gets alpha 191.
			float percent = time / timeout;

			Vector2 moveOffset = offset * percent;

			Vector2 screenPos = initPos;
			screenPos = screenPos + pos;
			screenPos = screenPos + moveOffset;
			
			Vector2 measureSize = font.MeasureString(text);
			screenPos.X = screenPos.X - (measureSize.X / 2.0f);
			screenPos.Y = screenPos.Y - (measureSize.Y / 2.0f);

			if(bFlash)
			{
				float flashPct = (float)Math.Abs(Math.Sin(time * 4.0f));
				baseColor.R = (byte)(flashPct * baseColor.R);
				baseColor.G = (byte)(flashPct * baseColor.G);
				baseColor.B = (byte)(flashPct * baseColor.B);
			}

			if(bFade)
			{
				baseColor.A = (byte)(255.0f - percent * 255.0f);
			}

			spriteBatch.DrawString(font, text, screenPos, baseColor);
		}
	}

	public class PlayerText
	{
		public ScreenText chainCounter;
		public ScreenText infoMessage;
		public Vector2 pos2D;
		
		public PlayerText()
		{
			chainCounter = new ScreenText();
			infoMessage = new ScreenText();

			chainCounter.pos = new Vector2(0, -32);

			infoMessage.pos = new Vector2(0, -32);
			infoMessage.offset = new Vector2(0, -512);
		}

		public void Update(float timeSeconds)
		{
			chainCounter.Update(timeSeconds);
			infoMessage.Update(timeSeconds);
		}
	}
}
