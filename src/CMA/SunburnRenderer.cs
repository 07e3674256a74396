using System;


using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Effects;
using SynapseGaming.LightingSystem.Effects.Deferred;
using SynapseGaming.LightingSystem.Editor;
using SynapseGaming.LightingSystem.Lights;
using SynapseGaming.LightingSystem.Rendering;
using SynapseGaming.LightingSystem.Rendering.Deferred;
using SynapseGaming.LightingSystem.Shadows;


using ObmeDor.Engine;
using ObmeDor.CMA.GameObjects;

namespace ObmeDor.CMA
{
	/// <summary>
	/// Wraps the SunBurn deferred pipeline. It owns the managers, the editor and the scene state,
	/// and offers per-frame submission of lights, models and instanced batches.
	/// </summary>
	public class SunburnRenderer : Renderer
	{
		/// <summary>
		/// Controls the scale of the world.
		/// </summary>
		const float worldScale = 0.1f;

		/// <summary>
		/// Controls the speed of editor movement.
		/// </summary>
		const float moveScale = 100;

		/// <summary>
		/// Name of local preferences file (if previously generated).
		/// </summary>
		const string userPreferencesFile = "UserPreferences.xml";

		/// <summary>
		/// Initial capacity of the per-type drone transform arrays.
		/// </summary>
		const int startDroneTransforms = 100;

		/// <summary>
		/// Used for rendering and managing the lighting system.
		/// </summary>
		LightingSystemManager lightingSystemManager;

		DeferredRenderManager renderManager;

		DeferredBufferManager bufferManager;

		LightingSystemEditor editor;

		SceneState sceneState;

		SceneEnvironment environment;

		LightingSystemPreferences preferences;
		
		public SplashScreenGameComponent splashScreenGameComponent;

		bool firstMouseSample = true;

		#region View parameters

		/// <summary>
		/// Holds the currently active view matrix.
		/// </summary>
		public Matrix view = Matrix.Identity;

		/// <summary>
		/// Holds the currently active projection matrix.
		/// </summary>
		public Matrix projection = Matrix.Identity;

		/// <summary>
		/// Holds the last known camera position.
		/// </summary>
		Vector3 viewPosition = new Vector3(86.5f, 11.2f, 57);

		/// <summary>
		/// Holds the last known camera rotation.
		/// </summary>
		Vector3 viewRotation = new Vector3(-2.2f, 0.16f, 0);

		#endregion

		#region Rendering Management
		/// <summary>
		/// Instance of the object being rendered in this sample.
		/// </summary>
		public Model scene = null;

		/// <summary>
		/// Holds the world matrix of the sample.
		/// </summary>
		public Matrix world = Matrix.Identity;

		//
		// Used to rotate the windmill's blades.
		//
		// The current rotaion angle of the windmill blades.
		float bladesangle;

		// Matrix which will store the blades default rotation.
		Matrix bladesRotation = Matrix.Identity;

		// Matrix which will store the blades animated bone transform.
		Matrix bladesBones = Matrix.Identity;

		// Model mesh for the three windmill blades (to allow for later omission).
		ModelMesh blades = null;

		// Diffuse, normal, and specular material textures as specified by the
		// model's artists.
		Texture2D specular;
		Texture2D normal;

		Matrix[] instanceTransforms;

		DroneTransforms [] droneTransforms;

		int currDroneTransforms;

		PickupTransforms [] pickupTransforms;

		/// <summary>
		/// Controls visibility of the scene model.
		/// </summary>
		ObjectVisibility objectVisibility = ObjectVisibility.Rendered;
		MouseSkinEffect mouseSkinEffect;
		#endregion

