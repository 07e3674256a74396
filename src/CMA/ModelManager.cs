/*
 * Loads the game's models, effects and textures into static fields in one pass. LoadModels first
 * stores the GameEngine in a static field, then loads obstacles, bullets, level floors, pickups,
 * mouse body parts, drones, weapons and an award through its ContentManager, bumping
 * game.currLoadWeight after most loads. Models meant for the deferred renderer are paired with a
 * DeferredObjectEffect and built into InstanceContainerSceneObjects by CreateInstanceContainer.
 * Two XML files under Content/xmlData supply body-part positions and weapon fire offsets. Order
 * matters: the mouse set must exist before glow effects are cloned from it and implants are taken
 * from it, and UpdateModelSets needs the fire offsets, implant set and weapon set in place before
 * it derives centring offsets from mesh bounds.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Effects.Deferred;
using InstancedModelSample;
using ObmeDor.Sunburn;
using ObmeDor.Engine;
using System.Xml.Serialization;
using System.IO;
using ObmeDor.CMA.GameObjects;

namespace ObmeDor.CMA
{
    /// <summary>
    /// This holds references to all the models in the game, and functions for loading them.
    /// </summary>
    public static class ModelManager
    {
        #region Bounding spheres
        /// <summary>
        /// A fixed sphere centred on the origin with radius 5000; nothing in this class sizes it
        /// from the loaded models.
        /// </summary>
        public static BoundingSphere sunburnBounds = new BoundingSphere(Vector3.Zero, 5000);        // for drawing instance container
        /// <summary>
        /// Color.White as a Vector3, which is (1, 1, 1).
        /// </summary>
        public static Vector3 vectorWhite = Color.White.ToVector3();
        #endregion
        #region Temporary GameEngine reference for models actually on the GameEngine
        /// <summary>
        /// Set at the top of LoadModels and read by the private loaders and CreateInstanceContainer
        /// for Content and GraphicsDevice, so none of them can run before LoadModels has assigned
        /// it.
        /// </summary>
        static GameEngine game;
        #endregion

        #region Implant, pickup, bullet models
        /// <summary>
        /// Not loaded from assets of its own: LoadModels fills it with the standing cyborg limbs of
        /// charlesMouseModelSet, and UpdateModelSets derives implantCenters from it.
        /// </summary>
        public static ImplantModelSet implantModelSet;
        /// <summary>
        /// Two entries, indexed by CMAPickupTypes Ammo and Health; the literal size 2 used for all
        /// pickup arrays has to cover both enum values.
        /// </summary>
        public static InstancedModel[] pickups;

        public static Model[] sunburnPickupModel;
        public static DeferredObjectEffect[] sunburnPickupEffect;
        /// <summary>
        /// One container per pickup type, built from the sunburnPickupModel and sunburnPickupEffect
        /// entries at the same index.
        /// </summary>
        public static InstanceContainerSceneObject[] sunburnPickupContainer;
        public static InstancedModel bulletTexModel;
        public static InstancedModel rocketSmallModel;
        public static InstancedModel rocketLargeModel;

        #endregion
        #region Level models
        /// <summary>
        /// Both floor arrays are indexed by EMaps, one model per map type; the normal set is read
        /// from models/maps/normal/ and the sunburn set from models/maps/sunburn/.
        /// </summary>
        public static Model[] levelModelsNormal;
        public static Model[] levelModelsSunburn;
        public static InstancedModel[] instancedObstacleModel;

        public static Model[] sunburnObstacleModel;
        public static DeferredObjectEffect[] obstacleEffect;
        /// <summary>
        /// Indexed by EMaps like sunburnObstacleModel and obstacleEffect; entry i is built from the
        /// model and effect at index i.
        /// </summary>
        public static InstanceContainerSceneObject[] sunburnObstacleContainer;
        #endregion

        #region Drone models
        /// <summary>
        /// Takes thomasEnemySet in LoadModels; the drones, effects and containers inside it are
        /// indexed by EDroneTypes.
        /// </summary>
        public static EnemyModelSet enemyModelSet;
        public static EnemyModelSet thomasEnemySet;
        #endregion

        #region Object centers
        /// <summary>
        /// Each offset is the negated centre of a model's mesh bounds, so translating the model by
        /// it puts that centre at the origin; implant and weapon offsets come from UpdateModelSets,
        /// map offsets from GetMapCenter.
        /// </summary>
        public static ObjectCenters implantCenters;
        public static ObjectCenters handWeaponCenters;
        public static ObjectCenters turretWeaponCenters;
        public static ObjectCenters mapCenters;
        #endregion

        #region Mouse body models
        /// <summary>
        /// charlesMouseModelSet is the only mouse set loaded here; mouseModelSet is assigned from
        /// it in LoadModels.
        /// </summary>
        public static MouseModelSet charlesMouseModelSet;
        public static MouseModelSet mouseModelSet;
        #endregion

        #region Weapon models
        /// <summary>
        /// weaponModelSet is assigned from clarenceWeaponModelSet in LoadModels, and
        /// UpdateModelSets reads the generic field.
        /// </summary>
        public static WeaponModelSet clarenceWeaponModelSet;
        public static WeaponModelSet weaponModelSet;
        #endregion

        #region weapon Fire positions
        /// <summary>
        /// Deserialized from XML by LoadClarenceFireOffsets; weaponFireOffsets is assigned from it
        /// and handed to the mouse set in UpdateModelSets.
        /// </summary>
        public static WeaponFireOffsets clarenceWeaponFireOffsets;
        public static WeaponFireOffsets weaponFireOffsets;
        #endregion

        #region Other models
        public static Model spotlight;
        public static Model emp;
        #endregion

        #region Award models
        public static Model award;
        #endregion

        /// <summary>
        /// One glow set per input slot (GameInput.MaxInputs), each holding per-stance clones of the
        /// mouse effects; filled by InitGlowSet.
        /// </summary>
        public static MouseSkinGlowSet[] mouseSkinGlowSet;
        
        #region Temporary effect references
        /// <summary>
        /// Loaded in InitGlowSet and assigned as the emissive map of every cloned glow effect, so
        /// all clones share one texture instance.
        /// </summary>
        static Texture2D blackEmissive;
        #endregion

        /// <summary>
        /// Loads everything in a fixed order, because later steps read fields filled by earlier
        /// ones: glow clones and implants read the mouse set, and UpdateModelSets reads the fire
        /// offsets, implants and weapons.
        /// </summary>
        public static void LoadModels( GameEngine game )
        {
            // Must come first: every loader below and CreateInstanceContainer reach Content and
            // GraphicsDevice through this static field.
            ModelManager.game = game;

            // we simply need to load content here, since the content pipeline is baking the vertex declaration now
            // level, not-instanced
            instancedObstacleModel = new InstancedModel[(int)EMaps.NumTypes];
            // Each map type gets one obstacle InstancedModel by EMaps index; an enum value below
            // NumTypes with no line here would stay null.
            instancedObstacleModel[(int)EMaps.Square] = game.Content.Load<InstancedModel>("models/obstacle/industrial_object");        ++game.currLoadWeight;
            instancedObstacleModel[(int)EMaps.Cross] = game.Content.Load<InstancedModel>("models/obstacle/obstacle_v3");                 ++game.currLoadWeight;
            instancedObstacleModel[(int)EMaps.Ring] = game.Content.Load<InstancedModel>("models/obstacle/tron_object");                   ++game.currLoadWeight;
            instancedObstacleModel[(int)EMaps.Horizontal] = game.Content.Load<InstancedModel>("models/obstacle/rock_obstacle");            ++game.currLoadWeight;
            instancedObstacleModel[(int)EMaps.Vertical] = game.Content.Load<InstancedModel>("models/obstacle/CPUfan_obstacle");        ++game.currLoadWeight;



            // the "instanced" models (ALL obstacle (all variants) are instanced models now
            sunburnObstacleModel = new Model[(int)EMaps.NumTypes];
            // The deferred-renderer obstacle models, one per map; these loads do not bump
            // currLoadWeight, unlike the InstancedModel loads above.
            sunburnObstacleModel[(int)EMaps.Square] = game.Content.Load<Model>("models/obstacle/sunburn/obstacle_wasteland");
            sunburnObstacleModel[(int)EMaps.Cross] = game.Content.Load<Model>("models/obstacle/sunburn/obstacle_warehouse");
            sunburnObstacleModel[(int)EMaps.Ring] = game.Content.Load<Model>("models/obstacle/sunburn/obstacle_digital");
            sunburnObstacleModel[(int)EMaps.Horizontal] = game.Content.Load<Model>("models/obstacle/sunburn/obstacle_grassland");
            sunburnObstacleModel[(int)EMaps.Vertical] = game.Content.Load<Model>("models/obstacle/sunburn/obstacle_motherboard");

            obstacleEffect = new DeferredObjectEffect[(int)EMaps.NumTypes];
            // Each effect pairs with the model at the same EMaps index; CreateInstanceContainer
            // marks it Skinned and binds it to the container.
            obstacleEffect[(int)EMaps.Square] = game.Content.Load<DeferredObjectEffect>("models/obstacle/sunburn/obstacle_wasteland_diffuse");
            obstacleEffect[(int)EMaps.Cross] = game.Content.Load<DeferredObjectEffect>("models/obstacle/sunburn/obstacle_warehouse_diffuse");
            obstacleEffect[(int)EMaps.Ring] = game.Content.Load<DeferredObjectEffect>("models/obstacle/sunburn/obstacle_digital_diffuse");
            obstacleEffect[(int)EMaps.Horizontal] = game.Content.Load<DeferredObjectEffect>("models/obstacle/sunburn/obstacle_grassland_diffuse");
            obstacleEffect[(int)EMaps.Vertical] = game.Content.Load<DeferredObjectEffect>("models/obstacle/sunburn/obstacle_motherboard_diffuse");

            sunburnObstacleContainer = new InstanceContainerSceneObject[(int)EMaps.NumTypes];
            // The loop runs over every map, as the arrays above do; each index needs both a
            // model and an effect or the container build fails.
            for (int i = 0; i < (int)EMaps.NumTypes; i++)
            {
                // ContentManager hands back one cached instance per asset name, so setting Skinned
                // inside CreateInstanceContainer changes the very effect object stored in
                // obstacleEffect.
                sunburnObstacleContainer[i] = CreateInstanceContainer(sunburnObstacleModel[i], obstacleEffect[i]);
            }

            // the bullets, not-instanced
            bulletTexModel = game.Content.Load<InstancedModel>("models/bullets/bullet_unit"); ++game.currLoadWeight;
            rocketSmallModel = game.Content.Load<InstancedModel>("models/bullets/rocket_unit"); ++game.currLoadWeight;
            rocketLargeModel = game.Content.Load<InstancedModel>("models/bullets/rocket_unit"); ++game.currLoadWeight;

            // the level models, not-instanced
            //------------------------------------------------------------------------------------------------------------
            string floor_long_grassy_02 = "floor_long_grassy_02";
            string Plus_floor_industrial = "Plus_floor_industrial";
            // These locals only hold asset names appended to subPath; the variable names need not
            // match the strings, and the EMaps slot each goes to is set by the loads below, for
            // example Square takes levelMap2.
            string levelMap1 = "ringmap_gridtest";                          // ringmap
            string vertical_floor_circuitboard = "vertical_floor_circuitboard";
            string levelMap2 = "map_Square_nowall_desert";
            //------------------------------------------------------------------------------------------------------------
            
            string subPath = "models/maps/normal/";
            levelModelsNormal = new Model[(int)EMaps.NumTypes];
            // Square floor: subPath + levelMap2 gives models/maps/normal/map_Square_nowall_desert.
            levelModelsNormal[(int)EMaps.Square] = game.Content.Load<Model>(subPath + levelMap2);           ++game.currLoadWeight;
            levelModelsNormal[(int)EMaps.Cross] = game.Content.Load<Model>(subPath + Plus_floor_industrial);       ++game.currLoadWeight;
            levelModelsNormal[(int)EMaps.Ring] = game.Content.Load<Model>(subPath + levelMap1);             ++game.currLoadWeight;
            levelModelsNormal[(int)EMaps.Horizontal] = game.Content.Load<Model>(subPath + floor_long_grassy_02);             ++game.currLoadWeight;
            levelModelsNormal[(int)EMaps.Vertical] = game.Content.Load<Model>(subPath + vertical_floor_circuitboard);    ++game.currLoadWeight;
            
            // Reassigned so the five loads below read from the sunburn folder; the normal-folder
            // loads must stay above this line.
            subPath    = "models/maps/sunburn/";
            //------------------------------------------------------------------------------------------------------------
            string wasteland_v2_detail = "wasteland";
            string warehouse_v2_detail = "warehouse";
            string level1_v4_detail = "digital";
            string level2_v2_Detail = "grassland";
            string testmap_v3_detail = "motherboard";
            //------------------------------------------------------------------------------------------------------------
            levelModelsSunburn = new Model[(int)EMaps.NumTypes];
            // Same EMaps layout as levelModelsNormal, so both arrays describe the same map at each
            // index; Square here is models/maps/sunburn/wasteland.
            levelModelsSunburn[(int)EMaps.Square] = game.Content.Load<Model>(subPath + wasteland_v2_detail);       ++game.currLoadWeight;
            levelModelsSunburn[(int)EMaps.Cross] = game.Content.Load<Model>(subPath + warehouse_v2_detail);        ++game.currLoadWeight;
            levelModelsSunburn[(int)EMaps.Ring] = game.Content.Load<Model>(subPath + level1_v4_detail);      ++game.currLoadWeight;
            levelModelsSunburn[(int)EMaps.Horizontal] = game.Content.Load<Model>(subPath + level2_v2_Detail);                 ++game.currLoadWeight;
            levelModelsSunburn[(int)EMaps.Vertical] = game.Content.Load<Model>(subPath + testmap_v3_detail);  ++game.currLoadWeight;

            // spotlight (originally had shadows, now uses textures)
            spotlight = game.Content.Load<Model>("models/spotlight/spotlight_uv"); ++game.currLoadWeight;

            // emp (once again, originally had shadows, now uses textures)
            emp = game.Content.Load<Model>("models/spotlight/emp_uv"); ++game.currLoadWeight;

            // Sized with a literal 2 rather than an enum count; indexes come from CMAPickupTypes.
            pickups = new InstancedModel[2];
            pickups[(int)CMAPickupTypes.Ammo] = game.Content.Load<InstancedModel>("models/pickups_clarence/cj_ammo_box");           ++game.currLoadWeight;
            pickups[(int)CMAPickupTypes.Health]= game.Content.Load<InstancedModel>("models/pickups_clarence/cj_Health_upright");      ++game.currLoadWeight;

            sunburnPickupModel = new Model[2];
            // The deferred pickup models and effects below do not bump currLoadWeight.
            sunburnPickupModel[(int)CMAPickupTypes.Ammo] = game.Content.Load<Model>("models/pickups_clarence/sunburn/pickup_ammo");
            sunburnPickupModel[(int)CMAPickupTypes.Health] = game.Content.Load<Model>("models/pickups_clarence/sunburn/pickup_health");

            sunburnPickupEffect = new DeferredObjectEffect[2];
            sunburnPickupEffect[(int)CMAPickupTypes.Ammo] = game.Content.Load<DeferredObjectEffect>("models/pickups_clarence/sunburn/ammo_diffuse");
            sunburnPickupEffect[(int)CMAPickupTypes.Health] = game.Content.Load<DeferredObjectEffect>("models/pickups_clarence/sunburn/health_diffuse");

            sunburnPickupContainer = new InstanceContainerSceneObject[2];
            // The bound 2 matches the literal sizes of the three pickup arrays; each container
            // takes the model and effect at the same index.
            for (int i = 0; i < 2; i++)
                sunburnPickupContainer[i] = CreateInstanceContainer(sunburnPickupModel[i], sunburnPickupEffect[i]);

            // the mouse body part models via char xml serialization
            LoadCharlesMouseModel();
            // InitGlowSet clones effects from charlesMouseModelSet, so it has to follow
            // LoadCharlesMouseModel; the single bump here counts the whole glow set.
            InitGlowSet(); ++game.currLoadWeight;

            // the mouse body part models via char xml serialization
            mouseModelSet = charlesMouseModelSet;

            // Fills clarenceWeaponFireOffsets from XML; it has to run before the assignment below
            // and before UpdateModelSets, which passes weaponFireOffsets to SetFireOffset.
            LoadClarenceFireOffsets();                      ++game.currLoadWeight;
            
            // set the reference weapon fire offsets
            weaponFireOffsets = clarenceWeaponFireOffsets;

            // the implant models
            implantModelSet = new ImplantModelSet();
            // Implants reuse the standing cyborg limb models of the mouse set, so an implant and
            // the matching cyborg limb are one Model object, and these lines depend on
            // LoadCharlesMouseModel having run.
            implantModelSet.implantModels[(int)EImplants.LeftArm] = charlesMouseModelSet.stance[(int)EStance.Standing].leftArm[(int)BodyConstruct.Cyborg];
            implantModelSet.implantModels[(int)EImplants.RightArm] = charlesMouseModelSet.stance[(int)EStance.Standing].rightArm[(int)BodyConstruct.Cyborg];
            implantModelSet.implantModels[(int)EImplants.LeftLeg] = charlesMouseModelSet.stance[(int)EStance.Standing].leftLeg[(int)BodyConstruct.Cyborg];
            implantModelSet.implantModels[(int)EImplants.RightLeg] = charlesMouseModelSet.stance[(int)EStance.Standing].rightLeg[(int)BodyConstruct.Cyborg];
            implantModelSet.implantModels[(int)EImplants.Tail] = charlesMouseModelSet.stance[(int)EStance.Standing].tail[(int)BodyConstruct.Cyborg];

            // the enemy drone models
            LoadThomasDrones(); ++game.currLoadWeight;
            // enemyModelSet takes the drone set loaded just above.
            enemyModelSet = thomasEnemySet;

            // the weapon models (the glow is hacked-in for the charles set with the hand weapons)
            LoadClarenceWeaponModels();                     ++game.currLoadWeight;
            // Must be set before UpdateModelSets, which reads its standing and prone models to
            // compute weapon centres.
            weaponModelSet = clarenceWeaponModelSet;

            // update anything that needs doing after the model assets are loaded
            UpdateModelSets();

            // the award for the different characters on the acquired scene (a static model)
            award = game.Content.Load<Model>("models/award/award_test_mouse_03_fat");  ++game.currLoadWeight;

            // Map centres are filled by literal index rather than by EMaps, so each index
            // must match the map type whose floor has the given grid size, and num must equal the
            // length of the map arrays.
            int num = (int)EMaps.NumTypes;
            mapCenters = new ObjectCenters(num);
            mapCenters.offset[2] = GetMapCenter(22, 22);
            // GetMapCenter(32, 32) gives (-1024, 0, -1024).
            mapCenters.offset[0] = GetMapCenter(32, 32);
            mapCenters.offset[1] = GetMapCenter(28, 28);
            // A 42 by 12 grid gives (-1344, 0, -384); the 12 by 42 grid below swaps X and Z,
            // giving (-384, 0, -1344).
            mapCenters.offset[3] = GetMapCenter(42, 12);
            mapCenters.offset[4] = GetMapCenter(12, 42);
        }

        /// <summary>
        /// Turns a grid size into an offset by multiplying each side by 32 and negating it: width
        /// drives X, height drives Z and Y stays 0, so a 22 by 22 grid gives (-704, 0, -704). The
        /// product is taken in int before it is stored as float.
        /// </summary>
        public static Vector3 GetMapCenter(int width, int height)
        {
            Vector3 center = Vector3.Zero;
            center.X = -(width * 32);
            center.Z = -(height * 32);
            return center;
        }
        
        /// <summary>
        /// Rebuilds implantCenters, handWeaponCenters and turretWeaponCenters as new ObjectCenters
        /// on each call, from whatever implantModelSet and weaponModelSet hold at that moment, and
        /// pushes weaponFireOffsets into charlesMouseModelSet. It needs all of these non-null, and
        /// must be called again after any of those sets changes.
        /// </summary>
        public static void UpdateModelSets() 
        {
            charlesMouseModelSet.SetFireOffset(weaponFireOffsets);  // sets the offsets for the angles and positions for each weapon.

            ImplantModelSet imset = implantModelSet;
            // One offset per EImplants value; every implantModels entry below NumImplants must
            // hold a model, since GetModelCenter reads its bones and meshes.
            int num = (int)EImplants.NumImplants;
            implantCenters = new ObjectCenters(num);
            for (int i = 0; i < num; ++i)
            {
                //NOTE: Update the value of the implant offset (by getting the model centers) whenever ImplantModelSet 'implantModels' changes
                implantCenters.offset[i] = -GetModelCenter(imset.implantModels[i]);
            }

            WeaponModelSet wmset = weaponModelSet;
            num = (int)EHandWeapons.NumHandWeapons;
            handWeaponCenters = new ObjectCenters(num);
            for (int i = 0; i < num; ++i)
            {
                // Hand-weapon centres come from the standing stance, indexed by EHandWeapons.
                handWeaponCenters.offset[i] = -GetModelCenter(wmset.stance[(int)EStance.Standing].models[i]);
            }

            // Turret-weapon centres come from the prone stance; only slots below NumTurretWeapons
            // are measured, so the base turret at TurretIndex gets an offset here only when
            // TurretIndex is below that count.
            num = (int)ETurretWeapons.NumTurretWeapons;
            turretWeaponCenters = new ObjectCenters(num);
            for (int i = 0; i < num; ++i)
            {
                turretWeaponCenters.offset[i] = -GetModelCenter(wmset.stance[(int)EStance.Prone].models[i]); 
            }
        }
        
        /// <summary>
        /// Loads five drone models and the spawner, each with a matching DeferredObjectEffect, then
        /// builds an instance container from each pair; every model and effect is loaded before any
        /// container is built, so each slot the loop reads is already filled.
        /// </summary>
        static void LoadThomasDrones()
        {
            thomasEnemySet = new EnemyModelSet();
            thomasEnemySet.drones[(int)EDroneTypes.Slow] = game.Content.Load<Model>("models/enemy/sunburn/enemy_ferret");        ++game.currLoadWeight;
            thomasEnemySet.drones[(int)EDroneTypes.Normal] = game.Content.Load<Model>("models/enemy/sunburn/enemy_snake");      ++game.currLoadWeight;
            thomasEnemySet.drones[(int)EDroneTypes.Speedy] = game.Content.Load<Model>("models/enemy/sunburn/enemy_cat");         ++game.currLoadWeight;
            thomasEnemySet.drones[(int)EDroneTypes.Tank] = game.Content.Load<Model>("models/enemy/sunburn/enemy_owl");      ++game.currLoadWeight;
            thomasEnemySet.drones[(int)EDroneTypes.Deadly] = game.Content.Load<Model>("models/enemy/sunburn/enemy_dog");        ++game.currLoadWeight;
            // The spawner model and its effect do not bump currLoadWeight, unlike the drone models
            // above.
            thomasEnemySet.factory = game.Content.Load<Model>("models/enemy/sunburn/enemy_spawner");

            thomasEnemySet.droneEffects[(int)EDroneTypes.Slow] = game.Content.Load<DeferredObjectEffect>("models/enemy/sunburn/ferret_diffuse");
            thomasEnemySet.droneEffects[(int)EDroneTypes.Normal] = game.Content.Load<DeferredObjectEffect>("models/enemy/sunburn/snake_diffuse");
            thomasEnemySet.droneEffects[(int)EDroneTypes.Speedy] = game.Content.Load<DeferredObjectEffect>("models/enemy/sunburn/cat_diffuse");
            thomasEnemySet.droneEffects[(int)EDroneTypes.Tank] = game.Content.Load<DeferredObjectEffect>("models/enemy/sunburn/owl_diffuse");
            thomasEnemySet.droneEffects[(int)EDroneTypes.Deadly] = game.Content.Load<DeferredObjectEffect>("models/enemy/sunburn/dog_diffuse");
            thomasEnemySet.factoryEffect = game.Content.Load<DeferredObjectEffect>("models/enemy/sunburn/spawner_diffuse");


            // One container per drone kind, matching the EDroneTypes entries filled above.
            for (int i = 0; i < (int)EDroneTypes.NumTypes; i++)
            {
                // Each drone container takes drones[i] and droneEffects[i], so both arrays must be
                // filled at every index below NumTypes.
                thomasEnemySet.sunburnDrones[i] = CreateInstanceContainer(thomasEnemySet.drones[i], thomasEnemySet.droneEffects[i]);
            }

            // The spawner gets its own container from its model and effect, outside the per-drone
            // loop.
            thomasEnemySet.sunburnFactory = CreateInstanceContainer(thomasEnemySet.factory, thomasEnemySet.factoryEffect);
        }

        /// <summary>
        /// Fills both stances with a body plus Normal and Cyborg variants of each arm, leg and
        /// tail, 11 models per stance, bumping currLoadWeight after each, so this method adds 22 to
        /// the count before reading the positions XML.
        /// </summary>
        static void LoadCharlesMouseModel()
        {
            charlesMouseModelSet = new MouseModelSet();

            // Standing stance; its cyborg limbs are also reused as implant models in LoadModels.
            charlesMouseModelSet.stance[(int)EStance.Standing].body = game.Content.Load<Model>("models/mouse_charles/sunburn/standing/normal_upright_body");
            ++game.currLoadWeight;
            charlesMouseModelSet.stance[(int)EStance.Standing].leftArm[(int)BodyConstruct.Normal] = game.Content.Load<Model>("models/mouse_charles/sunburn/standing/normal_upright_arm_l");
            ++game.currLoadWeight;
            charlesMouseModelSet.stance[(int)EStance.Standing].leftArm[(int)BodyConstruct.Cyborg] = game.Content.Load<Model>("models/mouse_charles/sunburn/standing/cyborg_upright_arm_l");
            ++game.currLoadWeight;
            charlesMouseModelSet.stance[(int)EStance.Standing].rightArm[(int)BodyConstruct.Normal] = game.Content.Load<Model>("models/mouse_charles/sunburn/standing/normal_upright_arm_r");
            ++game.currLoadWeight;
            charlesMouseModelSet.stance[(int)EStance.Standing].rightArm[(int)BodyConstruct.Cyborg] = game.Content.Load<Model>("models/mouse_charles/sunburn/standing/cyborg_upright_arm_r");
            ++game.currLoadWeight;
            charlesMouseModelSet.stance[(int)EStance.Standing].leftLeg[(int)BodyConstruct.Normal] = game.Content.Load<Model>("models/mouse_charles/sunburn/standing/normal_upright_leg_l");
            ++game.currLoadWeight;
            charlesMouseModelSet.stance[(int)EStance.Standing].leftLeg[(int)BodyConstruct.Cyborg] = game.Content.Load<Model>("models/mouse_charles/sunburn/standing/cyborg_upright_leg_l");
            ++game.currLoadWeight;
            charlesMouseModelSet.stance[(int)EStance.Standing].rightLeg[(int)BodyConstruct.Normal] = game.Content.Load<Model>("models/mouse_charles/sunburn/standing/normal_upright_leg_r");
            ++game.currLoadWeight;
            charlesMouseModelSet.stance[(int)EStance.Standing].rightLeg[(int)BodyConstruct.Cyborg] = game.Content.Load<Model>("models/mouse_charles/sunburn/standing/cyborg_upright_leg_r");
            ++game.currLoadWeight;
            charlesMouseModelSet.stance[(int)EStance.Standing].tail[(int)BodyConstruct.Normal] = game.Content.Load<Model>("models/mouse_charles/sunburn/standing/normal_upright_tail");
            ++game.currLoadWeight;
            charlesMouseModelSet.stance[(int)EStance.Standing].tail[(int)BodyConstruct.Cyborg] = game.Content.Load<Model>("models/mouse_charles/sunburn/standing/cyborg_upright_tail");
            ++game.currLoadWeight;

            // Prone stance, same layout as standing; InitGlowSet later reads the body, the Normal
            // right arm and the Normal right leg of each stance, so those must be present.
            charlesMouseModelSet.stance[(int)EStance.Prone].body = game.Content.Load<Model>("models/mouse_charles/sunburn/prone/normal_prone_body");
            ++game.currLoadWeight;
            charlesMouseModelSet.stance[(int)EStance.Prone].leftArm[(int)BodyConstruct.Normal] = game.Content.Load<Model>("models/mouse_charles/sunburn/prone/normal_prone_arm_l");
            ++game.currLoadWeight;
            charlesMouseModelSet.stance[(int)EStance.Prone].leftArm[(int)BodyConstruct.Cyborg] = game.Content.Load<Model>("models/mouse_charles/sunburn/prone/cyborg_prone_arm_l");
            ++game.currLoadWeight;
            charlesMouseModelSet.stance[(int)EStance.Prone].rightArm[(int)BodyConstruct.Normal] = game.Content.Load<Model>("models/mouse_charles/sunburn/prone/normal_prone_arm_r");
            ++game.currLoadWeight;
            charlesMouseModelSet.stance[(int)EStance.Prone].rightArm[(int)BodyConstruct.Cyborg] = game.Content.Load<Model>("models/mouse_charles/sunburn/prone/cyborg_prone_arm_r");
            ++game.currLoadWeight;
            charlesMouseModelSet.stance[(int)EStance.Prone].leftLeg[(int)BodyConstruct.Normal] = game.Content.Load<Model>("models/mouse_charles/sunburn/prone/normal_prone_leg_l");
            ++game.currLoadWeight;
            charlesMouseModelSet.stance[(int)EStance.Prone].leftLeg[(int)BodyConstruct.Cyborg] = game.Content.Load<Model>("models/mouse_charles/sunburn/prone/cyborg_prone_leg_l");
            ++game.currLoadWeight;
            charlesMouseModelSet.stance[(int)EStance.Prone].rightLeg[(int)BodyConstruct.Normal] = game.Content.Load<Model>("models/mouse_charles/sunburn/prone/normal_prone_leg_r");
            ++game.currLoadWeight;
            charlesMouseModelSet.stance[(int)EStance.Prone].rightLeg[(int)BodyConstruct.Cyborg] = game.Content.Load<Model>("models/mouse_charles/sunburn/prone/cyborg_prone_leg_r");
            ++game.currLoadWeight;
            charlesMouseModelSet.stance[(int)EStance.Prone].tail[(int)BodyConstruct.Normal] = game.Content.Load<Model>("models/mouse_charles/sunburn/prone/normal_prone_tail");
            ++game.currLoadWeight;
            charlesMouseModelSet.stance[(int)EStance.Prone].tail[(int)BodyConstruct.Cyborg] = game.Content.Load<Model>("models/mouse_charles/sunburn/prone/cyborg_prone_tail");
            ++game.currLoadWeight;

            // A relative path, resolved by File.Open against the process's current directory
            // rather than ContentManager.RootDirectory.
            const String path = "Content/xmlData/charlesModelPositions.xml";
            FileStream fStream = File.Open(path, FileMode.Open, FileAccess.Read);
            XmlSerializer serializer = new XmlSerializer(typeof(ModelPositions));
            // File.Open above throws if the file is missing, and XmlSerializer throws
            // InvalidOperationException if the XML does not fit ModelPositions; either way
            // positions is not assigned.
            charlesMouseModelSet.positions = (ModelPositions)serializer.Deserialize(fStream);
            fStream.Close();
        }

        /// <summary>
        /// Gives each input slot its own copies of the body, arm and leg effects for every stance,
        /// cloned from the first effect of the first mesh of the loaded Normal models, then sets
        /// each copy's emissive map to blackEmissive. It makes MaxInputs × NumStances × 3 clones in
        /// all.
        /// </summary>
        static void InitGlowSet()
        {
            mouseSkinGlowSet = new MouseSkinGlowSet[GameInput.MaxInputs];
            blackEmissive = game.Content.Load<Texture2D>("textures/black_emissive");
            for (int mouseSkinIndex = 0; mouseSkinIndex < GameInput.MaxInputs; ++mouseSkinIndex)
            {
                mouseSkinGlowSet[mouseSkinIndex] = new MouseSkinGlowSet();
                for (int stanceIndex = 0; stanceIndex < (int)EStance.NumStances; ++stanceIndex)
                {
                    Effect eftToClone;
                    // Cloning gives each slot an effect of its own, so changing its emissive map
                    // leaves the model's effect and the other slots alone; the cast throws
                    // InvalidCastException if that effect is not a DeferredObjectEffect.
                    eftToClone = charlesMouseModelSet.stance[stanceIndex].body.Meshes[0].Effects[0];
                    mouseSkinGlowSet[mouseSkinIndex].stance[stanceIndex].bodyTailEffect = (DeferredObjectEffect)eftToClone.Clone(eftToClone.GraphicsDevice);

                    eftToClone = charlesMouseModelSet.stance[stanceIndex].rightArm[(int)BodyConstruct.Normal].Meshes[0].Effects[0];
                    mouseSkinGlowSet[mouseSkinIndex].stance[stanceIndex].armEffect = (DeferredObjectEffect)eftToClone.Clone(eftToClone.GraphicsDevice);

                    eftToClone = charlesMouseModelSet.stance[stanceIndex].rightLeg[(int)BodyConstruct.Normal].Meshes[0].Effects[0];
                    mouseSkinGlowSet[mouseSkinIndex].stance[stanceIndex].legEffect = (DeferredObjectEffect)eftToClone.Clone(eftToClone.GraphicsDevice);

                    // Set after cloning, so only the clones get the black emissive map while the
                    // models' own effects keep what they loaded with.
                    mouseSkinGlowSet[mouseSkinIndex].stance[stanceIndex].bodyTailEffect.EmissiveMapTexture = blackEmissive;
                    mouseSkinGlowSet[mouseSkinIndex].stance[stanceIndex].armEffect.EmissiveMapTexture = blackEmissive; 
                    mouseSkinGlowSet[mouseSkinIndex].stance[stanceIndex].legEffect.EmissiveMapTexture = blackEmissive; 
                }
                
            }
        }

        /// <summary>
        /// One WeaponModelSet holds standing models indexed by EHandWeapons and prone models
        /// indexed by ETurretWeapons, with the base turret added to the prone array at TurretIndex.
        /// </summary>
        static void LoadClarenceWeaponModels()
        {
            clarenceWeaponModelSet = new WeaponModelSet();
            clarenceWeaponModelSet.stance[(int)EStance.Standing].models[(int)EHandWeapons.Handgun] = game.Content.Load<Model>("models/weapons_clarence/sunburn/hand/cj_Pistol");    ++game.currLoadWeight;
            clarenceWeaponModelSet.stance[(int)EStance.Standing].models[(int)EHandWeapons.SMG] = game.Content.Load<Model>("models/weapons_clarence/sunburn/hand/cj_Submachine_gun");     ++game.currLoadWeight;
            clarenceWeaponModelSet.stance[(int)EStance.Standing].models[(int)EHandWeapons.Shotgun] = game.Content.Load<Model>("models/weapons_clarence/sunburn/hand/cj_Shotgun");   ++game.currLoadWeight;
            clarenceWeaponModelSet.stance[(int)EStance.Standing].models[(int)EHandWeapons.GrenadeLauncher] = game.Content.Load<Model>("models/weapons_clarence/sunburn/hand/cj_grenade_launcher");     ++game.currLoadWeight;
            clarenceWeaponModelSet.stance[(int)EStance.Standing].models[(int)EHandWeapons.FlameThrower] = game.Content.Load<Model>("models/weapons_clarence/sunburn/hand/cj_Flamethrower"); ++game.currLoadWeight;
            clarenceWeaponModelSet.stance[(int)EStance.Prone].models[(int)ETurretWeapons.HeavyMachineGun] = game.Content.Load<Model>("models/weapons_clarence/sunburn/turret/Heavy_Mgun");              ++game.currLoadWeight;
            clarenceWeaponModelSet.stance[(int)EStance.Prone].models[(int)ETurretWeapons.RocketLauncher] = game.Content.Load<Model>("models/weapons_clarence/sunburn/turret/Heavy_RocketLauncher");   ++game.currLoadWeight;
            clarenceWeaponModelSet.stance[(int)EStance.Prone].models[(int)ETurretWeapons.HeavyFlameThrower] = game.Content.Load<Model>("models/weapons_clarence/sunburn/turret/Heavy_Flamethrower");       ++game.currLoadWeight;
            // the base turret model
            clarenceWeaponModelSet.stance[(int)EStance.Prone].models[TurretIndex] = game.Content.Load<Model>("models/weapons_clarence/sunburn/turret/Turret");
        }

        /// <summary>
        /// Deserializes WeaponFireOffsets from a path relative to the current directory; a missing
        /// file or XML that does not fit the type throws, and clarenceWeaponFireOffsets then keeps
        /// its old value because the assignment never runs.
        /// </summary>
        static void LoadClarenceFireOffsets()
        {
            const String path = "Content/xmlData/clarenceWeaponFireOffsets.xml";
            FileStream fStream = File.Open(path, FileMode.Open, FileAccess.Read);
            XmlSerializer serializer = new XmlSerializer(typeof(WeaponFireOffsets));
            clarenceWeaponFireOffsets = (WeaponFireOffsets)serializer.Deserialize(fStream);
            fStream.Close();
        }

        public static void SetMouseSkinColor(MouseModelSetStance mouseStanceSet, Vector3 color)
        {
        }

        /// <summary>
        /// The prone weapon slot that LoadClarenceWeaponModels fills with the base
        /// turret.
        /// </summary>
        public static int TurretIndex = 3;

        #region Some more model helper functions
        /// <summary>
        /// Averages the world-space centres of the meshes' bounding spheres, moving each by its
        /// parent bone's absolute transform; mesh sizes carry no weight. Two meshes under identity
        /// bones with centres (0,0,0) and (10,0,0) give (5,0,0).
        /// </summary>
        public static Vector3 GetModelCenter(Model model)
        {
            Matrix[] boneTransforms = new Matrix[model.Bones.Count];
            // Absolute transforms fold in every parent bone, so a mesh hung under a nested bone is
            // placed where it finally sits.
            model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            Vector3 center = Vector3.Zero;
            int numMeshes = model.Meshes.Count;
            ModelMesh mesh = null;
            
            for (int i = 0; i < numMeshes; ++i)
            {
                mesh = model.Meshes[i];
                BoundingSphere sphere = mesh.BoundingSphere;
                Matrix transform = boneTransforms[mesh.ParentBone.Index];
                Vector3 bounds = Vector3.Transform(sphere.Center, transform);

                center = center + bounds;
            }

            // With zero meshes the sum and the divisor are both zero, and float division makes
            // each component NaN.
            center = center / model.Meshes.Count;

            return center;
        }
        /// <summary>
        /// Builds a SunBurn instance container for one model and effect on the static game's
        /// GraphicsDevice: the model is wrapped as instance source data, fed into the container,
        /// then built.
        /// </summary>
        static InstanceContainerSceneObject CreateInstanceContainer(Model model, DeferredObjectEffect effect)
        {
            // Mutates the effect passed in; since ContentManager caches loads by name, every
            // holder of that effect sees the change.
            effect.Skinned = true;

            // create data and build object
            IInstanceSourceData instData = new ModelInstanceSourceData(model);
            InstanceContainerSceneObject instContainer = new InstanceContainerSceneObject(game.GraphicsDevice, effect);

            instContainer.FillWithModel(instData);
            // Build follows FillWithModel so it works on the geometry just supplied.
            instContainer.Build();

            return instContainer;
        }
        #endregion
    }
}
