namespace ObmeDor.CMA
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel; // for ReadOnlyCollection<T>
	using Engine;
	using GameObjects;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using Particle3DSample;


#pragma warning disable 1591 // xml
	public class OrthoRenderer : Renderer
	{
		public const float IsoRotateSpeed = 0.05f;
		const int startDroneTransforms = 100;
		public const int numExplosionParticles = 10;
		public const int numExplosionSmokeParticles = 20;

		public int mode;

		// The world, view, and projection matrices constantly get moved around depending on the modle being rendered as well as how fast 
		// the camera is moving or what zones the player is in... it's confussing.. so dive right in!

		public Matrix matrixWorld;
		public Matrix matrixView;
		public Matrix matrixRotatedView; // with the 0 position in the center of the middle of the map
		public Matrix matrixProjection;
		public Matrix[] instanceTransforms;
		public DroneTransforms[] droneTransforms;
		public InstancedModelTransforms[] bulletTransforms;
		public PickupTransforms[] pickupTransforms;

		// Field of view in degrees
		float fov = 5.0f;
		public Point screenSize;
		public Point screenHalfSize;

		public ParticleSystem explosionParticles;
		public ParticleSystem explosionSmokeParticles;
		public ParticleSystem flameFireParticles;
		public ParticleSystem flameSmokeParticles;
		public ParticleSystem debrisExplosionParticles;
		public ParticleSystem debrisSmokeParticles;

		// To update our camera correctly we need to know how much total screen distance the players take up on screen.
		public Rectangle lastCenterRect;
		public Rectangle diffRect;
		public Rectangle maxDiffRect;
		public Rectangle debugCenterRect;
		public Rectangle drawnCenterRect;
		public Point diffSize;
		public Point maxDiffSize;
		float time;

		public float debugZ;
		public float debugScale;

		public OrthoRenderer()
		{
			mode = 1;
			if (mode == 0)
			{
				// Set the view with which the camera is looking into the XY plane...
				matrixView = Matrix.CreateLookAt(
					new Vector3(0, 2.75f, 5),
					new Vector3(0, .25f, 0),
					Vector3.Up);				// identify Vector3.Up as the up vector for our camera
			}
			lastCenterRect = Rectangle.Empty;

			droneTransforms = new DroneTransforms[(int)EDroneTypes.NumTypes];
			for (int i = 0; i < (int)EDroneTypes.NumTypes; i++)
			{
				droneTransforms[i] = new DroneTransforms();
				droneTransforms[i].count = 0;
				droneTransforms[i].instanceTransforms = new Matrix[startDroneTransforms];
			}

			// There is one instanced transform batch for each bullet type, indexed by BulletTypes,
			// and LoadContent assigns a model to each slot.
			bulletTransforms = new InstancedModelTransforms[BulletTypes.NumTypes];
			for (int i = 0; i < BulletTypes.NumTypes; i++)
			{
				bulletTransforms[i] = new InstancedModelTransforms();
			}

			// There are exactly two pickup types; pickupType must be 0 or 1 or DrawPickups indexes
			// past these arrays.
			pickupTransforms = new PickupTransforms[2];
			pickupTransforms[0] = new PickupTransforms();
			pickupTransforms[1] = new PickupTransforms();
		}

		/// <summary>
		/// Initialize arguments to all the varialbes used by thr renderer.
		/// </summary>
		/// <param name="game"></param>
		public void Init(GameEngine game)
		{
			Renderer.game = game;

			if (mode == 0)
			{
				// Set the matrixProjection to be an orthographic projection with the space in view being 4 x 3
				matrixProjection = Matrix.CreateOrthographic(4, 3, 2000, -2000);
			}
			else if (mode == 1)
			{
				matrixWorld = Matrix.Identity;
				// This view matrix flips Y and Z, so game coordinates with Y pointing down the
				// screen map to a view looking down -Z.
				matrixView = new Matrix(1, 0, 0, 0, 0, -1, 0, 0, 0, 0, -1, 0, 0, 0, 0, 1);
				SetProjectionSize(new Vector2(game.graphics.GraphicsDevice.Viewport.Width, game.graphics.GraphicsDevice.Viewport.Height));
			}

			game.graphics.MinimumPixelShaderProfile = ShaderProfile.PS_2_0;

			explosionParticles = new ExplosionParticleSystem(game, game.Content);
			explosionSmokeParticles = new ExplosionSmokeParticleSystem(game, game.Content);
			flameFireParticles = new FireParticleSystem(game, game.Content);
			flameSmokeParticles = new SmokePlumeParticleSystem(game, game.Content);
			debrisExplosionParticles = new DebrisExplosionParticleSystem(game, game.Content);
			debrisSmokeParticles = new DebrisExplosionSmokeParticleSystem(game, game.Content);

			// Each system is initialized here and loaded later in LoadContent; Init must run
			// before LoadContent.
			explosionSmokeParticles.Initialize();
			explosionParticles.Initialize();
			flameFireParticles.Initialize();
			flameSmokeParticles.Initialize();
			debrisExplosionParticles.Initialize();
			debrisSmokeParticles.Initialize();
		}

		public override void Reset()
		{
			explosionParticles.Clear();
			explosionSmokeParticles.Clear();
			flameFireParticles.Clear();
			flameSmokeParticles.Clear();
			debrisExplosionParticles.Clear();
			debrisSmokeParticles.Clear();
			lastCenterRect = Rectangle.Empty;
			time = 0.0f;
			// Reset goes back to a projection of about screen size and clears lastCenterRect, so
			// the next DrawInit frames the players from scratch without easing.
			SetProjectionSize(new Vector2(1279, 719));
		}

		//*************************************************{ IRendereable }

		/// <summary>
		/// IRenderable
		/// </summary>
		public override void LoadContent()
		{
			// Screen size is fixed at 1280x720 and does not come from the viewport; menu drawing
			// centres on this half size.
			screenSize = new Point(1280, 720);
			screenHalfSize = new Point(screenSize.X / 2, screenSize.Y / 2);

			explosionSmokeParticles.LoadContent();
			// Each particle system that loads adds one unit of load progress; there are six in
			// all.
			game.currLoadWeight++;
			explosionParticles.LoadContent();
			game.currLoadWeight++;
			flameFireParticles.LoadContent();
			game.currLoadWeight++;
			flameSmokeParticles.LoadContent();
			game.currLoadWeight++;
			debrisExplosionParticles.LoadContent();
			game.currLoadWeight++;
			debrisSmokeParticles.LoadContent();
			game.currLoadWeight++;

			// Load bullet models
			bulletTransforms[BulletTypes.Normal].model = ModelManager.bulletTexModel;
			bulletTransforms[BulletTypes.RocketSmall].model = ModelManager.rocketSmallModel;
			bulletTransforms[BulletTypes.RocketLarge].model = ModelManager.rocketLargeModel;
			// Load pickup models
			pickupTransforms[0].model = ModelManager.pickups[0];
			pickupTransforms[1].model = ModelManager.pickups[1];
		}

		/// <summary>
		/// IRenderable
		/// </summary>
		/// <param name="totalSeconds"></param>
		public override void Update(float totalSeconds)
		{
			explosionParticles.Update(totalSeconds);
			explosionSmokeParticles.Update(totalSeconds);
			flameFireParticles.Update(totalSeconds);
			flameSmokeParticles.Update(totalSeconds);
			debrisExplosionParticles.Update(totalSeconds);
			debrisSmokeParticles.Update(totalSeconds);
			time += totalSeconds;
		}

		public override void Draw(float totalSeconds)
		{
		}

		#region CMA

		/// <summary>
		/// This is called anytime that we length our projection to force us to be pixel perfect
		/// </summary>
		/// <param name="size">size in pixels</param>
		public void SetProjectionSize(Vector2 size)
		{
			ViewControl.projectionSize = size;
			// The matrixProjection uses the view as the size in virtual space... so the camera views it as a Certan size
			// component out of the Y... i.e. we see 6m of the Y axis

			// This works but is not subpixeled
			matrixProjection = Matrix.CreateOrthographicOffCenter(
				0, size.X,
				-size.Y, 0,
				-2000, 2000);
			// So pixel sizes have to be based off the screen space of the rendertarget
			float aspectRatio = size.X / size.Y;
			// bOrthographic does not give an orthographic matrix here. It picks a narrow 5 degree
			// perspective with far clip planes, which looks almost flat. Otherwise a 30 degree
			// view is used.
			if (GameData.shortcuts.bOrthographic)
			{
				fov = 5f;
				matrixProjection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(fov), aspectRatio, 6000, 38000);
			}
			else
			{
				fov = 30f;
				matrixProjection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(fov), aspectRatio, 1, 10000);
			}
		}

		//FROM OLD SHADOW RENDERER

		public void ResetRenderState()
		{
			RenderState renderState = Renderer.game.GraphicsDevice.RenderState;
			renderState.DepthBufferEnable = true;
			renderState.DepthBufferWriteEnable = false;
			renderState.PointSpriteEnable = false;
			renderState.DepthBufferWriteEnable = true;
			renderState.PointSpriteEnable = false;
			renderState.AlphaBlendEnable = false;
		}

		/// <summary>
		/// Sets the size of the projection based off the  size of the projection plane
		/// </summary>
		void SetOrthoProjection()
		{
			// The bOrthographic shortcut is forced on only for this call and then put back, so the
			// narrow projection is built without changing the global setting.
			bool bLastMode = GameData.shortcuts.bOrthographic;
			GameData.shortcuts.bOrthographic = true;
			SetProjectionSize(ViewControl.defProjSize);
			GameData.shortcuts.bOrthographic = bLastMode;
		}

		public void DrawInitForMenu()
		{
			// since we are drawing in 3d to 2d we need to resize our viewport before changing our render target
			Vector2 size = new Vector2(1280, 720);
			matrixProjection = Matrix.CreateOrthographicOffCenter(
				0, size.X,
				-size.Y, 0,
				-2000, 2000);

			GraphicsDevice graphics = Renderer.game.GraphicsDevice;

			ArenaGameScreen gameScreen = (ArenaGameScreen)Renderer.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
			CMALevel level = gameScreen.level;
			Camera2D camera = level.camera2D;

			RenderState renderState = graphics.RenderState;
			renderState.DepthBufferEnable = true;
			renderState.PointSpriteEnable = false;
			renderState.DepthBufferWriteEnable = true;
			renderState.PointSpriteEnable = false;
			renderState.AlphaBlendEnable = false;

			// The origin is not the center of the first screen but rather the center of the first map
			Vector2 center = new Vector2(screenHalfSize.X, screenHalfSize.Y);
			// When there is no collision, the focus is first cleared and then set to the screen
			// centre, so only the second assignment has any effect.
			if (!level.collisionMgr.bCollision)
			{
				camera.cameraFocus = Vector2.Zero;
			}
			// so we need to move the origin into the center of the first screen
			if (!level.collisionMgr.bCollision)
			{
				camera.cameraFocus = center;
			}
			camera.cameraOffset = Vector2.Zero;
			// Menus always use the fixed angle at rotArray[2], not the angle the player has
			// selected.
			float rot = ViewControl.rotArray[2].radians;
			matrixRotatedView = matrixView;
			matrixRotatedView *= Matrix.CreateTranslation(-camera.cameraFocus.X, camera.cameraFocus.Y, 0);
			matrixRotatedView *= Matrix.CreateRotationX(rot);
			matrixRotatedView *= Matrix.CreateTranslation(camera.cameraFocus.X, -camera.cameraFocus.Y, 0);
			matrixRotatedView *= Matrix.CreateTranslation(camera.cameraOffset.X, camera.cameraOffset.Y, 0);
			// to move from GameCoords to ViewCoords
			int width, height;
			width = Renderer.game.GraphicsDevice.Viewport.Width;
			height = Renderer.game.GraphicsDevice.Viewport.Height;
			level.camera2D.LoctToVector2(camera.cameraFocus, width, height);
		}

		public void DrawInitForMenuStatic()
		{
			// since we are drawing in 3d to 2d we need to resize our viewport before changing our render target
			Vector2 size = new Vector2(1280, 720);
			matrixProjection = Matrix.CreateOrthographicOffCenter(
				0, size.X,
				-size.Y, 0,
				-2000, 2000);

			GraphicsDevice graphics = Renderer.game.GraphicsDevice;

			ArenaGameScreen gameScreen = (ArenaGameScreen)Renderer.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
			CMALevel level = gameScreen.level;
			Camera2D camera = level.camera2D;

			RenderState renderState = graphics.RenderState;
			renderState.DepthBufferEnable = true;
			renderState.PointSpriteEnable = false;
			renderState.DepthBufferWriteEnable = true;
			renderState.PointSpriteEnable = false;
			renderState.AlphaBlendEnable = true;

			// The origin is not the center of the first screen but rather the center of the first map
			Vector2 center = new Vector2(screenHalfSize.X, screenHalfSize.Y);
			// so we need to move the origin into the center of the first screen
			camera.cameraFocus = Vector2.Zero;
			camera.cameraFocus = center;
			matrixRotatedView = matrixView;
			matrixRotatedView *= Matrix.CreateTranslation(camera.cameraOffset.X, camera.cameraOffset.Y, 0);
			// to move from GameCoords to ViewCoords
			int width, height;
			width = Renderer.game.GraphicsDevice.Viewport.Width;
			height = Renderer.game.GraphicsDevice.Viewport.Height;
			level.camera2D.LoctToVector2(camera.cameraFocus, width, height);
		}

		public void DrawInit(List<GameObject> players)
		{
			GraphicsDevice graphics = Renderer.game.GraphicsDevice;

			ArenaGameScreen gameScreen = (ArenaGameScreen)Renderer.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
			CMALevel level = gameScreen.level;
			Camera2D camera = level.camera2D;

			float rot = 0.0f;
			float rot2 = 0;
			if (ViewControl.bOverhead)
			{
				rot = 0.0f;
			}
			else
			{
				rot = ViewControl.rotArray[ViewControl.rotIndex].radians;
			}
			// lerp rot2 to isoAngleRadianTarget
			if (ViewControl.bIsoMode)
			{
				// The iso angle moves toward its target by IsoRotateSpeed (0.05 rad) each call and
				// snaps to the target so it never overshoots. A quarter turn takes about 32
				// frames.
				if (ViewControl.isoAngleRadians != ViewControl.isoAngleRadiansTarget)
				{
					if (ViewControl.isoAngleRadians < ViewControl.isoAngleRadiansTarget)
					{
						ViewControl.isoAngleRadians += IsoRotateSpeed;
						if (ViewControl.isoAngleRadians > ViewControl.isoAngleRadiansTarget)
						{
							ViewControl.isoAngleRadians = ViewControl.isoAngleRadiansTarget;
						}
					}
					else
					{
						ViewControl.isoAngleRadians -= IsoRotateSpeed;
						if (ViewControl.isoAngleRadians < ViewControl.isoAngleRadiansTarget)
						{
							ViewControl.isoAngleRadians = ViewControl.isoAngleRadiansTarget;
						}
					}
				}
				rot2 = ViewControl.isoAngleRadians;
			}
			else
			{
				rot2 = 0;
			}

			RenderState renderState = graphics.RenderState;
			// true to make sure the points are laid out correctly in the Z axis we are currently using bilboarding techniques
			renderState.DepthBufferEnable = true;
			renderState.PointSpriteEnable = false;
			renderState.DepthBufferWriteEnable = true;
			renderState.PointSpriteEnable = false;
			renderState.AlphaBlendEnable = false;
			// The origin is not the center of the first screen but rather the center of the first map
			Vector2 center = new Vector2(screenHalfSize.X, screenHalfSize.Y);
			// let the collision Manager correct the camera position
			if (!level.collisionMgr.bCollision)
			{
				camera.cameraFocus = Vector2.Zero;
			}

			// We need to find out how big out rectagle needs to be to fit both players
			int numPlayers = 0;
			Rectangle totalRect = Rectangle.Empty;
			if (level.camera2D.bFollowPlayers)
			{
				for (int i = 0; i < players.Count; i++)
				{
					PlayerMouse pm = (PlayerMouse)players[i];
					if (pm.bActive)
					{
						numPlayers++;
						// Each active player adds a 2x2 box at its centre, so totalRect bounds the
						// player centres and not their full sprites.
						Rectangle tempRect = new Rectangle(players[i].rect.Center.X, players[i].rect.Center.Y, 2, 2);
						totalRect = RectangleExtensions.GetGrowRect(totalRect, tempRect);
					}
				}
			}
			else
			{
				totalRect = new Rectangle(0, 0, level.roomMap.GetWidthInPixels(), level.roomMap.GetHeightInPixels());
				lastCenterRect = totalRect;
			}
			if (numPlayers == 0)
			{
				// With no active players, or while not following players, the last framed
				// rectangle is reused so the camera holds still instead of jumping to the origin.
				totalRect = lastCenterRect;
			}
			else
			{
				// If the new rectangle is smaller in area than the last one, we need to lerp it, so we
				// do not slingshot back the camera.
				//reduce jerky transitions
				if (lastCenterRect.Width != 0 && totalRect.Width * totalRect.Height < lastCenterRect.Width * lastCenterRect.Height)
				{
					// Shrinking is eased in over steps by GetTransition (factor 16) so the camera
					// does not snap inward when players bunch up; growth is applied at once so
					// nobody leaves the screen.
					totalRect = RectangleExtensions.GetTransition(lastCenterRect, totalRect, 16);
				}
				lastCenterRect = totalRect;
			}
			// use the map to bound the camera
			if (ViewControl.bFitEntireMap)
			{
				totalRect = new Rectangle(0, 0, level.roomMap.GetWidthInPixels(), level.roomMap.GetHeightInPixels());
				lastCenterRect = totalRect;
			}

			if (numPlayers > 1)
			{
				Vector3 pos = new Vector3(totalRect.Width / 2, -totalRect.Height / 2, 0);
				Vector3 neg = new Vector3(totalRect.Width / 2, totalRect.Height / 2, 0);
				// The half extents are turned by the same Z then X rotation as the view, so the
				// framed width and height match what the tilted camera actually shows.
				Matrix trans = Matrix.CreateRotationZ(rot2) * Matrix.CreateRotationX(rot);
				var vPosTransformed = Vector3.Transform(pos, trans);
				var vNegTransformed = Vector3.Transform(neg, trans);
				// Only X of the first corner and Y of the second are kept; doubling turns the half
				// extent back into a full width or height.
				int maxW = (int)Math.Abs(vPosTransformed.X * 2f);
				int maxH = (int)Math.Abs(vNegTransformed.Y * 2f);

				// HUDZoomAmount must not equal 5, or this divides by zero. For example a value of
				// 105 gives 100 / 100 = 1.0, so the rectangle keeps its size; smaller values make
				// it larger and zoom the view out.
				float amount = 100.0f / (GameData.saveGameContainer.saveGameData.HUDZoomAmount - 5);
				// Adjust the rect to their correct widths
				maxW = (int)(maxW * amount);
				maxH = (int)(maxH * amount);

				Rectangle newRect = new Rectangle(totalRect.Center.X - (maxW / 2), totalRect.Center.Y - (maxH / 2), maxW, maxH);

				// The margin grows with the zoom factor: at amount 1.0 it is 64 pixels, and
				// Inflate adds twice that to the top and to the bottom.
				int tooclosetoTheGoalInpixels = (int)(amount * 64f);
				// move the boundary out a little bit so we can see the goals
				newRect.Inflate(0, tooclosetoTheGoalInpixels * 2);
				totalRect = newRect;
				drawnCenterRect = newRect;
			}
			debugCenterRect = totalRect;

			// bScaleToMap is set to true just before it is tested, so when not overhead the
			// else-if branch always runs.
			if (numPlayers > 1 || ViewControl.bFitEntireMap)
			{
				ViewControl.bScaleToMap = true;
				// We need to clamp our width and height to be at least some % of the screen
				if (ViewControl.bOverhead)
				{
					center.X = ViewControl.defProjSize.X / 2;
					center.Y = ViewControl.defProjSize.Y / 2;
					// So we need to change the size of our sprite batch projection so everything is pixel perfect
					SetProjectionSize(ViewControl.defProjSize);
				}
				else if (ViewControl.bScaleToMap)
				{
					Vector2 size = new Vector2(GameData.overlayRenderer.drawAreaRect.Width, GameData.overlayRenderer.drawAreaRect.Height);
					// The draw area is widened or heightened until it holds totalRect while
					// keeping its aspect ratio. For example 1280x720 holding a 1600-wide rect
					// becomes 1600x900.
					if (totalRect.Width > size.X)
					{
						size.Y *= totalRect.Width / size.X;
						size.X = totalRect.Width;
					}
					if (totalRect.Height > size.Y)
					{
						size.X *= totalRect.Height / size.Y;
						size.Y = totalRect.Height;
					}
					SetProjectionSize(size);
					center.X = ViewControl.projectionSize.X / 2;
					center.Y = ViewControl.projectionSize.Y / 2;
				}
			}
			else if (ViewControl.defProjSize != ViewControl.projectionSize)
			{
				// we need to lerp it
				Point pointtemp = Point.Zero;
				pointtemp.X = MathFunctions.InterpolateValue((int)ViewControl.projectionSize.X, (int)ViewControl.defProjSize.X, 16);
				pointtemp.Y = MathFunctions.InterpolateValue((int)ViewControl.projectionSize.Y, (int)ViewControl.defProjSize.Y, 9);

				ViewControl.projectionSize.X += pointtemp.X;
				ViewControl.projectionSize.Y += pointtemp.Y;
				center.X = ViewControl.projectionSize.X / 2;
				center.Y = ViewControl.projectionSize.Y / 2;
				SetProjectionSize(ViewControl.projectionSize);
			}

			// so we need to move the origin into the center of the first screen
			if (!level.collisionMgr.bCollision)
			{
				// The collision manager may have set the focus already this frame; in that case it
				// is left alone.
				camera.cameraFocus = new Vector2(totalRect.X + (totalRect.Width / 2), totalRect.Y + (totalRect.Height / 2));
			}
			// Y is negated because the view matrix flips Y, so screen-down game coordinates map
			// onto the negative Y axis.
			camera.cameraOffset = new Vector2(center.X - camera.cameraFocus.X, -(center.Y - camera.cameraFocus.Y));

			matrixRotatedView = matrixView;
			// we always need this to offset X and Y
			matrixRotatedView *= Matrix.CreateTranslation(camera.cameraOffset.X, camera.cameraOffset.Y, 0);

			// to move from GameCoords to ViewCoords
			int width, height;
			width = Renderer.game.GraphicsDevice.Viewport.Width;
			height = Renderer.game.GraphicsDevice.Viewport.Height;
			level.camera2D.LoctToVector2(camera.cameraFocus, width, height);

			// The rotated view is rebuilt only when the view angle changed; otherwise the plain
			// translation built above is used.
			if (ViewControl.bViewAngleChanged)
			{
				matrixRotatedView = matrixView;
				if (ViewControl.bIsoMode && !ViewControl.bOverhead)
				{
					float Z = 0;
					// scale is how far the projection has grown beyond its default. For example
					// 2560 / 1280 gives 2, which doubles the recentring shifts below.
					float scale = ViewControl.projectionSize.X / ViewControl.defProjSize.X;
					debugScale = scale;
					camera.cameraOffset.X += -640 * scale;
					float offset = (scale - 1) * -1800;
					// Offset Z
					if (GameData.shortcuts.bOrthographic)
					{
						// This just works... no more description
						camera.cameraOffset.Y += 360 * scale + (scale - 1) * 50;
						// With the narrow 5 degree field of view the camera must sit far back
						// along Z. This Z stays within the 6000 to 38000 clip range that
						// SetProjectionSize sets up for that mode.
						Z = (90 - fov) * -100 * scale;
						Z += offset;
					}
					else
					{
						camera.cameraOffset.Y += 360 * scale + (scale - 1) * 100;
						Z = (90 - fov) * -20;
						Z += offset;
					}
					// Move to the center of the map
					matrixRotatedView *= Matrix.CreateTranslation(-camera.cameraFocus.X, camera.cameraFocus.Y, 0);
					// Rotate our camera to isometric perspective
					matrixRotatedView *= Matrix.CreateRotationZ(rot2);
					matrixRotatedView *= Matrix.CreateRotationX(rot);
					// Move back to the origin
					matrixRotatedView *= Matrix.CreateTranslation(camera.cameraFocus.X, -camera.cameraFocus.Y, 0);
					// Offset for our screen
					matrixRotatedView *= Matrix.CreateTranslation(camera.cameraOffset.X, camera.cameraOffset.Y, Z);
					debugZ = Z;
				}
				else
				{
					// Move to the center of the map
					matrixRotatedView *= Matrix.CreateTranslation(-camera.cameraFocus.X, camera.cameraFocus.Y, 0);
					// Rotate our camera to isometric perspective
					matrixRotatedView *= Matrix.CreateRotationX(rot);
					// Move back to the origin
					matrixRotatedView *= Matrix.CreateTranslation(camera.cameraFocus.X, -camera.cameraFocus.Y, 0);
					// Offset for our screen
					matrixRotatedView *= Matrix.CreateTranslation(camera.cameraOffset.X, camera.cameraOffset.Y, 0);
				}
				// The offsets are truncated to whole pixels so sprites drawn with them do not
				// shimmer between pixels.
				camera.cameraOffset.X = (int)camera.cameraOffset.X;
				camera.cameraOffset.Y = (int)camera.cameraOffset.Y;
			}
		}

		public void DrawPlayerMouseSpotlight(PlayerMouse playerMouse)
		{
			Color spotlightColor = playerMouse.spotLightColor;
			spotlightColor.A = 128;
			if (playerMouse.scoreCard.playerEquip.equipment[1] == 1)
			{
				// The pulse ranges from 0 to 1, so the spotlight alpha varies between 0 and 128.
				float pulse = (float)Math.Abs(Math.Sin(playerMouse.lifeTime * 5));
				spotlightColor.A = (byte)(spotlightColor.A * pulse);
				// pulse
			}

			Vector3 transformationVector = playerMouse.transform3D.GetPosition();
			// Add the skin offset to our transformation
			Rectangle myRect = playerMouse.rect;
			Vector3 loc = new Vector3(transformationVector.X + (myRect.Width / 2), transformationVector.Y + (myRect.Height / 2), transformationVector.Z);

			DrawSpotlight((int)loc.X, (int)loc.Y, 48, spotlightColor);
		}

		public void DrawPlayerMouseEMP(PlayerMouse playerMouse)
		{
			int multiplier = 1 + playerMouse.scoreCard.playerEquip.equipment[3];
			Color emp = Color.White;
			// empTime runs from 0 to 0.5, so t goes from 0 to 1. Alpha fades from 255 down to 64
			// while the ring grows. For example, with equipment[3] equal to 1, the final size is
			// 2*512+64 = 1088.
			float t = playerMouse.empTime / PlayerMouse.EMPLifetime;
			emp.A = (byte)(64 + ((1f - t) * 191));
			int size = (int)(t * ((multiplier * 8 * 64) + 64));

			Vector3 transformationVector = playerMouse.transform3D.GetPosition();
			// Add the skin offset to our transformation
			Rectangle myRect = playerMouse.rect;
			Vector3 loc = new Vector3(transformationVector.X + (myRect.Width / 2), transformationVector.Y + (myRect.Height / 2), transformationVector.Z);

			DrawEMP((int)loc.X, (int)loc.Y, size, emp);
		}

		/// <summary>
		/// Draws the player mouse with its body, limbs, tail and weapons.
		/// </summary>
		/// <param name="playerMouse">The player to draw as.</param>
		public void DrawPlayerMouse(PlayerMouse playerMouse)
		{
			PlayerScoreCard playerScoreCard = GameData.saveGameContainer.saveGameData.scoreCard[playerMouse.index];
			// startingHP must be nonzero, or the ratio becomes NaN or infinity.
			float hpCurrent = (float)playerMouse.hitPoints / (float)playerMouse.startingHP;

			// Set the player hue based off his current HP ratio
			Vector3 diffuseColor = Color.DarkRed.ToVector3();
			int stance = playerScoreCard.playerEquip.stance;
			// Get the models
			MouseModelSet mouseModels = ModelManager.mouseModelSet;
			MouseModelSetStance mouseStance = mouseModels.stance[stance];
			ModelOffsets modelOffsets = mouseModels.positions.modelStance[stance];
			ModelManager.SetMouseSkinColor(mouseStance, playerMouse.furColor);

			float oldYRot = 0;
			// if we have 1/2 helth or greater it looks fine but anything lower and you look like your ready to go.
			if (hpCurrent >= 0.5f)
			{
				// At half health or more there is no emissive tint. Below that, a dark red flash
				// grows stronger as health drops.
				diffuseColor = Vector3.Zero;
			}
			else
			{
				float r = 1.0f - hpCurrent;
				r *= (float)Math.Abs(Math.Sin(Renderer.game.totalTime * 4.0f));
				diffuseColor *= r;
			}
			// Erratic movement definition
			float legTarget = (float)Math.Sin(playerMouse.legMoveOffset * Math.PI * 2 / 4);
			// The body bobs along Z with the leg cycle, which repeats every 4 units of
			// legMoveOffset.
			playerMouse.transform3D.SetPositionZ(-(legTarget * 2));

			Vector2 direction = playerMouse.lastPlayerMovement;
			if (direction != Vector2.Zero)
			{
				direction.Normalize();
				// The movement direction is cut down to a small lean angle of 0.05 radians at
				// most, which tilts the body toward where it is moving.
				direction *= IsoRotateSpeed;
			}

			Matrix tempMatrix;
			// We need to offset the Z based off the movements we desire
			if (stance == 0)
			{
				// This rotation is a miracle of rotational math - This is actually the most ideal rotation to date... rotational magic
				Vector2 rotAxisXY = MathFunctions.RotateVectorAroundCenterRadians(direction, playerMouse.transform3D.GetRotationY() - MathHelper.PiOver2);
				Matrix rotOrigin = Matrix.CreateRotationZ(rotAxisXY.Y) * Matrix.CreateRotationX(rotAxisXY.X);
				Matrix rotationMatrix = rotOrigin * playerMouse.transform3D.GetMatrix();
				tempMatrix = rotationMatrix;
				DrawModelMouse(mouseStance.body, rotationMatrix, diffuseColor);
				// the arms don't need to lean
			}
			else
			{
				// This will store our rotations value in an temporary place.
				oldYRot = playerMouse.transform3D.GetRotationY();
				playerMouse.transform3D.SetRotationY(-playerMouse.bodyRotation);
				Vector2 rotAxisXY = MathFunctions.RotateVectorAroundCenterRadians(direction, -playerMouse.bodyRotation - MathHelper.PiOver2);
				Matrix rotOrigin = Matrix.CreateRotationZ(rotAxisXY.Y) * Matrix.CreateRotationX(rotAxisXY.X);
				Matrix rotationMatrix = rotOrigin * playerMouse.transform3D.GetMatrix();
				tempMatrix = rotationMatrix;
				DrawModelMouse(mouseStance.body, rotationMatrix, diffuseColor);
			}
			WeaponModelSetStance weaponStance = ModelManager.weaponModelSet.stance[stance];
			// Now we need to draw the limbs.... limbs always rotate arround the origin
			if (stance == 0)//player stance
			{
				DrawModelOffsetXWithTranslation(playerMouse, mouseStance.leftArm[playerScoreCard.playerEquip.implants[0]], -playerMouse.weapons[0].fireOffset, modelOffsets.leftArm, diffuseColor);
				DrawModelOffsetXWithTranslation(playerMouse, mouseStance.rightArm[playerScoreCard.playerEquip.implants[1]], -playerMouse.weapons[1].fireOffset, modelOffsets.rightArm, diffuseColor);
			}
			else
			{
				DrawModelOffsetZWithTranslation(playerMouse, mouseStance.leftArm[playerScoreCard.playerEquip.implants[0]], legTarget * 4 - 4, modelOffsets.leftArm, diffuseColor);
				DrawModelOffsetZWithTranslation(playerMouse, mouseStance.rightArm[playerScoreCard.playerEquip.implants[1]], -legTarget * 4 - 4, modelOffsets.rightArm, diffuseColor);
			}

			DrawModelOffsetZWithTranslation(playerMouse, mouseStance.leftLeg[playerScoreCard.playerEquip.implants[2]], -legTarget * 4 - 4, 	modelOffsets.leftLeg, diffuseColor);
			DrawModelOffsetZWithTranslation(playerMouse, mouseStance.rightLeg[playerScoreCard.playerEquip.implants[3]], legTarget * 4 - 4, modelOffsets.rightLeg, diffuseColor);
			// Special rotation for the tail
			DrawModelMouse(mouseStance.tail[playerScoreCard.playerEquip.implants[4]], tempMatrix, diffuseColor);

			if (stance == 1)//turret stance
			{
				// Draw the turret base body
				playerMouse.transform3D.SetRotationY(oldYRot);
				DrawModelOffsetXWithTranslation(playerMouse, weaponStance.models[ModelManager.TurretIndex], 0, modelOffsets.turret, diffuseColor);
			}
			// Now the last thing we draw is the weapons so we can have them offset and pivot from the arms
			Model weaponModel;
			// A templateIndex of -1 marks an empty weapon slot, and nothing is drawn for it.
			if (playerMouse.weapons[0].weapon.templateIndex != -1)
			{
				weaponModel = weaponStance.models[playerMouse.weapons[0].weapon.templateIndex];
				DrawModelOffsetXWithTranslation(playerMouse, weaponModel, -playerMouse.weapons[0].fireOffset, modelOffsets.leftWeapon, diffuseColor);
			}
			if (playerMouse.weapons[1].weapon.templateIndex != -1)
			{
				weaponModel = weaponStance.models[playerMouse.weapons[1].weapon.templateIndex];
				DrawModelOffsetXWithTranslation(playerMouse, weaponModel, -playerMouse.weapons[1].fireOffset, modelOffsets.rightWeapon, diffuseColor);
			}
		}

		/// <summary>
		/// Renders the level as a single model... so therefore we remove duplicate walls these are not onscreen so it's not like we have a huge draw to do anymore...
		/// </summary>
		/// <param name="level">The level to draw.</param>
		public void DrawLevel(CMALevel level)
		{
			int map = GameData.saveGameContainer.saveGameData.arenaGameConfig.map;
			// The instanced draws leave vertex and index sources bound. These are cleared first so
			// the regular model draw can bind its own.
			game.GraphicsDevice.VertexDeclaration = null;
			game.GraphicsDevice.Vertices[0].SetSource(null, 0, 0);
			game.GraphicsDevice.Indices = null;
			Matrix m = Matrix.CreateRotationX(MathHelper.ToRadians(-90));

			DrawModelMap(ModelManager.levelModelsNormal[map], m, TextureManager.mapColors[map]);
		}

		public void DrawPickups(List<GameObject> pickups, float timeout)
		{
			if (pickups.Count == 0)
			{
				return;
			}

			// reset the counts
			pickupTransforms[0].count = 0;
			pickupTransforms[1].count = 0;

			// count the Pickups
			for (int i = 0; i < pickups.Count; i++)
			{
				Pickup pickup = (Pickup)pickups[i];
				pickupTransforms[pickup.pickupType].count++;
			}
			pickupTransforms[0].indexPos = 0;
			pickupTransforms[1].indexPos = 0;
			// The arrays are sized exactly to the count for each type, so the fill loop below can
			// never overrun them.
			pickupTransforms[0].instanceTransforms = new Matrix[pickupTransforms[0].count];
			pickupTransforms[1].instanceTransforms = new Matrix[pickupTransforms[1].count];

			// put the position into the arrays
			for (int i = 0; i < pickups.Count; i++)
			{
				Pickup pickup = (Pickup)pickups[i];
				int t = pickup.pickupType;
				Rectangle rect = pickup.rect;
				Vector3 trans = new Vector3(rect.X + (rect.Width / 2), rect.Y + (rect.Height / 2), 0);

				// Oringinal Value
				Matrix objectMatrix = Matrix.Identity;
				// Scale we need to multiply this by somehing.... not sure yet.
				objectMatrix *= Matrix.CreateScale(pickup.transform3D.GetScale());
				// Spin around Y over time
				objectMatrix *= Matrix.CreateRotationY(timeout - pickup.lifeTime);
				// Rotate to lie flat
				objectMatrix *= Matrix.CreateRotationX(MathHelper.ToRadians(-90));
				// we need to bring the y and x axi into alignment
				objectMatrix *= Matrix.CreateTranslation(trans);

				pickupTransforms[t].instanceTransforms[pickupTransforms[t].indexPos] = objectMatrix;
				pickupTransforms[t].indexPos++;
			}

			// draw all the pickups
			for (int tt = 0; tt < 2; tt++)
			{
				if (pickupTransforms[tt].count > 0)
				{
					pickupTransforms[tt].model.DrawInstances(pickupTransforms[tt].instanceTransforms, matrixRotatedView, matrixProjection);
				}
			}
		}

		/// <summary>
		/// Resets the vertex and index sources left set by instanced drawing.
		/// </summary>
		public void ResetInstancedModelChanges()
		{
			game.GraphicsDevice.VertexDeclaration = null;
			game.GraphicsDevice.Vertices[0].SetSource(null, 0, 0);
			game.GraphicsDevice.Vertices[1].SetSource(null, 0, 0);
			game.GraphicsDevice.Indices = null;
		}

		public void SetSpotlightChanges()
		{
			var graphics = game.GraphicsDevice;
			RenderState renderState = graphics.RenderState;

			renderState.DepthBufferEnable = true;
			renderState.DepthBufferWriteEnable = false;
			renderState.AlphaBlendEnable = true;
			renderState.AlphaBlendOperation = BlendFunction.Add;
			renderState.AlphaSourceBlend = Blend.One;
			renderState.AlphaDestinationBlend = Blend.Zero;
			renderState.SourceBlend = Blend.SourceAlpha;
			renderState.DestinationBlend = Blend.InverseSourceAlpha;
			renderState.AlphaTestEnable = false;
			renderState.AlphaFunction = CompareFunction.Greater;
			renderState.ReferenceAlpha = 0;
			renderState.PointSpriteEnable = false;
			renderState.DepthBufferWriteEnable = false;
			renderState.PointSpriteEnable = false;
			renderState.AlphaBlendEnable = true;
		}

		public void SetDiscoLightChanges()
		{
			var graphics = game.GraphicsDevice;
			RenderState renderState = graphics.RenderState;
			// true to make sure the points are laid out correctly in the Z axis we are currently using bilboarding techniques
			renderState.DepthBufferEnable = true;
			renderState.DepthBufferWriteEnable = false;
			renderState.AlphaBlendEnable = true;
			renderState.AlphaBlendOperation = BlendFunction.Add;
			renderState.AlphaSourceBlend = Blend.One;
			renderState.AlphaDestinationBlend = Blend.Zero;
			renderState.SourceBlend = Blend.SourceAlpha;
			renderState.DestinationBlend = Blend.InverseSourceAlpha;
			renderState.AlphaTestEnable = false;
			renderState.AlphaFunction = CompareFunction.Greater;
			renderState.ReferenceAlpha = 0;
			renderState.PointSpriteEnable = false;
			renderState.DepthBufferWriteEnable = false;
		}

		public void DrawInstancedBullets(BulletSystem bulletSystem)
		{
			int activeCount = bulletSystem.GetActiveCount();
			if (activeCount == 0)
			{
				return;
			}

			// Reset the counts
			for (int i = 0; i < BulletTypes.NumTypes; i++)
			{
				// Resizing to the tracker counter assumes it equals the number of active bullets
				// of that type. If more bullets were active, the fill loop below would overrun the
				// array.
				Array.Resize(ref bulletTransforms[i].transforms, bulletSystem.bulletTracker[i].counter);
				bulletTransforms[i].indexPos = 0;
			}

			for (int i = 0; i < bulletSystem.bullets.Length; i++)
			{
				Bullet b = bulletSystem.bullets[i];

				if (b.bActive)
				{
					InstancedModelTransforms iOM = bulletTransforms[b.type];

					// converts the point in the upper left corner to the center of the point
					Vector3 trans = new Vector3(b.position.X + (b.size), b.position.Y + (b.size), b.Z);
					// Scale to correct size of sprite

					iOM.transforms[iOM.indexPos] = Matrix.CreateScale(b.size * (2)) * Matrix.CreateTranslation(trans);
					iOM.indexPos++;
				}
			}

			// draw all the bullets
			for (int t = 0; t < BulletTypes.NumTypes; t++)
			{
				if (bulletSystem.bulletTracker[t].counter > 0)
				{
					bulletTransforms[t].model.DrawInstances(bulletTransforms[t].transforms, matrixRotatedView, matrixProjection);
				}
			}
		}

		public void DrawParticles(float totalSeconds)
		{
			explosionParticles.SetCamera(matrixRotatedView, matrixProjection);
			explosionSmokeParticles.SetCamera(matrixRotatedView, matrixProjection);
			flameFireParticles.SetCamera(matrixRotatedView, matrixProjection);
			flameSmokeParticles.SetCamera(matrixRotatedView, matrixProjection);
			debrisExplosionParticles.SetCamera(matrixRotatedView, matrixProjection);
			debrisSmokeParticles.SetCamera(matrixRotatedView, matrixProjection);
			explosionSmokeParticles.Draw(totalSeconds);
			explosionParticles.Draw(totalSeconds);
			flameSmokeParticles.Draw(totalSeconds);
			flameFireParticles.Draw(totalSeconds);
			debrisExplosionParticles.Draw(totalSeconds);
			debrisSmokeParticles.Draw(totalSeconds);
		}

		/// <summary>
		/// Draw all cubes in our game individually with geometry batching
		/// </summary>
		/// <param name="obstacles"> List of all the cubes in the game.</param>
		public void DrawCubesInstanced(List<GameObject> obstacles)
		{
			if (obstacles.Count == 0)
			{
				return;
			}

			int map = GameData.saveGameContainer.saveGameData.arenaGameConfig.map;

			// Obstacles reuse one array, resized to the current count, instead of getting a new
			// one each frame.
			Array.Resize(ref instanceTransforms, obstacles.Count);
			for (int i = 0; i < obstacles.Count; i++)
			{
				instanceTransforms[i] = obstacles[i].transform3D.GetMatrix();
			}

			ModelManager.instancedObstacleModel[map].DrawInstances(instanceTransforms, matrixRotatedView, matrixProjection);
		}

		void DrawModelOffsetX(GameObject parent, Model model, float offset, Vector3 diffuse)
		{
			Matrix objectMatrix = parent.transform3D.GetMatrix();
			Vector2 loc = new Vector2(offset, 0);
			Vector2 rotatedLoc = MathFunctions.RotateVectorAroundCenterRadians(loc, parent.transform3D.GetRotationY());
			Vector3 rotatedLoc3 = new Vector3(rotatedLoc.X, -rotatedLoc.Y, 0);
			objectMatrix *= Matrix.CreateTranslation(rotatedLoc3);
			DrawModelMouse(model, objectMatrix, diffuse);
		}

		void DrawModelOffsetXWithTranslation(GameObject parent, Model model, float offset, Vector3 posOffset, Vector3 diffuse)
		{
			// posOffset is applied before the parent matrix, so it is in the model's local space
			// and turns with the body. The fire offset is added afterwards in world space along
			// the parent's facing.
			Matrix translation = Matrix.CreateTranslation(posOffset);
			Matrix objectMatrix = translation * parent.transform3D.GetMatrix();
			Vector2 loc = new Vector2(offset, 0);
			Vector2 rotatedLoc = MathFunctions.RotateVectorAroundCenterRadians(loc, parent.transform3D.GetRotationY());
			Vector3 rotatedLoc3 = new Vector3(rotatedLoc.X, -rotatedLoc.Y, 0);
			objectMatrix *= Matrix.CreateTranslation(rotatedLoc3);
			DrawModelMouse(model, objectMatrix, diffuse);
		}

		void DrawModelOffsetZ(GameObject parent, Model model, float offset, Vector3 diffuse)
		{
			Matrix objectMatrix = parent.transform3D.GetMatrix();
			Vector3 loc = new Vector3(0, 0, offset);
			objectMatrix *= Matrix.CreateTranslation(loc);
			DrawModelMouse(model, objectMatrix, diffuse);
		}

		void DrawModelOffsetZWithTranslation(GameObject parent, Model model, float offset, Vector3 posOffset, Vector3 diffuse)
		{
			Vector3 loc = Vector3.Zero;
			loc = new Vector3(0, 0, offset);
			// We need to apply a local translation to our world matrix and set the rotation value to zero so it doesn't
			// Effect the world matrix transformations
			Matrix objectMatrix = Matrix.CreateTranslation(posOffset);
			objectMatrix = objectMatrix * parent.transform3D.GetMatrix();
			objectMatrix *= Matrix.CreateTranslation(loc);
			DrawModelMouse(model, objectMatrix, diffuse);
		}

		/// <summary>
		/// Draws a model based off the following arguments, be careful with the transforms as theu are not in order.
		/// </summary>
		/// <param name="model"> Sets the model to draw.</param>
		/// <param name="world"> Sets the World Transform , converts model space to world space to screen space.</param>
		/// <param name="emissiveColor"> Sets the Color the model.</param>
		void DrawModelMouse(Model model, Matrix world, Vector3 emissiveColor)
		{
			// Calculate matrices based on the current value of our simple animation variable:
			Matrix[] tr = new Matrix[model.Bones.Count];
			model.CopyAbsoluteBoneTransformsTo(tr);
			int mCount = model.Meshes.Count;
			ModelMesh mesh = null;
			for (int j = 0; j < mCount; j++)
			{
				mesh = model.Meshes[j];
				Matrix local = tr[mesh.ParentBone.Index] * world;
				int t = mesh.Effects.Count;
				Effect effect = null;
				for (int k = 0; k < t; k++)
				{
					effect = mesh.Effects[k];
					BasicEffect beffect = effect as BasicEffect;
					if (beffect != null)
					{
						beffect.EnableDefaultLighting();
						beffect.EmissiveColor = emissiveColor;
						beffect.World = local;
						beffect.View = matrixRotatedView;
						beffect.Projection = matrixProjection;
					}
				}
				mesh.Draw();
			}
		}

		public void DrawLevelModel(Model model, Matrix world, CMALevel level)
		{
			// Calculate matrices based on the current value of our simple animation variable:
			Matrix[] tr = new Matrix[model.Bones.Count];
			model.CopyAbsoluteBoneTransformsTo(tr);
			int mCount = model.Meshes.Count;
			ModelMesh mesh = null;
			for (int j = 0; j < mCount; j++)
			{
				mesh = model.Meshes[j];
				Matrix local = tr[mesh.ParentBone.Index] * world;
				int t = mesh.Effects.Count;
				Effect effect = null;
				for (int k = 0; k < t; k++)
				{
					effect = mesh.Effects[k];
					BasicEffect beffect = effect as BasicEffect;
					if (beffect != null)
					{
						beffect.SpecularColor = Vector3.Zero;
						beffect.SpecularPower = 0;
						beffect.World = local;
						beffect.View = matrixRotatedView;
						beffect.Projection = matrixProjection;
					}
				}
				mesh.Draw();
			}
		}

		/// <summary>
		/// SUPER BASIC MODEL DRAW - demo it.
		/// </summary>
		/// <param name="model"> the model to draw.</param>
		/// <param name="world"> the world matrix </param>
		public void DrawModel(Model model, Matrix world)
		{
			// Calculate matrices based on the current value of our simple animation variable:
			Matrix[] tr = new Matrix[model.Bones.Count];
			model.CopyAbsoluteBoneTransformsTo(tr);
			int mCount = model.Meshes.Count;
			ModelMesh mesh = null;
			for (int j = 0; j < mCount; j++)
			{
				mesh = model.Meshes[j];
				Matrix local = tr[mesh.ParentBone.Index] * world;
				int t = mesh.Effects.Count;
				Effect effect = null;
				for (int k = 0; k < t; k++)
				{
					effect = mesh.Effects[k];
					BasicEffect beffect = effect as BasicEffect;
					if (beffect != null)
					{
						beffect.EnableDefaultLighting();
						beffect.World = local;
						beffect.View = matrixRotatedView;
						beffect.Projection = matrixProjection;
					}
				}
				mesh.Draw();
			}
		}

		public void DrawModelMap(Model model, Matrix matrix, Vector3 color)
		{
			// Calculate matrices based on the current value of our simple animation variable:
			Matrix[] tr = new Matrix[model.Bones.Count];
			model.CopyAbsoluteBoneTransformsTo(tr);
			int mCount = model.Meshes.Count;
			ModelMesh mesh = null;
			for (int j = 0; j < mCount; j++)
			{
				mesh = model.Meshes[j];
				// This converts the object space coordinates into World space coordinates
				Matrix local = tr[mesh.ParentBone.Index] * matrix;
				int t = mesh.Effects.Count;
				Effect effect = null;
				for (int k = 0; k < t; k++)
				{
					effect = mesh.Effects[k];
					BasicEffect beffect = effect as BasicEffect;
					if (beffect != null)
					{
						beffect.EnableDefaultLighting();
						beffect.DiffuseColor = color;
						beffect.DirectionalLight0.Enabled = false;
						beffect.DirectionalLight1.Enabled = true;
						beffect.DirectionalLight1.DiffuseColor = Color.White.ToVector3();
						beffect.DirectionalLight1.SpecularColor = Color.Black.ToVector3();
						beffect.DirectionalLight2.Enabled = false;
						beffect.World = local;
						beffect.View = matrixRotatedView;
						beffect.Projection = matrixProjection;
					}
				}
				mesh.Draw();
			}
		}

		/// <summary>
		/// Draws the model for the mini map with default lighting and a diffuse color.
		/// </summary>
		/// <param name="model">the model to draw</param>
		/// <param name="world">the world matrix position of the camera.</param>
		/// <param name="color">Per polygon diffuse value to set the color of the polygon.</param>
		public void DrawModelMiniMap(Model model, Matrix world, Vector3 color)
		{
			// Calculate matrices based on the current value of our simple animation variable:
			Matrix[] tr = new Matrix[model.Bones.Count];
			model.CopyAbsoluteBoneTransformsTo(tr);
			int mCount = model.Meshes.Count;
			ModelMesh mesh = null;
			for (int j = 0; j < mCount; j++)
			{
				mesh = model.Meshes[j];
				Matrix local = tr[mesh.ParentBone.Index] * world;
				int t = mesh.Effects.Count;
				Effect effect = null;
				for (int k = 0; k < t; k++)
				{
					effect = mesh.Effects[k];
					BasicEffect beffect = effect as BasicEffect;
					if (beffect != null)
					{
						beffect.EnableDefaultLighting();
						beffect.DiffuseColor = color;
						beffect.World = local;
						beffect.View = matrixRotatedView;
						beffect.Projection = matrixProjection;
					}
				}
				mesh.Draw();
			}
		}

		public void DrawModelAward(Model model, Matrix world, Color color)
		{
			// Calculate matrices based on the current value of our simple animation variable:
			Matrix[] tr = new Matrix[model.Bones.Count];
			model.CopyAbsoluteBoneTransformsTo(tr);
			Vector3 vDiff = color.ToVector3();
			Vector4 vDiff4 = color.ToVector4();
			Vector3 vDiff1 = Vector3.Zero;
			// The RGB channels are premultiplied by alpha and used for ambient and key light, so a
			// fading award also gets darker.
			vDiff1.X = MathHelper.Lerp(0f, vDiff.X, vDiff4.W);
			vDiff1.Y = MathHelper.Lerp(0f, vDiff.Y, vDiff4.W);
			vDiff1.Z = MathHelper.Lerp(0f, vDiff.Z, vDiff4.W);
			int mCount = model.Meshes.Count;
			ModelMesh mesh = null;
			for (int j = 0; j < mCount; j++)
			{
				mesh = model.Meshes[j];
				Matrix local = tr[mesh.ParentBone.Index] * world;
				int t = mesh.Effects.Count;
				Effect effect = null;
				for (int k = 0; k < t; k++)
				{
					effect = mesh.Effects[k];
					BasicEffect beffect = effect as BasicEffect;
					if (beffect != null)
					{
						beffect.EnableDefaultLighting();
						beffect.Alpha = vDiff4.W;
						beffect.SpecularColor = vDiff;
						beffect.SpecularPower = 1f;
						beffect.DirectionalLight0.DiffuseColor = vDiff1;
						beffect.DirectionalLight0.Enabled = true;
						beffect.DirectionalLight1.DiffuseColor = vDiff;
						beffect.DirectionalLight1.Enabled = false;
						beffect.DirectionalLight2.DiffuseColor = vDiff;
						beffect.DirectionalLight2.Enabled = false;
						beffect.AmbientLightColor = vDiff1;
						beffect.World = local;
						beffect.View = matrixRotatedView;
						beffect.Projection = matrixProjection;
					}
				}
				mesh.Draw();
			}
		}

		public void AddDebrisExplosion(Rectangle rect, int numExplosions, int numSmoke)
		{
			Vector3 position = new Vector3((rect.X) + (rect.Width / 2), rect.Y + (rect.Height / 2), -32);
			// The velocity passed here is not a movement; it carries the two counts to the
			// particle system as X and Y.
			Vector3 velocity = new Vector3(numExplosions, numSmoke, 0);
			for (int i = 0; i < numExplosions; i++)
			{
				debrisExplosionParticles.AddParticle(position, velocity);
			}
			for (int i = 0; i < numSmoke; i++)
			{
				debrisSmokeParticles.AddParticle(position, velocity);
			}
		}

		public void AddExplosion(GameObject gameObject, int numExplosion, int numSmoke)
		{
			Vector3 position = new Vector3(gameObject.position.X + (gameObject.rect.Width / 2), gameObject.position.Y + (gameObject.rect.Height / 2), -32);
			Vector3 velocity = new Vector3(numExplosion, numSmoke, 0);
			for (int i = 0; i < numExplosion; i++)
			{
				explosionParticles.AddParticle(position, velocity);
			}
			for (int i = 0; i < numSmoke; i++)
			{
				explosionSmokeParticles.AddParticle(position, velocity);
			}
		}

		public void AddExplosion(Rectangle rect, int numExplosion, int numSmoke)
		{
			Vector3 position = new Vector3((rect.X) + (rect.Width / 2), rect.Y + (rect.Height / 2), -32);
			Vector3 velocity = new Vector3(numExplosion, numSmoke, 0);
			for (int i = 0; i < numExplosion; i++)
			{
				explosionParticles.AddParticle(position, velocity);
			}
			for (int i = 0; i < numSmoke; i++)
			{
				explosionSmokeParticles.AddParticle(position, velocity);
			}
		}

		public void AddSmoke(Rectangle rect, int numSmoke)
		{
			Vector3 position = new Vector3((rect.X) + (rect.Width / 2), rect.Y + (rect.Height / 2), -32);
			Vector3 velocity = new Vector3(numSmoke, numSmoke, 0);
			for (int i = 0; i < numSmoke; i++)
			{
				explosionSmokeParticles.AddParticle(position, velocity);
			}
		}

		public void AddFlame(Vector2 position2d, Vector2 velocity2d, int ammoSize, float z)
		{
			// Offset the position by the position of the rectangle
			Vector3 position = new Vector3(position2d.X + (ammoSize), position2d.Y + (ammoSize), z);
			// The constant negative Z velocity makes flame particles drift off the ground plane.
			Vector3 velocity = new Vector3(velocity2d.X, velocity2d.Y, -8); // This is so we can lose momentum eventually
			flameFireParticles.AddParticle(position, velocity);
			flameSmokeParticles.AddParticle(position, velocity);
		}

		public void AddHeavyFlame(Vector2 position2d, Vector2 velocity2d, int ammoSize, float z)
		{
			// Offset the position by the position of the rectangle
			Vector3 position = new Vector3(position2d.X + (ammoSize), position2d.Y + (ammoSize), z);
			Vector3 velocity = new Vector3(velocity2d.X, velocity2d.Y, -8); // This is so we can lose momentum eventually
			flameFireParticles.AddParticle(position, velocity);
			flameSmokeParticles.AddParticle(position, velocity);
		}

		/// <summary>
		/// Standard Black & White Spotlight given at game start.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="size"></param>
		/// <param name="color"></param>
		public void DrawSpotlight(int x, int y, int size, Color color)
		{
			// We need to offset them to be above the ground a bit
			Vector3 loc = new Vector3(x, y, -1);
			Matrix objectMatrix = Matrix.CreateScale(size) * Matrix.CreateRotationX(MathHelper.ToRadians(-90)) * Matrix.CreateTranslation(loc);
			DrawSpotlightModel(ModelManager.spotlight, objectMatrix, color);
		}
		/// <summary>
		/// Standard Colored version of our spotlight for EMP.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="size"></param>
		/// <param name="color"></param>
		public void DrawEMP(int x, int y, int size, Color color)
		{
			// We need to offset them to be above the ground a bit? same as our debris
			Vector3 loc = new Vector3(x, y, -32);
			Matrix objectMatrix = Matrix.CreateScale(size) * Matrix.CreateRotationX(MathHelper.ToRadians(-90)) * Matrix.CreateTranslation(loc);
			DrawSpotlightModel(ModelManager.emp, objectMatrix, color);
		}
		/// <summary>
		/// Draws Actual Spotlight Generic function form bullets to PlayerMouses to Spots on the ground from events.
		/// </summary>
		/// <param name="model">The SpotLight model to draw</param>
		/// <param name="world">The world matrix to position the model on screen.</param>
		/// <param name="color">The color of the spotlight.</param>
		void DrawSpotlightModel(Model model, Matrix world, Color color)
		{
			// Calculate matrices based on the current value of our simple animation variable:
			Matrix[] tr = new Matrix[model.Bones.Count];
			model.CopyAbsoluteBoneTransformsTo(tr);
			Vector4 color4 = color.ToVector4();
			Vector3 color3 = color.ToVector3();
			int mCount = model.Meshes.Count;
			ModelMesh mesh = null;
			for (int j = 0; j < mCount; j++)
			{
				mesh = model.Meshes[j];
				Matrix local = tr[mesh.ParentBone.Index] * world;
				int t = mesh.Effects.Count;
				Effect effect = null;
				for (int k = 0; k < t; k++)
				{
					effect = mesh.Effects[k];
					BasicEffect beffect = effect as BasicEffect;
					if (beffect != null)
					{
						// The effect is set to be self-lit in the given colour with every
						// directional light off, so the spotlight shows a flat, even tint blended
						// by the colour's alpha.
						beffect.Alpha = color4.W;
						// set the color of the polygon
						beffect.DiffuseColor = color3;

						// set ambient and emissive colors according to diffuse color
						beffect.EmissiveColor = color3;
						beffect.AmbientLightColor = color3;

						// disable all lights
						beffect.DirectionalLight0.Enabled = false;
						beffect.DirectionalLight0.DiffuseColor = Vector3.Zero;
						beffect.DirectionalLight1.Enabled = false;
						beffect.DirectionalLight1.DiffuseColor = Vector3.Zero;
						beffect.DirectionalLight2.Enabled = false;
						beffect.DirectionalLight2.DiffuseColor = Vector3.Zero;

						beffect.SpecularColor = Color.White.ToVector3();
						beffect.SpecularPower = 0;
						beffect.FogEnabled = false;

						// enable per-pixel lighting
						beffect.PreferPerPixelLighting = true;

						beffect.World = local;
						beffect.View = matrixRotatedView;
						beffect.Projection = matrixProjection;
					}
				}
				mesh.Draw();
			}
		}

		public void Draw3DObjectMap(Model model, Vector3 offset, Vector2 modelPos, int z, int index)
		{
			// The scale is the reciprocal of the distance in XZ, so models further from the origin
			// of the offset are shrunk to a common size of about 128 units. dist must not be zero.
			float dist = (float)Math.Sqrt(offset.X * offset.X + (offset.Z * offset.Z));
			float scale = 128 / dist;
			var graphics = game.GraphicsDevice;
			graphics.RenderState.AlphaBlendEnable = false;
			graphics.RenderState.DepthBufferEnable = true;
			Matrix r_matrix = Matrix.Identity;
			r_matrix *= Matrix.CreateTranslation(offset);
			r_matrix *= Matrix.CreateScale(scale);
			r_matrix *= Matrix.CreateRotationY(-ViewControl.rotArray[2].radians);
			r_matrix *= Matrix.CreateRotationX(ViewControl.rotArray[2].radians);
			r_matrix *= Matrix.CreateTranslation(modelPos.X, modelPos.Y, z);
			// DrawInitForMenuStatic resets the projection and view to the fixed menu setup before
			// each minimap model is drawn.
			GameData.orthoRenderer.DrawInitForMenuStatic();
			GameData.orthoRenderer.DrawModelMiniMap(model, r_matrix, TextureManager.miniMapColors[index]);
		}
		#endregion
	}
#pragma warning restore 1591 // xml
}