		public SunburnRenderer ()
		{
			//create game components
			splashScreenGameComponent = new SplashScreenGameComponent(Renderer.game, Renderer.game.graphics);
			splashScreenGameComponent.ShowDuringDevelopment = true;
            Renderer.game.Components.Add(splashScreenGameComponent);			
			
			lightingSystemManager = new LightingSystemManager(Renderer.game.Services);
			renderManager = new DeferredRenderManager(Renderer.game.graphics);
			
			// With BackBufferSize sizing, the explicit width and height are passed as 0.
			DeferredBufferSizing sizing = DeferredBufferSizing.BackBufferSize;
			int bufferWidth = 0;
			int bufferHeight = 0;
			DetailPreference bufferDetail = DetailPreference.High;
			DetailPreference depthPrecision = DetailPreference.Medium;
						
			bufferManager = new DeferredBufferManager (Renderer.game.graphics, sizing, bufferWidth, bufferHeight, 
			                                           bufferDetail, depthPrecision);
			
			// A failure to create the editor is reported but not rethrown. Later code uses editor
			// without checking it.
			try	{	
				editor = new LightingSystemEditor(Renderer.game.Services,Renderer.game.graphics, Renderer.game);			
				}
			catch (Exception ex) {
				Console.WriteLine("{0} Caught exception.", ex);
				Renderer.game.exceptionReporter.SetException(ex);
			}
			//initialize the internal sceneState instance at once,
			//since other demos may not render specular
			sceneState = new SceneState();

			//apply editor parameters that are unrelated to LightingSystemPreferences
			//and won't be initialized by te specific demo context. editor has settings for
			//controls that change value when they lose focus and when they enter focus. this
			//means tracking active form focus if any custom display windows are present or not
			//and various other piecework. 
			//								
			//adjust movemen scale to better suite per-sample world units. default is 10. increasing
			//this will cause the editor to travel faster. 
			//			
			editor.MoveScale = moveScale;

			//apply a set of reference preferences. can construct each parameter manually, or 
			//use editor to prepare a configuration to save later. all values have defaults
			//so unspecified parameters are optional.
			preferences = new LightingSystemPreferences();

			//defaults to high
			preferences.EffectDetail = DetailPreference.High;

			//anisotropic is important for specular, so defaults to a ok setting
			preferences.MaxAnisotropy = 4;

			//defaults to high
			preferences.PostProcessingDetail = DetailPreference.High;

			//defaults to high
			preferences.ShadowDetail = DetailPreference.High;

			//defaults to 1
			preferences.ShadowQuality = 1;

			//defaults to high
			preferences.TextureQuality = DetailPreference.High;

			//defaults to anisotropic, so we override this with a light setting
			preferences.TextureSampling = SamplingPreference.Trilinear;

			// Five drone types and two pickup types. These counts must match the monsterType and
			// pickupType ranges and the model arrays indexed by them.
			droneTransforms = new DroneTransforms[(int)EDroneTypes.NumTypes];

			// This capacity is the threshold for growing the per-type arrays in
			// DrawDronesInstanced.
			currDroneTransforms = startDroneTransforms;

			for(int i = 0; i < (int)EDroneTypes.NumTypes; i++)
			{
				droneTransforms[i] = new DroneTransforms();
				droneTransforms[i].count = 0;
				droneTransforms[i].instanceTransforms = new Matrix[startDroneTransforms];
			}

			pickupTransforms = new PickupTransforms[2];

			for(int i = 0; i < 2; i++)
			{
				pickupTransforms[i] = new PickupTransforms();
			}

			mouseSkinEffect = new MouseSkinEffect();

		}
		public void Init(GameEngine game)
		{
		}

		public override void Initialize()
		{
			base.Initialize();
		}

		public override void LoadContent ()
		{
			//load materials used for gbuffer rendering
			specular = Renderer.game.Content.Load<Texture2D>("sunburn/warehouse_specular");
			normal = Renderer.game.Content.Load<Texture2D>("sunburn/warehouse_normal");

			//load scene model, same as any other
			scene = Renderer.game.Content.Load<Model>("sunburn/Plus_floor_industrial");
			
			//adjust world scale
			world = Matrix.CreateScale(worldScale);
			world *= Matrix.CreateRotationX(MathHelper.Pi * -0.5f);

			//load scene properties (aka SocketData)
			//can also be easily constructed and applied at runtime otherwise. these include
			//ambient sky/ground colors, ambiient sky/ground intensity, fog range and intensity, color,
			//and falloff.
			environment = Renderer.game.Content.Load<SceneEnvironment>("sunburn/scene_environment");
			environment.FogColor = new Vector3(0,0,0);

			//pass full preference set off to appropriate managers. DeferredRenderManager owns ForwardRenderManager 
			//and LightManager, and is responsible for passing relevant portions to those managers as well.
			renderManager.ApplyPreferences(preferences);

			//ensure these reflect the currently active settings. RenderManager can not internally "pull" this from
			//DeferredBufferManager, since other buffer managers may have differing demands
			bufferManager.ApplyPreferences(preferences);
			editor.ApplyPreferences(preferences);
		}

		public override void UnloadContent()
		{
			//unload owned managers in reverse order of initialization. managers have internally generated data
			//which must be released manually. XNA's content will not attempt to clean up any graphics resources.
			renderManager.Unload();
			bufferManager.Unload();
			editor.Unload();

			//on exit, applications are required to unload all lighting system managers
			lightingSystemManager.Unload();
			scene = null;
			blades = null;
			environment = null;
		}

		public override void Update(float totalSeconds) 
		{
			//let editor handle input before we overwrite view matrix, and retrieve a new one. this is where
			//clipping issues will appear during zoom-in ops. hiding rendered geometry within a certain distance
			//of camera usually prevents this issue on more substantial geometry.
			//						
			//execute per-demo defined camera controls only if editor hasnt taken
			//input control. this allows keyboard input when the application has
			//input focus without the editor handling camera controls.
			//
			if (!editor.Update(Renderer.game.gameTime, ref view)) 
				view = ProcessCameraInput(Renderer.game.gameTime);

			//create projection matrix using ff-style. note that application must specify world origin such that the
			//entire visible scene is within depth bounds.
			projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(70), 
				Renderer.game.graphics.GraphicsDevice.Viewport.AspectRatio, worldScale, environment.VisibleDistance);

			//update windmill blade rotation
			if (blades != null) 
			{
				// At 0.04 degrees per millisecond the blades turn about 40 degrees per second.
				bladesangle += Renderer.game.gameTime.ElapsedGameTime.Milliseconds * .04f;
				bladesRotation = Matrix.CreateRotationZ(MathHelper.ToRadians(bladesangle));
			}

