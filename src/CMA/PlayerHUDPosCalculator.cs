using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObmeDor.CMA
{
	/// <summary>
	/// Corner positions for up to four player panels, relative to the centre of a 1280x720 view.
	/// </summary>
	public class PlayerHUDPosCalculator
	{
		public Point[] fullPos;
		public static int HUDWidth = 256;
		public static int HUDHeight = 96;
		
		public PlayerHUDPosCalculator()
		{
			Vector2 hudSize = new Vector2(HUDWidth, HUDHeight);

			fullPos = new Point[ObmeDor.Engine.Gameplay.MaxPlayers];
			// PLAYER_1 is the upper left
			fullPos[0] = new Point(-640, -360);
			// PLAYER_2 is the upper right
			fullPos[1] = new Point((int)(640.0f - hudSize.X), -360);
			// PLAYER_3 is the lower left
			fullPos[2] = new Point(-640, (int)(360.0f - hudSize.Y));
			// PLAYER_4 is the lower right
			fullPos[3] = new Point((int)(640.0f - hudSize.X), (int)(360.0f - hudSize.Y));
		}

		// Get the position in scaled coordinates based on the percent passed in
		public Point GetScaledCoordinates(int playerIndex, int percent)
		{
			Point pt = new Point();
			float x = (float)fullPos[playerIndex].X * (float)percent / 100.0f;
			float y = (float)fullPos[playerIndex].Y * (float)percent / 100.0f;
			pt.X = (int)(x);
			pt.Y = (int)(y);

			// Move it to the center of the view...
			pt.X = pt.X + 640;
			pt.Y = pt.Y + 360;

			return pt;
		}
	}
}
