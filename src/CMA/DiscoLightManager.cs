/*
 * Drives a ring of additively blended colored lights from music spectrum data. The constructor
 * spaces the lights evenly around a circle, SetRect fixes the center and scale, Update reduces the
 * frequency bins to a shared radius, size, spin and whitening amount, and Draw places each light
 * from those shared values. Call SetRect before Draw, since maxDistance stays zero until then and
 * every light would be drawn at zero size.
 */
using System;
using System.Linq;
using Microsoft.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using ObmeDor.Engine;

namespace ObmeDor.CMA
{
	public class DiscoLightManager
	{
		public Rectangle rect;
		public Point center;
		public int maxDistance;

		public DiscoLight[] discoLights;
		public int numLights = 3;
		private Color[] lightColors = new Color[] {Color.Red, Color.Green, Color.Blue};

		public float distance;
		public float size;
		public float rotation;
		public float brightness;

		public DiscoLightManager()
		{
			// Even spacing: with three lights the step is 2π/3, about 2.09 rad, putting the lights
			// at 0, 120 and 240 degrees; numLights above three would index past lightColors.
			float rotationalOffset = (float)(Math.PI * 2f / numLights);
			discoLights = new DiscoLight[numLights];
			for (int i = 0; i < numLights; i++)
			{
				DiscoLight discoLight = new DiscoLight();
				discoLights[i] = discoLight;
				discoLight.rotationalOffset = i * rotationalOffset;
				discoLight.color = lightColors[i];
			}
			distance = 64f;
		}

		public void SetRect(Rectangle r)
		{
			rect = r;
			center = rect.Center;
			maxDistance = Math.Max(rect.Width, rect.Height);
		}

		public void Update(float timeSeconds, VisualizationData vizData)
		{
			// Radius is the mean of all bins, scaled by maxDistance in Draw.
			distance = 0f;
			for (int i = 0; i < vizData.Frequencies.Count; i++)
			{
				distance += vizData.Frequencies[i];
			}
			distance /= vizData.Frequencies.Count;

			size = 0f;
			for (int i = 0; i < 64; i++)
			{
				size += vizData.Frequencies[i];
			}
			size /= 64f;
			
			float bassSum = 0f;
			// Mean of bins 64 to 191; a mean below 0.3 is negated, so 0.2 turns the ring back by
			// 0.05 while 0.4 turns it forward by 0.1, and this adds up once per call rather than
			// per second.
			for (int i = 64; i < 192; i++)
			{
				bassSum += vizData.Frequencies[i];
			}
			bassSum /= 128;
			if (bassSum < 0.3f)
				bassSum *= -1f;
			bassSum /= 4f;
			rotation += bassSum;

			brightness = 0f;
			for (int i = 192; i < vizData.Frequencies.Count; i++)
			{
				brightness += vizData.Frequencies[i];
			}
			// Dividing by 64 matches the count of bins 192 to 255 when Frequencies holds 256
			// entries.
			brightness /= 64f;
		}

		public void Draw(float timeSeconds, SpriteBatch spriteBatch, Texture2D lightTexture)
		{
			Rectangle r = Rectangle.Empty;
			spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.None);
			Vector2 lightOrigin = new Vector2(lightTexture.Width / 2, lightTexture.Height / 2);
			for (int i = 0; i < numLights; i++)
			{
				DiscoLight discoLight = discoLights[i];

				// Size and distance are band means, fractions of the largest side of the rect, as
				// the level's DrawDiscoLights uses them.
				r.Width = (int)(size * maxDistance);
				r.Height = (int)(size * maxDistance);

				Vector2 v = new Vector2(distance * maxDistance, 0f);
				v = MathFunctions.RotateVectorAroundCenterRadians(v, discoLight.rotationalOffset + rotation);
				r.X = center.X + (int)v.X;
				r.Y = center.Y + (int)v.Y;

				Vector4 lightValues = discoLight.color.ToVector4();
				// Lerping each channel toward 1 whitens the color, so brightness 0.5 turns red
				// (1,0,0) into (1,0.5,0.5).
				lightValues.X = MathHelper.Lerp(lightValues.X, 1.0f, brightness);
				lightValues.Y = MathHelper.Lerp(lightValues.Y, 1.0f, brightness);
				lightValues.Z = MathHelper.Lerp(lightValues.Z, 1.0f, brightness);
				Color lightColor = new Color(lightValues);

				// With the origin at the texture's middle, r.X and r.Y mark the light's center
				// rather than its corner.
				spriteBatch.Draw(lightTexture, r, null, lightColor, 0f, lightOrigin, SpriteEffects.None, 0f);
			}
			spriteBatch.End();
		}
	}
}