			base.Update (totalSeconds);
		}

		/// <summary>
		/// Until the splash screen finishes, no SunBurn frame is begun, so nothing submitted this
		/// frame is rendered by the lighting system.
		/// </summary>
		public override void Draw(float totalSeconds)
		{
			if (!SplashScreenGameComponent.DisplayComplete)
			{
				base.Draw(totalSeconds);
				return;
			}

			//prior to drawing windmill, queue bones
			if (blades != null)
				renderManager.SubmitRenderableObject(scene, blades, bladesRotation * bladesBones, world,
					objectVisibility, ObjectLifeSpan.Immediate);

			//create scene state. begin scene immediately with full environment. once started, all calls are to the
			//cached instance of a scene state. changing scene state in subsequent frames thus isnt possible. 
			sceneState.BeginFrameRendering(view, projection, Renderer.game.gameTime, environment);

			//editor draws gizmo's in 3D and in 2D on form, and queues these to renderManager
			editor.BeginFrameRendering(sceneState);

			//present configuration to scene. this will read from the editor form data if necessary, or otherwise utilize a 
			//series of constant parameters. note that currently the editor aggregates all scene buffers for convenience, but
			//in reality the demo should assign the specific buffer sizes that make sense for it.
			renderManager.BeginFrameRendering(sceneState, bufferManager);

			//execute actual rendering of the scene here
			renderManager.Render();
			
			//editor and render managers cleanup (unqueue) dynamic data from main scene
			renderManager.EndFrameRendering();
			editor.EndFrameRendering();

			//explicitly end the scene at the last moment
			sceneState.EndFrameRendering();
			
			base.Draw(totalSeconds);
		}

		/// <summary>
		/// In general we shouldn't do two draws NEVER, performance is a concern here.
		/// </summary>
		public void StartDraw(float timeSeconds) 
		{
			//create scene state. begin scene immediately with full environment. once started, all calls are to the
			//cached instance of a scene state. changing scene state in subsequent frames thus isnt possible. 
			sceneState.BeginFrameRendering(view, projection, Renderer.game.gameTime, environment);

			//editor draws gizmo's in 3D and in 2D on form, and queues these to renderManager
			editor.BeginFrameRendering(sceneState);

			//present configuration to scene. this will read from the editor form data if necessary, or otherwise utilize a 
			//series of constant parameters. note that currently the editor aggregates all scene buffers for convenience, but
			//in reality the demo should assign the specific buffer sizes that make sense for it.
			renderManager.BeginFrameRendering(sceneState, bufferManager);
		}

		/// <summary>
		/// Frame stages end in reverse order of their begin calls, with the scene state last.
		/// </summary>
		public void EndDraw(float timeSeconds) 
		{
			//execute actual rendering of the scene here
			renderManager.Render();
			
			//editor and render managers cleanup (unqueue) dynamic data from main scene
			renderManager.EndFrameRendering();
			editor.EndFrameRendering();

			//explicitly end the scene at the last moment
			sceneState.EndFrameRendering();
			
			base.Draw(timeSeconds);
		}

		public void SubmitPointLight(Vector3 position, Color color, float intensity, float radius) 
		{
			PointLight light = new PointLight();
			light.Position = position;
			light.Intensity = intensity;
			light.Radius = radius;
			light.DiffuseColor = color.ToVector3();
			light.ShadowType = ShadowType.None;
			// Lights are submitted with Immediate lifespan and are unqueued at EndFrameRendering,
			// so callers must resubmit them every frame.
			renderManager.LightManager.SubmitLight(light, ObjectLifeSpan.Immediate);
		}

		public void SubmitPointLight(Vector3 position) 
		{
			PointLight light = new PointLight();
			light.Position = position;
			light.Intensity = 20;
			light.Radius = 200;
			light.DiffuseColor = new Vector3(0.5f, 0.5f, 1f);
			light.ShadowType = ShadowType.None;
			renderManager.LightManager.SubmitLight(light, ObjectLifeSpan.Immediate);
		}

		public void SubmitSpotLight(Vector3 position, Vector3 direction, Color color, float intensity, float radius, float angle, bool bFill, float falloff) 
		{
			// Falloff above 1 is clamped to 1. Values below 0 are not clamped.
			if (falloff > 1.0f)
			{
				falloff = 1.0f;
			}

			SpotLight light = new SpotLight();
			light.Angle = angle;
			light.Position = position;
			light.Intensity = intensity;
			light.Radius = radius;
			light.DiffuseColor = color.ToVector3();
			light.Direction = direction;
			light.FillLight = bFill;
			light.FalloffStrength = falloff;
			light.ShadowType = ShadowType.None;
			renderManager.LightManager.SubmitLight(light, ObjectLifeSpan.Immediate);
		}

		public void SubmitSpotLight(Vector3 position, Vector3 direction, Vector3 color, float intensity, float radius, float angle, bool bFill, float falloff) 
		{
			if (falloff > 1.0f)
			{
				falloff = 1.0f;
			}

			SpotLight light = new SpotLight();
			light.Angle = angle;
			light.Position = position;
			light.Intensity = intensity;
			light.Radius = radius;
			light.DiffuseColor = color;
			light.Direction = direction;
			light.FillLight = bFill;
			light.FalloffStrength = falloff;
			light.ShadowType = ShadowType.None;
			renderManager.LightManager.SubmitLight(light, ObjectLifeSpan.Immediate);
		}

		public void SubmitSpotLight(Vector3 position, Vector3 direction) 
		{
			SpotLight light = new SpotLight();
			light.Angle = 60;
			light.Position = position;
			light.Intensity = 40;
			light.Radius = 200;
			light.DiffuseColor = new Vector3(1f, 0.5f, 0.5f);
			light.Direction = direction;
			light.ShadowType = ShadowType.None;
			renderManager.LightManager.SubmitLight(light, ObjectLifeSpan.Immediate);
		}

		public void SubmitAmbientLight(Color color, float intensity) 
		{
			renderManager.LightManager.SubmitAmbientLight(color.ToVector3(),intensity,ObjectLifeSpan.Immediate);
		}

		public void SubmitDirectionalLight(Vector3 direction, Color color, float intensity) 
		{
			DirectionalLight l = new DirectionalLight();
			l.DiffuseColor = color.ToVector3();
			l.Direction = direction;
			l.Intensity = intensity;
			l.ShadowType = ShadowType.None;

			renderManager.LightManager.SubmitLight(l, ObjectLifeSpan.Immediate);
		}

		public void SubmitRenderObject(Model model, Matrix matrix) 
		{
			Matrix[] bones = new Matrix[model.Bones.Count];
			model.CopyAbsoluteBoneTransformsTo(bones);

			int mesh_count = model.Meshes.Count;
			ModelMesh mesh = null;
			for (int mesh_index = 0; mesh_index < mesh_count; mesh_index++)
			{
				mesh = model.Meshes[mesh_index];

				// Absolute bone transforms come first in row-vector order, so each mesh is placed
				// by its parent bone and then by the object matrix.
				Matrix rotation = bones[mesh.ParentBone.Index] * matrix;
				renderManager.SubmitRenderableObject(model, mesh,Matrix.Identity, rotation,
					null,objectVisibility,ObjectLifeSpan.Immediate);
			}
		}

		public void SubmitRenderObjectInstanced(Model model, Matrix[] matrices) 
		{
		}

		public void DrawDronesInstanced (List<GameObject> droneList) 
		{
			if(droneList.Count == 0)
				return;

			// Every per-type array is sized to the whole list, because a single type may hold
			// every drone. Slots past count keep stale matrices from earlier frames and are never
			// submitted.
			for(int i = 0; i < droneTransforms.Length; i++)
			{
				droneTransforms[i].count = 0;

				if(currDroneTransforms < droneList.Count)
				{
					Array.Resize(ref droneTransforms[i].instanceTransforms, droneList.Count);
				}
			}

			for(int i = 0; i < droneList.Count; i++)
			{
				Enemy enemy = (Enemy)droneList[i];

				// monsterType must be in 0..4 to match the five per-type arrays. Each type's array
				// fills densely from index 0, and count is the next free slot.
				droneTransforms[enemy.monsterType].instanceTransforms[droneTransforms[enemy.monsterType].count] = enemy.transform3D.GetMatrix();
				droneTransforms[enemy.monsterType].count++;
			}

			for(int i = 0; i < (int)EDroneTypes.NumTypes; i++)
			{
				if(droneTransforms[i].count > 0)
					SubmitInstancedModel(ModelManager.enemyModelSet.sunburnDrones[i], droneTransforms[i].instanceTransforms, droneTransforms[i].count - 1);
			}
		}

		public void DrawSunburnPickups (List<GameObject> pickups, float timeout) 
		{
			if(pickups.Count == 0)
				return;

			pickupTransforms[0].count = 0;
			pickupTransforms[1].count = 0;

			// The first pass only counts pickups per type, so the second pass can fill exactly
			// sized arrays using indexPos. pickupType must be 0 or 1.
			for(int i = 0; i < pickups.Count; i++)
			{
				Pickup pickup = (Pickup) pickups[i];
				pickupTransforms[pickup.pickupType].count++;
			}
			pickupTransforms[0].indexPos = 0;
			pickupTransforms[1].indexPos = 0;

			pickupTransforms[0].instanceTransforms = new Matrix[pickupTransforms[0].count];
			pickupTransforms[1].instanceTransforms = new Matrix[pickupTransforms[1].count];
			for(int i = 0; i < pickups.Count; i++)
			{
				Pickup pickup = (Pickup) pickups[i];
				int pickupType = pickup.pickupType;

				Microsoft.Xna.Framework.Rectangle rect = pickup.rect;
				// Integer division: a rect with X 10 and Width 5 gives a centre X of 12. Z is
				// always 0.
				Vector3 pos = new Vector3(rect.X + rect.Width/2, rect.Y + rect.Height/2, 0);
				Matrix matrix = Matrix.Identity;
				// Row-vector order: scale, spin about Y by the time the pickup has existed
				// (timeout - lifeTime), tip -90 degrees about X, then move to the rect centre.
				matrix *= Matrix.CreateScale(pickup.transform3D.GetScale());
				matrix *= Matrix.CreateRotationY(timeout - pickup.lifeTime);
				matrix *= Matrix.CreateRotationX(MathHelper.PiOver2 * -1);
				matrix *= Matrix.CreateTranslation(pos);

				pickupTransforms[pickupType].instanceTransforms[pickupTransforms[pickupType].indexPos] = matrix;
				pickupTransforms[pickupType].indexPos++;
			}

			for(int i = 0; i < 2; i++)
			{
				if(pickupTransforms[i].count > 0)
				{
					SubmitInstancedModel(ModelManager.sunburnPickupContainer[i], pickupTransforms[i].instanceTransforms, pickupTransforms[i].instanceTransforms.GetLength(0) - 1);
				}
			}
		}

		public void DrawSunburnInstancedModel (Sunburn.InstanceContainerSceneObject container, List<GameObject> gameObjects) 
		{
			if(gameObjects.Count == 0)
				return;

			// Array.Resize allocates the array on first use, when it is null. The buffer is shared
			// and overwritten by every call.
			Array.Resize(ref instanceTransforms, gameObjects.Count);

			for(int i = 0; i < gameObjects.Count; i++)
			{
				instanceTransforms[i] = gameObjects[i].transform3D.GetMatrix();
			}

			SubmitInstancedModel(container, instanceTransforms, instanceTransforms.GetLength(0) - 1);
		}

		/// <summary>
		/// Instances are sent in batches of at most container.NumInstances, the per-draw cap.
		/// lastIndex is the index of the last valid transform, not a count, so callers pass count -
		/// 1. Each batch draws PrimitivesPerInstace * n primitives over n * VerticesPerInstance
		/// vertices.
		/// </summary>
		public void SubmitInstancedModel (Sunburn.InstanceContainerSceneObject container, Matrix[] transforms, int lastIndex) 
		{
			int numPerDraw = container.NumInstances; // don't go past a max value of this
			int vertexPerInstance = container.VerticesPerInstance;

			// When everything fits in one batch, the first lastIndex + 1 transforms are copied in
			// their original order.
			if(lastIndex < numPerDraw)
			{
				int numToDraw = lastIndex + 1;
				Matrix[] tempTransforms = new Matrix[lastIndex + 1];
				for(int i = 0; i < numToDraw; i++)
				{
					tempTransforms[i] = transforms[i];
				}

				lastIndex -= numToDraw;

				renderManager.SubmitRenderableObject(ModelManager.sunburnBounds, container.Effect, container.IndexBuffer, container.VertexBuffer, container.VertexDeclaration, 0, container.PrimitiveType,
				                                     container.PrimitivesPerInstace*numToDraw, 0, numToDraw*vertexPerInstance, 0, container.VertexStride, Matrix.Identity, tempTransforms, objectVisibility, ObjectLifeSpan.Immediate);
			}
			else
			{
				// Batches are taken from the end of the array downward, and each batch holds its
				// transforms in reverse order. With a cap of 30 and lastIndex 69, the batches are
				// 69..40, 39..10 and 9..0. The loop ends once lastIndex reaches -1.
				while(lastIndex >= 0)
				{
					int numToDraw = 0;
					Matrix[] tempTransforms;

					if(lastIndex >= numPerDraw)
					{
						tempTransforms = new Matrix[numPerDraw];
						numToDraw = numPerDraw;
						for(int i = 0; i < numPerDraw; i++)
						{
							tempTransforms[i] = transforms[lastIndex - i];
						}

						lastIndex -= numPerDraw;
					}
					else
					{
						int numToDrawThisPass = lastIndex + 1;

						tempTransforms = new Matrix[lastIndex + 1];

						numToDraw = numToDrawThisPass;
						for(int i = 0; i < numToDrawThisPass; i++)
						{
							tempTransforms[i] = transforms[lastIndex - i];
						}

						lastIndex -= numToDrawThisPass;
					}

					renderManager.SubmitRenderableObject(ModelManager.sunburnBounds, container.Effect, container.IndexBuffer, container.VertexBuffer, container.VertexDeclaration, 0, container.PrimitiveType, 
					                                     container.PrimitivesPerInstace*numToDraw, 0, numToDraw * vertexPerInstance, 0, container.VertexStride, Matrix.Identity, tempTransforms, objectVisibility, ObjectLifeSpan.Immediate);
				}
			}
		}
		
		
#region Render Mouse		
		
		//xna models, used by renderer to draw		 	
		private void DrawModelMouse(Model model, Matrix matrix, DeferredObjectEffect newLightingEffect)
		{
			// With no override, each mesh's own DeferredObjectEffect receives this frame's
			// matrices. With an override, one shared effect gets View and Projection once and a
			// new World per mesh.
			if(newLightingEffect == null)
			{
				Matrix[] bones = new Matrix[model.Bones.Count];
				model.CopyAbsoluteBoneTransformsTo(bones);

				int mesh_count = model.Meshes.Count;
				ModelMesh mesh = null;
				for (int mesh_index = 0; mesh_index < mesh_count; mesh_index++)
				{
					mesh = model.Meshes[mesh_index];

					Matrix rotation = bones[mesh.ParentBone.Index] * matrix;

					int effect_count = mesh.Effects.Count;
					Effect effect = null;
					for (int effect_index = 0; effect_index < effect_count; effect_index++)
					{
						effect = mesh.Effects[effect_index];
						DeferredObjectEffect skinEffect = effect as DeferredObjectEffect;
						if(skinEffect != null)
						{
							skinEffect.World = rotation;
							skinEffect.View = view;
							skinEffect.Projection = projection;
						}

						// Each part is submitted once, under the effect it is drawn with.
						int partsCount = mesh.MeshParts.Count;
						ModelMeshPart part = null;
						for (int i = 0; i < partsCount; i++)
						{
							part = mesh.MeshParts[i];
							if (part.Effect == effect)
							{
								renderManager.SubmitRenderableObject(model, mesh, part, effect,Matrix.Identity, rotation,
									null,objectVisibility,ObjectLifeSpan.Immediate);
							}
						}
					}
				}	
			}
			else
			{
				Matrix[] bones = new Matrix[model.Bones.Count];
				model.CopyAbsoluteBoneTransformsTo(bones);

				newLightingEffect.View = view;
				newLightingEffect.Projection = projection;

				int mesh_count = model.Meshes.Count;
				ModelMesh mesh = null;
				for (int mesh_index = 0; mesh_index < mesh_count; mesh_index++)
				{
					mesh = model.Meshes[mesh_index];

					Matrix rotation = bones[mesh.ParentBone.Index] * matrix;

					newLightingEffect.World = rotation;

					int effect_count = mesh.Effects.Count;
					Effect effect = null;
					for (int effect_index = 0; effect_index < effect_count; effect_index++)
					{
						effect = mesh.Effects[effect_index];
						int partsCount = mesh.MeshParts.Count;
						ModelMeshPart part = null;
						for (int i = 0; i < partsCount; i++)
						{
							part = mesh.MeshParts[i];
							if (part.Effect == effect)
							{
								renderManager.SubmitRenderableObject(model, mesh, part, (Effect)newLightingEffect, Matrix.Identity,rotation,
									null,objectVisibility,ObjectLifeSpan.Immediate);
							}
						}
					}
				}	
			}
		}

		/// <summary>
		/// The offset is applied after the parent matrix, so it is in world space. It is rotated by
		/// the parent's Y rotation by hand to stay along the parent's local X. posOffset goes
		/// before the parent matrix, in model space.
		/// </summary>
		private void DrawModelOffsetXWithTranslation(GameObject parent, Model model, float offset, Vector3 posOffset, DeferredObjectEffect newLightingEffect)
		{
			Matrix translateMatrix = Matrix.CreateTranslation(posOffset);
			translateMatrix *= parent.transform3D.GetMatrix();
			Vector2 xzOffset = new Vector2(offset,0);
			Vector2 rotatedOffset = MathFunctions.RotateVectorAroundCenterRadians(xzOffset,parent.transform3D.GetRotationY());
			Vector3 worldOffset = new Vector3(rotatedOffset.X, -rotatedOffset.Y, 0);
			translateMatrix *= Matrix.CreateTranslation(worldOffset);
			DrawModelMouse(model,translateMatrix,newLightingEffect);
		}

		/// <summary>
		/// Unlike the X variant, the Z offset is not rotated. It is added along world Z after the
		/// parent transform.
		/// </summary>
		private void DrawModelOffsetZWithTranslation(GameObject parent, Model model, float offset, Vector3 posOffset, DeferredObjectEffect newLightingEffect)
		{
			Vector3 worldOffset = new Vector3(0,0,0);		
			worldOffset = new Vector3(0,0, offset);
			Matrix translateMatrix = Matrix.CreateTranslation(posOffset);
			translateMatrix *= parent.transform3D.GetMatrix();
			translateMatrix *= Matrix.CreateTranslation(worldOffset);
			DrawModelMouse(model,translateMatrix, newLightingEffect);
		}

		public void DrawPlayerMouse (PlayerMouse playerMouse) 
		{
			// The player's index selects both the score card, for stance and implants, and the
			// glow effect set.
			PlayerScoreCard playerScore = GameData.saveGameContainer.saveGameData.scoreCard[playerMouse.index];
			
			//computed tint color (default white, red for hit)
			float hpPercent = (float) playerMouse.hitPoints/(float) playerMouse.startingHP;
			Vector3 damageTintColor = Color.DarkRed.ToVector3();
			int stance = playerScore.playerEquip.stance;
			MouseModelSet mouseModelSet = ModelManager.mouseModelSet;
			MouseModelSetStance currMouse = mouseModelSet.stance[stance];
			ModelOffsets mouseOffsets = mouseModelSet.positions.modelStance[stance];
			
			// Slot 0 of each limb effect array holds this player's glow effects, tinted with the
			// fur colour as emissive.
			mouseSkinEffect.bodyTail[0] = ModelManager.mouseSkinGlowSet[playerMouse.index].stance[stance].bodyTailEffect;
			mouseSkinEffect.leg[0] = ModelManager.mouseSkinGlowSet[playerMouse.index].stance[stance].legEffect;
			mouseSkinEffect.arm[0] = ModelManager.mouseSkinGlowSet[playerMouse.index].stance[stance].armEffect;
			mouseSkinEffect.bodyTail[0].EmissiveColor = playerMouse.furColor;
			mouseSkinEffect.leg[0].EmissiveColor = playerMouse.furColor;
			mouseSkinEffect.arm[0].EmissiveColor = playerMouse.furColor;

			float oldRotation = 0;	
			
			if(hpPercent >= .5f)
			{
				damageTintColor = Vector3.Zero;
			}
			else
			{
				float scaleLowHealth = 1.0f;
				scaleLowHealth = 1.0f - hpPercent;

				float divisor = 4f;
				float curScale = (float) Math.Abs(Math.Sin(Renderer.game.totalTime * divisor));
		    	scaleLowHealth *= curScale;

				damageTintColor *= scaleLowHealth;
			}


			// The gait wave has a period of 4 units of legMoveOffset and a range of -1..1.
			float rotation =  (float) (Math.Sin(playerMouse.legMoveOffset * Math.PI * 2 / 4));  //"4" is distance between front and back legs
			// This writes into the player's own transform, not a copy. The body bobs between Z -2
			// and 2 before any part is drawn.
			playerMouse.transform3D.SetPositionZ(-(rotation * 2));
			Vector2 playerMovement = playerMouse.lastPlayerMovement;
			if(playerMovement != Vector2.Zero)
			{
				// Zero is left as is, because normalizing a zero vector gives NaN. The result is a
				// tilt of 0.05 radians in the direction of movement.
				playerMovement.Normalize();
				playerMovement *= 0.05f;
			}
			Matrix newTranslate;
			if(stance != 0)
			{
				// For non-zero stances, facing is swapped to -bodyRotation so the body and limbs
				// follow the body. oldRotation keeps the previous value for the turret step.
				oldRotation = playerMouse.transform3D.GetRotationY();
				playerMouse.transform3D.SetRotationY(-playerMouse.bodyRotation);
				Vector2 bodyOffset = MathFunctions.RotateVectorAroundCenterRadians(playerMovement, -playerMouse.bodyRotation - MathHelper.PiOver2);
				Matrix bodyTranslateMatrix = Matrix.CreateRotationZ(bodyOffset.Y) * Matrix.CreateRotationX(bodyOffset.X);
				newTranslate = bodyTranslateMatrix * playerMouse.transform3D.GetMatrix();
				DrawModelMouse(currMouse.body, newTranslate ,mouseSkinEffect.bodyTail[0]);
			}
			else
			{
				Vector2 bodyOffset = MathFunctions.RotateVectorAroundCenterRadians(playerMovement, playerMouse.transform3D.GetRotationY() - MathHelper.PiOver2);
				Matrix bodyTranslateMatrix = Matrix.CreateRotationZ(bodyOffset.Y) * Matrix.CreateRotationX(bodyOffset.X);
				newTranslate = bodyTranslateMatrix * playerMouse.transform3D.GetMatrix();				
				DrawModelMouse(currMouse.body, newTranslate, mouseSkinEffect.bodyTail[0]);
			}

			WeaponModelSetStance currWeaponStance = ModelManager.weaponModelSet.stance[stance];
			if(stance == 0)
			{
				// In stance 0 the arms slide back along the facing by each weapon's fireOffset.
				DrawModelOffsetXWithTranslation(playerMouse,currMouse.leftArm[playerScore.playerEquip.implants[0]],-playerMouse.weapons[0].fireOffset, mouseOffsets.leftArm,mouseSkinEffect.arm[playerScore.playerEquip.implants[0]]);
				DrawModelOffsetXWithTranslation(playerMouse,currMouse.rightArm[playerScore.playerEquip.implants[1]],-playerMouse.weapons[1].fireOffset, mouseOffsets.rightArm,mouseSkinEffect.arm[playerScore.playerEquip.implants[1]]);
			}
			else
			{
				// Offsets span -8..0 and the two sides move in opposite phase. At rotation 1 the
				// left arm gets 0 and the right arm gets -8.
				DrawModelOffsetZWithTranslation(playerMouse,currMouse.leftArm[playerScore.playerEquip.implants[0]],rotation * 4 - 4, mouseOffsets.leftArm,mouseSkinEffect.arm[playerScore.playerEquip.implants[0]]);
				DrawModelOffsetZWithTranslation(playerMouse,currMouse.rightArm[playerScore.playerEquip.implants[1]],-rotation * 4 - 4, mouseOffsets.rightArm,mouseSkinEffect.arm[playerScore.playerEquip.implants[1]]);	
			}
			DrawModelOffsetZWithTranslation(playerMouse,currMouse.leftLeg[playerScore.playerEquip.implants[2]],-rotation * 4 - 4, mouseOffsets.leftLeg,mouseSkinEffect.leg[playerScore.playerEquip.implants[2]]);
			DrawModelOffsetZWithTranslation(playerMouse,currMouse.rightLeg[playerScore.playerEquip.implants[3]],rotation * 4 - 4, mouseOffsets.rightLeg,mouseSkinEffect.leg[playerScore.playerEquip.implants[3]]);		
			// The tail reuses the body's tilted matrix, so it leans with the body.
			DrawModelMouse(currMouse.tail[playerScore.playerEquip.implants[4]],newTranslate, mouseSkinEffect.bodyTail[playerScore.playerEquip.implants[4]]);			

			if(stance == 1)
			{
			    // Facing is restored before the turret and weapons, so in stance 1 they use the
			    // original facing, not the body's.
			    playerMouse.transform3D.SetRotationY(oldRotation);
				DrawModelOffsetXWithTranslation(playerMouse,currWeaponStance.models[ModelManager.TurretIndex],0, mouseOffsets.turret,null);
			}
			// A templateIndex of -1 marks an empty weapon slot, and nothing is drawn for it.
			if(playerMouse.weapons[0].weapon.templateIndex != -1)
			{
				Model leftWeaponModel = currWeaponStance.models[playerMouse.weapons[0].weapon.templateIndex];
				DrawModelOffsetXWithTranslation(playerMouse,leftWeaponModel,-playerMouse.weapons[0].fireOffset, mouseOffsets.leftWeapon,null);
			}			
			if(playerMouse.weapons[1].weapon.templateIndex != -1)
			{
				Model rightWeaponModel = currWeaponStance.models[playerMouse.weapons[1].weapon.templateIndex];
				DrawModelOffsetXWithTranslation(playerMouse,rightWeaponModel,-playerMouse.weapons[1].fireOffset, mouseOffsets.rightWeapon,null);
			}
		}
		#endregion


		/// <summary>
		/// Camera Position & movement must be defined per demo.
		/// </summary>
		public Matrix ProcessCameraInput(GameTime gameTime)
		{
           // Input is read only while the window is active. The view matrix is still rebuilt from
           // the last position and rotation.
           if (Renderer.game.IsActive)
            {
			// Determine amount of time passed to adjust movement by fixed amount
			GamePadState state = GamePad.GetState(PlayerIndex.One);
			KeyboardState keyboard = Keyboard.GetState();
			float timestep = (float)gameTime.ElapsedGameTime.TotalSeconds;
			float rotateScale = 3.0f * timestep;
			// This local shadows the class constant and scales it by frame time. At 60 fps it
			// gives about 1.67 units per frame.
			float moveScale = timestep * SunburnRenderer.moveScale;

			// Allows camera to slow down for fine movement by controller
			if (state.IsConnected)
			{
				// A fully pressed right trigger halves both speeds (1 - 1 * 0.5).
				rotateScale *= (1.0f - state.Triggers.Right * 0.5f);
				moveScale *= (1.0f - state.Triggers.Right * 0.5f);
			}

			//process viewRotation			
			if (state.IsConnected)
				viewRotation -= new Vector3(state.ThumbSticks.Right.X * rotateScale, state.ThumbSticks.Right.Y * rotateScale, 0);
			
			//constrain x rotation to positive y hemisphere. this avoids swapping the yaw direction as a result
			//of altering yaw with camera pointed up or down. we could avoid this by always rotating about world
			//space Y axis, and indeed its attractive to use faster parts of the system as much as possible, but
			//doing so produces strange panning about objects.
			if (viewRotation.Y > MathHelper.PiOver2 - 0.01f)
				viewRotation.Y = MathHelper.PiOver2 - 0.01f;
			else if (viewRotation.Y < -MathHelper.PiOver2 + 0.01f)
				viewRotation.Y = -MathHelper.PiOver2 + 0.01f;

			//get quaternion rotation. can be performed over already transposed matrix for gamepad case,
			//but really need to start with the quaternion itself for everything else.
			Quaternion rot = Quaternion.CreateFromYawPitchRoll(viewRotation.X, viewRotation.Y, viewRotation.Z);

			if (state.IsConnected)
			{
				//process viewPosition using strafe-based movement in model-space
				viewPosition += Vector3.Transform(new Vector3(moveScale, 0, moveScale) * 
					new Vector3(-state.ThumbSticks.Left.X, 0, state.ThumbSticks.Left.Y),rot);		
			}
			else
			{
				//keyboard control
				Vector3 movement = Vector3.Zero;
				if (keyboard.IsKeyDown(Keys.W) || keyboard.IsKeyDown(Keys.Up)) movement.Z += 1;
				if (keyboard.IsKeyDown(Keys.S) || keyboard.IsKeyDown(Keys.Down)) movement.Z -= 1;
				if (keyboard.IsKeyDown(Keys.A) || keyboard.IsKeyDown(Keys.Left)) movement.X += 1;
				if (keyboard.IsKeyDown(Keys.D) || keyboard.IsKeyDown(Keys.Right)) movement.X -= 1;				
				
				viewPosition += Vector3.Transform(new Vector3(moveScale, 0, moveScale) * movement, rot);
			}
            }
			//also compute world view matrix. note that the gamepad operations above do not modify yaw/roll
			//by post-multiplying roll axis.
			Matrix rotation = Matrix.CreateFromYawPitchRoll(viewRotation.X, viewRotation.Y, viewRotation.Z);
			// The camera looks one unit along the rotated Backward (+Z) axis.
			Vector3 target = viewPosition + Vector3.Transform(Vector3.Backward, rotation);
			return Matrix.CreateLookAt(viewPosition, target, Vector3.Up);
		}
	}
}
