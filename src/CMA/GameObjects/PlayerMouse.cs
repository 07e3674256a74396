/*
 * Models one gamepad-driven player mouse whose loadout in scoreCard.playerEquip sets its weapons,
 * ammo, speeds and hit points, so scoreCard must be assigned before Init or Reset runs. Each frame
 * Update advances timers, applies regeneration while alive, then hands this player's pad state to
 * UpdateInput. UpdateInput turns the sticks into movement, body and aim rotation, feeds the
 * triggers to the two weapons and then fires them, and runs the tail spin, EMP, D-pad quick buys
 * and the shared lighting and projection toggles. prevGamePadState holds the previous frame's pad
 * so buttons act only on the press edge. Damage, pickups, EMP charge earning and scoring come in
 * through TakeDamage, TakePickup, CheckEMP and AddToScore.
 */
using System;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ObmeDor.Core;
using ObmeDor.Engine;

namespace ObmeDor.CMA.GameObjects
{
    /// <summary>
    /// Player avatar with a left weapon (index 0, left trigger) and a right weapon (index 1, right
    /// trigger), plus tail spin and EMP abilities.
    /// </summary>
    public class PlayerMouse : GameObject
    {
        /// <summary>
        /// Regeneration adds RegenerationAmount hit points every RegenerationRate seconds, so one
        /// point every 0.3 s, about 3.3 points per second, while below startingHP.
        /// </summary>
        public const float RegenerationRate = 0.3f;
        public const int RegenerationAmount = 1;

        /// <summary>
        /// Seconds an EMP stays active after firing. While active, PerformEMPAttack refuses a
        /// second EMP.
        /// </summary>
        public const float EMPLifetime = 0.5f;

        public const int MaxTeams = 4;

        /// <summary>
        /// FireWeapon sets a weapon's fireOffset to this value on every shot.
        /// </summary>
        public const float ArmMoveOffsetMax = 4;
        public const float ArmMoveOffsetRate = 3 * 4;
        /// <summary>
        /// Legs advance by 12 units per second and wrap at 4, so one leg cycle takes a third of a
        /// second.
        /// </summary>
        public const float LegMoveOffsetMax = 4;
        public const float LegMoveOffsetRate = 3 * 4;

        /// <summary>
        /// Length of one tail spin period. Each period that completes deals one tail-spin attack.
        /// </summary>
        float TailSpinTimeOut = 0.25f;
        /// <summary>
        /// Spin energy drains at 1 per second while spinning and refills at 1 per second otherwise,
        /// so a full bar gives about one second of spinning.
        /// </summary>
        float TailSpinEnergyMax = 1;
        /// <summary>
        /// Set in the constructor to 2π / 0.25 ≈ 25.1 rad/s, so the mouse turns one full circle per
        /// spin period.
        /// </summary>
        float TailSpinRate;
        public PlayerIndex playerIndex;
        /// <summary>
        /// Integer form of playerIndex. It indexes the engine's per-pad input states and the
        /// per-player flame sound flags.
        /// </summary>
        public int index;

        /// <summary>
        /// Slot 0 is the left side and slot 1 the right. FireWeapon mirrors the muzzle offset by
        /// passing -1 for slot 0 and +1 for slot 1.
        /// </summary>
        public PlayerWeapon[] weapons;
        /// <summary>
        /// Last frame's pad state, written at the end of UpdateInput. EMP, D-pad and Y/X actions
        /// compare against it so they fire once per press.
        /// </summary>
        public GamePadState prevGamePadState;
        public Vector2 aimVec;
        public float MaxPlayerSpeedStanding = 300;
        public float MaxPlayerTurnSpeedStanding = 12;
        public float MaxPlayerSpeedProne = 200;
        public float MaxPlayerTurnSpeedProne = 10;
        /// <summary>
        /// moveSpeed and turnSpeed come from UpdateUpgradeBonuses: the stance base values scaled by
        /// the leg booster implants.
        /// </summary>
        public float moveSpeed;
        public float turnSpeed;
        /// <summary>
        /// Leg animation phase, kept in [0, 4) by the wrap in UpdateInput.
        /// </summary>
        public float legMoveOffset;
        public bool bActive;
        /// <summary>
        /// Reset copies bActive here, recording whether this player took part in the round.
        /// </summary>
        public bool bPlayed;
        public bool bDead;
        public float lifeTime;
        public float deadTime;
        public int maxWave;
        /// <summary>
        /// Time accumulated toward the next regeneration tick. The leftover carries into the next
        /// tick.
        /// </summary>
        public float regenerationTime;
        public Vector3 furColor;
        public Vector3 healthColor;
        public Color spotLightColor;
        /// <summary>
        /// Counts damaging hits. The damage sounds play only when the counter is 0, and it wraps
        /// after reaching 6, so they play on hits 1, 7, 13 and so on.
        /// </summary>
        int damageSoundDelay;
        /// <summary>
        /// EMP bookkeeping: empCount is charges in hand, empScore the points counted so far,
        /// empNext the empScore that earns the next charge, and empCost the gap between thresholds.
        /// </summary>
        public int empCount;
        public int empScore;
        public int empCost;
        public int empNext;
        public float empTime;
        public bool bEmpActive;
        /// <summary>
        /// Absorbs damage before hit points in TakeDamage and can go negative there.
        /// </summary>
        public int shield;
        public Vibration vibration;
        public float lastFireTime;
        public int score;
        public PlayerScoreCard scoreCard;
        public float bodyRotation;
        public int killingStreak;
        public float timeSinceLastKill;
        public int maxKillingStreak;
        /// <summary>
        /// Per-side flag set while a flame weapon is firing. Either flag keeps this player's
        /// looping flame sound on.
        /// </summary>
        public bool[] bFlaming;
        /// <summary>
        /// Passed unchanged to every bullet and fire segment this player spawns.
        /// </summary>
        public byte firingMask;
        public float tailSpinTime;
        /// <summary>
        /// Tail spin state: tailSpinTime counts time within the current period, and tailSpinDir is
        /// +1 for the left shoulder or -1 for the right, multiplied into the spin rate.
        /// </summary>
        public bool bPerformingTailSpin;
        public float tailSpinEnergy;
        public float tailSpinDir;
        /// <summary>
        /// The movement stick after view rotation and Y flip. It is normalized to unit length when
        /// the stick is off-centre, otherwise it is zero.
        /// </summary>
        public Vector2 lastPlayerMovement;

        /// <summary>
        /// Builds the two weapon slots, the transform and the vibration for this pad. It does not
        /// set scoreCard, which Init and Reset dereference.
        /// </summary>
        public PlayerMouse(string name, byte type, PlayerIndex playerIndex) : base(name, type)
        {
            TailSpinRate = MathHelper.TwoPi / TailSpinTimeOut;

            this.playerIndex = playerIndex;
            index = (int)playerIndex;
            transform3D = new GameObjectTransform3D(this);
            weapons = new PlayerWeapon[2];
            weapons[0] = new PlayerWeapon();
            weapons[1] = new PlayerWeapon();
            prevGamePadState = new GamePadState();
            vibration = new Vibration(playerIndex);
            bFlaming = new bool[2];
        }

        /// <summary>
        /// Resets the leg phase and then calls Reset. Reset repeats the ammo set-up after choosing
        /// templates from the current stance, so the ammo Reset leaves is what counts.
        /// </summary>
        public void Init()
        {
            InitWeapon(0);
            InitWeapon(1);
            legMoveOffset = 0;
            Reset();
        }

        /// <summary>
        /// Refills a slot to its template's startingAmmo, or 0 with no template. DoubleAmmo at
        /// level 1 doubles it: a startingAmmo of 50 gives 100. The recoil offset is also cleared.
        /// </summary>
        public void InitWeapon(int sideIndex)
        {
            if (weapons[sideIndex].weapon.template == null)
            {
                weapons[sideIndex].ammo = 0;
            }
            else
            {
                weapons[sideIndex].ammo = weapons[sideIndex].weapon.template.startingAmmo;
                if (scoreCard.playerEquip.equipment[(int)EEquipment.DoubleAmmo] == 1)
                {
                    weapons[sideIndex].ammo += weapons[sideIndex].weapon.template.startingAmmo;
                }
            }

            weapons[sideIndex].fireOffset = 0;
        }

        /// <summary>
        /// Selects the weapon template for a slot from the store category of the given stance,
        /// where -1 means empty. A real weapon resets ammo the same way InitWeapon does, but
        /// fireOffset is left as it was.
        /// </summary>
        public void SetWeapon(int sideIndex, int stance, int weaponIndex)
        {
            weapons[sideIndex].weapon.templateIndex = weaponIndex;

            if (weaponIndex == -1)
            {
                //choose no weapon
                weapons[sideIndex].weapon.template = null;
            }
            else
            {
                weapons[sideIndex].weapon.template = (GameData.storeItemManager.category[stance].items[weaponIndex] as StoreItemWeapon);
                weapons[sideIndex].ammo = weapons[sideIndex].weapon.template.startingAmmo;
                if (scoreCard.playerEquip.equipment[(int)EEquipment.DoubleAmmo] == 1)
                {
                    weapons[sideIndex].ammo += weapons[sideIndex].weapon.template.startingAmmo;
                }
            }
        }

        /// <summary>
        /// Starts a fresh life or round from the loadout in scoreCard. The stance weapons must be
        /// set before UpdateUpgradeBonuses, because it reads each template's rate of fire.
        /// </summary>
        public override void Reset()
        {
            bPlayed = bActive;
            bDead = false;
            lifeTime = 0;
            deadTime = 0;
            damageSoundDelay = 0;

            transform3D.SetRotationY(0);

            InitWeapon(0);
            InitWeapon(1);
            lastFireTime = 0;
            score = 0;
            bodyRotation = 0;

            // Weapon choices are stored per stance. Only the entry for the current stance is
            // applied.
            WeaponStance weaponStance = scoreCard.playerEquip.weaponStance[scoreCard.playerEquip.stance];
            SetWeapon(0, scoreCard.playerEquip.stance, weaponStance.weapon[0]);
            SetWeapon(1, scoreCard.playerEquip.stance, weaponStance.weapon[1]);
            UpdateUpgradeBonuses(scoreCard);
            killingStreak = 0;
            timeSinceLastKill = 0;
            maxKillingStreak = 0;
            vibration.UseVibration = scoreCard.bVibration;
            tailSpinTime = 0;
            bPerformingTailSpin = false;
            tailSpinEnergy = TailSpinEnergyMax;


            // EMP charges: none in Versus or insane mode, otherwise 3 minus difficulty, so
            // difficulty 1 starts with 2 charges.
            if (GameData.saveGameContainer.saveGameData.arenaGameConfig.mode == EGameMode.Versus || GameData.shortcuts.bInsane)
            {
                empCount = 0;
            }
            else
            {
                empCount = 3 - GameData.shortcuts.difficultyInt;
            }
            empScore = 0;
            // Points needed per extra EMP charge: difficulty 0 gives 10000, 1 gives 30000, and 2
            // gives 50000.
            empCost = (1 + GameData.shortcuts.difficultyInt * 2) * 10000;
            empNext = empCost;
            empTime = 0;
            regenerationTime = 0;
        }
        /// <summary>
        /// Rebuilds the derived stats from the loadout. Example: standing, both arm implants, both
        /// leg boosters and the tail gives 100+25+25+50+50 = 250 HP, moveSpeed 300×2 = 600 and
        /// turnSpeed 24. startingHP becomes the cap used by regeneration, pickups and quick buy.
        /// </summary>
        public void UpdateUpgradeBonuses(PlayerScoreCard scoreCard)
        {
            if (scoreCard.playerEquip.stance == 0)
            {
                moveSpeed = MaxPlayerSpeedStanding;
                turnSpeed = MaxPlayerTurnSpeedStanding;
            }
            else
            {
                moveSpeed = MaxPlayerSpeedProne;
                turnSpeed = MaxPlayerTurnSpeedProne;
            }
            hitPoints = 100;

            // implants[0] and implants[1] pair with weapon slots 0 and 1. An implant in that slot
            // adds 25 HP, and in standing stance it also halves that weapon's adjustedROF.
            for (int i = 0; i < 2; i++)
            {
                if (weapons[i].weapon.template == null)
                {
                    weapons[i].adjustedROF = 0;
                }
                else
                {
                    weapons[i].adjustedROF = weapons[i].weapon.template.rateOfFire;
                }
                if (scoreCard.playerEquip.implants[i] == 1)
                {
                    if (scoreCard.playerEquip.stance == 0)
                    {
                        weapons[i].adjustedROF *= 0.5f;
                    }
                    hitPoints += 25;
                }
            }

            // Counts leg implants: one scales speed and turn by 1.25 and adds 25 HP, two double
            // them and add 50 HP.
            int boosters = scoreCard.playerEquip.implants[(int)EImplants.LeftLeg] + scoreCard.playerEquip.implants[(int)EImplants.RightLeg];
            if (boosters == 2)
            {
                moveSpeed *= 2;
                turnSpeed *= 2;
                hitPoints += 50;
            }
            else if (boosters == 1)
            {
                moveSpeed *= 1.25f;
                turnSpeed *= 1.25f;
                hitPoints += 25;
            }

            if (scoreCard.playerEquip.implants[(int)EImplants.Tail] == 1)
            {
                hitPoints += 50;
            }

            startingHP = hitPoints;

            UpdateFurColor(scoreCard);

            maxWave = 0;
        }

        public void UpdateFurColor(PlayerScoreCard scoreCard)
        {
            Color color = TextureManager.playerSkinColors[scoreCard.playerEquip.furColorIndex].skinColor;
            furColor = color.ToVector3();
        }

        /// <summary>
        /// lifeTime and timeSinceLastKill always advance. The fire timer and regeneration advance
        /// only while alive. Input is still processed at zero HP.
        /// </summary>
        public override void Update(float totalSeconds)
        {
            lifeTime += totalSeconds;
            timeSinceLastKill += totalSeconds;

            if (hitPoints > 0)
            {
                lastFireTime += totalSeconds;
                if (scoreCard.playerEquip.equipment[(int)EEquipment.Regeneration] == 1)
                {
                    UpdateRegeneration(totalSeconds);
                }
            }

            UpdateInput(totalSeconds, gameplay.gameEngine.gameInput.currentGamePadState[index]);
        }

        /// <summary>
        /// Grants at most one tick per call, however long the frame was. Example: 0.2 + 0.15 = 0.35
        /// ≥ 0.3 gives +1 HP, and 0.05 s carries over. At full HP the timer does not advance.
        /// </summary>
        public void UpdateRegeneration(float totalSeconds)
        {
            if (hitPoints < startingHP)
            {
                regenerationTime += totalSeconds;
                if (regenerationTime >= RegenerationRate)
                {
                    regenerationTime -= RegenerationRate;
                    hitPoints += RegenerationAmount;
                    if (hitPoints > startingHP)
                    {
                        hitPoints = startingHP;
                    }
                }
            }
        }
        /// <summary>
        /// Runs once per frame with this player's pad. The order matters: abilities start first,
        /// then rotation and legs update, then weapons read triggers and fire, and prevGamePadState
        /// is written last so every edge test sees the previous frame.
        /// </summary>
        public void UpdateInput(float totalSeconds, GamePadState gamePadState)
        {
            bool bTrigger = false;

            // Per-frame step sizes: leg phase, travel distance and the maximum turn for this
            // frame.
            float LegMoveOffsetRateTimed = LegMoveOffsetRate * totalSeconds;
            float moveDis = moveSpeed * totalSeconds;
            float turnDis = turnSpeed * totalSeconds;

            Vector2 velocity = gamePadState.ThumbSticks.Left;
            Vector2 aimVelocity = gamePadState.ThumbSticks.Right;

            // In the angled isometric view, both sticks are rotated back by the view angle so
            // stick directions line up with the rotated camera.
            if (ViewControl.bIsoMode && !ViewControl.bOverhead)
            {
                velocity = MathFunctions.RotateVectorAroundCenterRadians(velocity, - ViewControl.isoAngleRadians);
                aimVelocity = MathFunctions.RotateVectorAroundCenterRadians(aimVelocity, - ViewControl.isoAngleRadians);
            }

            // Single-stick mode aims along the movement direction. Holding A freezes the aim, and
            // A also fires the EMP below.
            if (ViewControl.bSingleStickControl)
            {
                aimVelocity = velocity;
                if (gamePadState.Buttons.A == ButtonState.Pressed)
                {
                    aimVelocity = new Vector2(0, 0);
                }
            }

            //flip the y variable to match PC convention
            velocity.Y *= -1;

            float legOffsetDelta = 0;

            // EMP fires only on the frame A goes down. It is disabled in insane mode.
            if (gamePadState.Buttons.A == ButtonState.Pressed)
            {
                if (prevGamePadState.Buttons.A == ButtonState.Released && !GameData.shortcuts.bInsane)
                {
                    PerformEMPAttack();
                }
            }
            
            // The left shoulder wins if both are held. bTrigger stays true while either is held
            // and decides below whether a spin continues into another period.
            if (gamePadState.Buttons.LeftShoulder == ButtonState.Pressed)
            {
                PerformTailSpin(1);
                bTrigger = true;
            }
            else if (gamePadState.Buttons.RightShoulder == ButtonState.Pressed)
            {
                PerformTailSpin(-1);
                bTrigger = true;
            }

            // moveVector keeps the stick's analogue magnitude, so a half push moves at half speed.
            // The body only turns toward the normalized direction, at most turnDis per frame, and
            // not during a spin.
            if (velocity != Vector2.Zero)
            {
                Vector2 squareVec = velocity * moveDis;
                moveVector = squareVec;
                legOffsetDelta = LegMoveOffsetRateTimed;
                
                //Turn body so it's facing the direction of travel
                velocity.Normalize();
                Vector2 circleVec = velocity * moveDis;
                Vector2 walkPosition = position + circleVec;

                if (!bPerformingTailSpin)
                {
                    bodyRotation = MathFunctions.TurnToFace(position, walkPosition, bodyRotation, turnDis);
                }
            }

            if (aimVelocity != Vector2.Zero)
            {
                // Absolute Y rotation before aiming, compared afterwards to detect turning in
                // place.
                float oldY = Math.Abs(transform3D.GetRotationY());

                // Eight-way aiming snaps each axis to -1, 0 or +1, treating |v| ≤ 0.25 as 0.
                // Example: (0.6, 0.1) becomes (1, 0), giving π/2 - atan2(1, 0) = 0. (0, 1) gives
                // π/2. This branch is not blocked by a tail spin.
                if (ViewControl.b8WayAiming)
                {
                    if (aimVelocity.X != 0)
                    {
                        if (Math.Abs(aimVelocity.X) > 0.25)
                        {
                            aimVelocity.X = aimVelocity.X / Math.Abs(aimVelocity.X);
                        }
                        else
                        {
                            aimVelocity.X = 0;
                        }
                    }
                    if (aimVelocity.Y != 0)
                    {
                        if (Math.Abs(aimVelocity.Y) > 0.25)
                        {
                            aimVelocity.Y = aimVelocity.Y / Math.Abs(aimVelocity.Y);
                        }
                        else
                        {
                            aimVelocity.Y = 0;
                        }
                    }

                    // Converts the snapped stick direction into the model's Y rotation. Note that
                    // atan2 takes X first here. A push that snaps to nothing keeps the heading.
                    float mouseTurn = (float)(Math.PI / 2 - Math.Atan2(aimVelocity.X, aimVelocity.Y));
                    if (aimVelocity != Vector2.Zero)
                    {
                        transform3D.SetRotationY(mouseTurn);
                    }
                }
                else if (!bPerformingTailSpin)
                {
                    aimVelocity.Normalize();
                    Vector2 circleVec2 = aimVelocity * moveDis;
                    Vector2 aimPosition = position + circleVec2;

                    float turn = MathFunctions.TurnToFace(position, aimPosition, transform3D.GetRotationY(), turnDis);
                    transform3D.SetRotationY(turn);
                }

                float newY = Math.Abs(transform3D.GetRotationY());
                float deltaY = Math.Abs(newY - oldY);
                // In standing stance, turning more than 0.05 rad in a frame animates the legs even
                // when the mouse is not walking.
                if (scoreCard.playerEquip.stance == 0 && deltaY > 0.05f)
                {
                    legOffsetDelta = LegMoveOffsetRateTimed;
                }
            }

            // tailSpinTime is zero only on the frame a spin starts, so the spin sound plays once
            // at the start. The Beacon equipment level selects the sound variant.
            if (bPerformingTailSpin && tailSpinTime == 0)
            {
                GameData.gameSounds.mouseTailSpin[scoreCard.playerEquip.equipment[(int)EEquipment.Beacon]].bPlay = true;
                GameData.gameSounds.mouseTailSpin[scoreCard.playerEquip.equipment[(int)EEquipment.Beacon]].lastTimePlayed = 1;
            }

            // A single subtraction keeps the phase in range, because a frame adds 12 × dt.
            legMoveOffset += legOffsetDelta;
            if (legMoveOffset >= LegMoveOffsetMax)
            {
                legMoveOffset -= LegMoveOffsetMax;
            }

            // Each side's trigger value goes to its weapon, whose bFire flag is read below. Empty
            // slots get no input.
            if (weapons[0].weapon.template != null)
            {
                weapons[0].UpdateInput(totalSeconds, gamePadState.Triggers.Left);
            }
            if (weapons[1].weapon.template != null)
            {
                weapons[1].UpdateInput(totalSeconds, gamePadState.Triggers.Right);
            }

            // No firing during a tail spin. A flame flag is cleared only once its trigger reads 0,
            // so the flame sound survives frames in which no shot is fired.
            if (!bPerformingTailSpin)
            {
                if (weapons[0].bFire)
                {
                    FireWeapon(this, 0, weapons[0], -1);
                }
                else if (weapons[0].lastTrigger == 0)
                {
                    bFlaming[0] = false;
                }

                if (weapons[1].bFire)
                {
                    FireWeapon(this, 1, weapons[1], 1);
                }
                else if (weapons[1].lastTrigger == 0)
                {
                    bFlaming[1] = false;
                }
            }
            else
            {
                bFlaming[0] = false;
                bFlaming[1] = false;
            }

            bool bAnyFlame = bFlaming[0] || bFlaming[1];
            if (bAnyFlame)
            {
                GameData.gameSounds.bPlayFlame[index] = true;
            }
            else
            {
                GameData.gameSounds.bPlayFlame[index] = false;
            }

            // Quick buys act on the press edge only and are disabled in insane mode.
            if (gamePadState.IsButtonDown(Buttons.DPadUp) && prevGamePadState.IsButtonUp(Buttons.DPadUp) && !GameData.shortcuts.bInsane)
            {
                DPadUp();
            }
            if (gamePadState.IsButtonDown(Buttons.DPadDown) && prevGamePadState.IsButtonUp(Buttons.DPadDown) && !GameData.shortcuts.bInsane)
            {
                DPadDown();
            }

            // While spinning, standing stance rotates the aim (model) rotation and prone stance
            // rotates the body. Energy drains every frame, and at 0 the spin stops even
            // mid-period, so that partial period deals no attack.
            if (bPerformingTailSpin)
            {
                // Each completed spin period deals one tail-spin attack. Damage is 2 plus 5 per
                // Beacon level. The spin continues for another period only if a shoulder is
                // still held.
                if (tailSpinTime > TailSpinTimeOut)
                {
                    if (bTrigger)
                    {
                        GameData.gameSounds.mouseTailSpin[scoreCard.playerEquip.equipment[(int)EEquipment.Beacon]].bPlay = true;
                        GameData.gameSounds.mouseTailSpin[scoreCard.playerEquip.equipment[(int)EEquipment.Beacon]].lastTimePlayed = 1;
                    }
                    else
                    {
                        bPerformingTailSpin = false;
                    }
                    tailSpinTime = 0;

                    // Example: Beacon level 2 gives 2 + 10 = 12 tail-spin damage.
                    int tailSpin = scoreCard.playerEquip.equipment[(int)EEquipment.Beacon];
                    tailSpin *= 5;
                    CMALevel level = (gameplay.level as CMALevel);
                    level.PerformTailSpinAttack(this, 2 + tailSpin);
                }
                else if (scoreCard.playerEquip.stance == 0)
                {
                    float rot = transform3D.GetRotationY();
                    rot += totalSeconds * TailSpinRate * tailSpinDir;
                    transform3D.SetRotationY(rot);
                }
                else
                {
                    bodyRotation += totalSeconds * TailSpinRate * tailSpinDir;
                }
                tailSpinTime += totalSeconds;

                tailSpinEnergy -= totalSeconds;
                if (tailSpinEnergy <= 0)
                {
                    bPerformingTailSpin = false;
                }
            }
            else
            {
                // Refills at 1 per second up to the cap. PerformTailSpin needs a full bar, so
                // recovery takes as long as the energy drained.
                tailSpinEnergy += totalSeconds;
                if (tailSpinEnergy > TailSpinEnergyMax)
                {
                    tailSpinEnergy = TailSpinEnergyMax;
                }
            }

            // Counts down the EMP window. bEmpActive clears once 0.5 s has passed.
            if (bEmpActive)
            {
                empTime += totalSeconds;
                if (empTime > EMPLifetime)
                {
                    bEmpActive = false;
                    empTime = 0;
                }
            }


            // cycle lighting quality
            if (gamePadState.IsButtonDown(Buttons.Y) && prevGamePadState.IsButtonUp(Buttons.Y))
            {
                GameData.saveGameContainer.saveGameData.arenaGameConfig.mapLighting++;
                if (GameData.saveGameContainer.saveGameData.arenaGameConfig.mapLighting > 2)
                {
                    GameData.saveGameContainer.saveGameData.arenaGameConfig.mapLighting = 0;
                }
            }

            // toggle camera projection
            if (gamePadState.IsButtonDown(Buttons.X) && prevGamePadState.IsButtonUp(Buttons.X))
            {
                GameData.saveGameContainer.saveGameData.arenaGameConfig.projection++;
                if (GameData.saveGameContainer.saveGameData.arenaGameConfig.projection > 1)
                {
                    GameData.saveGameContainer.saveGameData.arenaGameConfig.projection = 0;
                }
                GameData.shortcuts.bOrthographic = (GameData.saveGameContainer.saveGameData.arenaGameConfig.projection == 0);
                GameData.orthoRenderer.SetProjectionSize(ViewControl.defProjSize);
            }

            lastPlayerMovement = velocity;
            prevGamePadState = gamePadState;
        }
        /// <summary>
        /// Fires one shot from a slot with ammo, or plays the empty sound. The direction comes from
        /// the model's Y rotation: angle = rotY + π/2 and v = (sin, cos) × velocity. So rotY = 0
        /// gives v = (velocity, 0), matching the eight-way aim of a right push.
        /// </summary>
        void FireWeapon(PlayerMouse player, int sideIndex, PlayerWeapon playerWeapon, int yOffsetMul)
        {
            Level level = gameplay.level;

            // Ammo drops by one per call, whatever number of bullets or flame segments is spawned,
            // unless infinite ammo is on.
            if (playerWeapon.ammo > 0)
            {
                player.lastFireTime = 0;

                byte ammoSize = playerWeapon.weapon.template.ammoSize;

                Vector2 weaponPosition = player.position;
                weaponPosition += player.origin;

                int baseDamage = playerWeapon.weapon.template.baseDamage;

                float radians = player.transform3D.GetRotationY();
                float angle = (float)(radians + Math.PI / 2);
                Vector2 v = new Vector2((float)Math.Sin(angle), (float)Math.Cos(angle));
                StoreItemWeapon weapon = playerWeapon.weapon.template;
                v *= weapon.velocity;

                MouseModelSet mouseModelSet = ModelManager.mouseModelSet;
                int stance = scoreCard.playerEquip.stance;
                MouseModelSetStance mouseModelStance = mouseModelSet.stance[stance];
                Vector3Offsets mouseModelWeaponFire = mouseModelSet.weaponFire.stance[stance];
                // The muzzle offset comes from the model set per stance and weapon. yOffsetMul
                // mirrors its Y for the left slot. X is pushed out by ammoSize before rotating to
                // the facing, and both axes are pulled back by ammoSize afterwards.
                Vector3 offset = mouseModelWeaponFire.offsets[playerWeapon.weapon.templateIndex];
                offset.X += ammoSize;
                Vector2 offsetVec = new Vector2(offset.X, offset.Y * yOffsetMul);
                offsetVec = MathFunctions.RotateVectorAroundCenterRadians(offsetVec, -radians);
                offsetVec.X -= ammoSize;
                offsetVec.Y -= ammoSize;
                Vector2 newPosition = weaponPosition;
                newPosition += offsetVec;

                if (playerWeapon.weapon.template.bulletType == BulletTypes.Normal)
                {
                    // offset.Z is passed as the muzzle height for every projectile type.
                    level.bulletSystem.AddBullet(BulletTypes.Normal, newPosition, v, playerWeapon.weapon.template.lifetime, ammoSize, player, firingMask, baseDamage, offset.Z);
                    // fireType 1 adds two mirrored pairs at ±1 and ±2 segments of 2π/32, giving
                    // five bullets at 0°, ±11.25° and ±22.5°.
                    if (playerWeapon.weapon.template.fireType == 1)
                    {
                        float segmentRadians = MathHelper.TwoPi / 32f;
                        for (int j = 0; j < 2; j++)
                        {
                            float offsetRadians = segmentRadians + segmentRadians * j;
                            Vector2 vOffset = new Vector2((float)Math.Sin(angle + offsetRadians), (float)Math.Cos(angle + offsetRadians));
                            vOffset *= playerWeapon.weapon.template.velocity;
                            level.bulletSystem.AddBullet(BulletTypes.Normal, newPosition, vOffset, weapon.lifetime, ammoSize, player, firingMask, baseDamage, offset.Z);

                            vOffset = new Vector2((float)Math.Sin(angle - offsetRadians), (float)Math.Cos(angle - offsetRadians));
                            vOffset *= playerWeapon.weapon.template.velocity;
                            level.bulletSystem.AddBullet(BulletTypes.Normal, newPosition, vOffset, weapon.lifetime, ammoSize, player, firingMask, baseDamage, offset.Z);
                        }
                    }
                }
                else if (playerWeapon.weapon.template.bulletType == BulletTypes.RocketSmall)
                {
                    level.bulletSystem.AddBullet(BulletTypes.RocketSmall, newPosition, v, weapon.lifetime, ammoSize, player, firingMask, baseDamage, offset.Z);
                }
                else if (playerWeapon.weapon.template.bulletType == BulletTypes.RocketLarge)
                {
                    level.bulletSystem.AddBullet(BulletTypes.RocketLarge, newPosition, v, playerWeapon.weapon.template.lifetime, ammoSize, player, firingMask, baseDamage, offset.Z);

                    // smoke
                    offsetVec = new Vector2(-offset.X, offset.Y * yOffsetMul);
                    offsetVec = MathFunctions.RotateVectorAroundCenterRadians(offsetVec, -radians);
                    offsetVec.X -= ammoSize;
                    offsetVec.Y -= ammoSize;
                    Vector2 smokePos = weaponPosition;
                    smokePos += offsetVec;
                    GameData.orthoRenderer.AddSmoke(new Rectangle((int)(smokePos.X) - 8, (int)(smokePos.Y) - 8, 16, 16), 2);
                }
                else if (playerWeapon.weapon.template.bulletType == BulletTypes.Flame)
                {
                    // A flame lays 4 stationary fire segments along the aim, each half a velocity
                    // step further out. Heavy flame below uses 6.
                    int segments = 4;
                    Vector2 newFlamePosition = newPosition;
                    Vector2 flameOffsetVec = v / 2f;
                    for (int i = 0; i < segments; i++)
                    {
                        level.fireSystem.AddBullet(BulletTypes.Flame, newFlamePosition, Vector2.Zero, playerWeapon.weapon.template.lifetime, ammoSize, player, firingMask, baseDamage, offset.Z);
                        GameData.orthoRenderer.AddFlame(newFlamePosition, flameOffsetVec, ammoSize, offset.Z);
                        newFlamePosition += flameOffsetVec;
                    }
                    bFlaming[sideIndex] = true;
                }
                else if (playerWeapon.weapon.template.bulletType == BulletTypes.HeavyFlame)
                {
                    int segments = 6;
                    Vector2 newFlamePosition = newPosition;
                    Vector2 flameOffsetVec = v / 2f;
                    for (int i = 0; i < segments; i++)
                    {
                        level.fireSystem.AddBullet(BulletTypes.HeavyFlame, newFlamePosition, Vector2.Zero, playerWeapon.weapon.template.lifetime, ammoSize, player, firingMask, baseDamage, offset.Z);
                        GameData.orthoRenderer.AddHeavyFlame(newFlamePosition, flameOffsetVec, ammoSize, offset.Z);
                        newFlamePosition += flameOffsetVec;
                    }
                    bFlaming[sideIndex] = true;
                }

                if (!GameData.shortcuts.bInfiniteAmmo)
                {
                    playerWeapon.ammo--;
                }

                // Sets the arm recoil offset to its maximum of 4.
                playerWeapon.fireOffset = 1f * ArmMoveOffsetMax;
                // Flame weapons skip the per-shot fire sound and use the looping flame sound
                // instead.
                if (!bFlaming[sideIndex])
                {
                    if (!GameData.audioManager.bBypass)
                    {
                        GameData.audioManager.sfxWeaponStance[player.scoreCard.playerEquip.stance].sfxWeapon[playerWeapon.weapon.templateIndex].sfxFire.Play(GameData.audioManager.soundVolume, 0, 0);
                    }
                }
            }
            else
            {
                bFlaming[sideIndex] = false;
                if (!GameData.audioManager.bBypass)
                {
                    GameData.audioManager.sfxWeaponStance[player.scoreCard.playerEquip.stance].sfxWeapon[playerWeapon.weapon.templateIndex].sfxEmpty.Play(GameData.audioManager.soundVolume, 0, 0);
                }
            }
            // The fire timer and the weapon's fire request are cleared whether or not a shot went
            // out.
            player.lastFireTime = 0;
            playerWeapon.bFire = false;
        }
        /// <summary>
        /// The shield absorbs first. Example: shield 10 and a 25 hit leaves shield -15 and 15
        /// damage. A player attacker scores only the hit points actually removed: 10 HP taking 25
        /// scores 25 + (-15) = 10. attacker is dereferenced, so it must not be null.
        /// </summary>
        public override void TakeDamage(int amount, GameObject attacker)
        {
            // check shield
            if (shield > 0)
            {
                shield -= amount;
                if (shield < 0)
                {
                    amount = -shield;
                }
                else
                {
                    amount = 0;
                }
            }

            if (amount > 0 && hitPoints > 0)
            {
                hitPoints -= amount;

                vibration.SetVibration(0.5f, 0.5f, RegenerationRate);

                if (attacker.type == CMAObjectTypes.Player)
                {
                    PlayerMouse attackingMouse = attacker as PlayerMouse;
                    if (hitPoints < 0)
                    {
                        attackingMouse.score += amount + hitPoints;
                    }
                    else
                    {
                        attackingMouse.score += amount;
                    }
                }

                if (damageSoundDelay == 0)
                {
                    GameData.gameSounds.mouseDamaged.bPlay = true;
                    GameData.gameSounds.mouseShocked.bPlay = true;
                }

                damageSoundDelay++;
                if (damageSoundDelay > 5)
                {
                    damageSoundDelay = 0;
                }

                // Reaching zero here only stops the rumble. The dead flag and level notification
                // are set in Destroy.
                if (hitPoints <= 0)
                {
                    vibration.ClearVibration();
                }
            }

        }
        /// <summary>
        /// Needs a charge and no EMP still active. Otherwise the invalid sound plays and nothing is
        /// spent.
        /// </summary>
        public void PerformEMPAttack()
        {
            if (empCount > 0 && bEmpActive == false)
            {
                // Damage is 1 plus the ExtendedEMP equipment level.
                int damage = 1+scoreCard.playerEquip.equipment[(int)EEquipment.ExtendedEMP];
                CMALevel level = (gameplay.level as CMALevel);
                level.PerformEMPAttack(this, damage);
                GameData.gameSounds.empFire.bPlay = true;

                empCount--;
                bEmpActive = true;
            }
            else
            {
                GameData.gameSounds.invalid.bPlay = true;
            }
        }
        /// <summary>
        /// Starts a spin only when none is running and energy is full. Holding a shoulder repeats
        /// the call, but mid-spin calls do nothing, so the direction stays fixed for the whole
        /// spin.
        /// </summary>
        public void PerformTailSpin(float dir)
        {
            if (!bPerformingTailSpin)
            {
                if (tailSpinEnergy >= TailSpinEnergyMax)
                {
                    tailSpinTime = 0;
                    bPerformingTailSpin = true;
                    tailSpinDir = dir;
                }
            }
        }
        /// <summary>
        /// Quick heal costs 10% of score, with a minimum of 100: a score of 5000 pays 500 for a
        /// full refill to startingHP. It is refused at full health.
        /// </summary>
        void DPadUp()
        {
            if (!CanPerformQuickBuy())
            {
                GameData.gameSounds.invalid.bPlay = true;
                return;
            }

            if (hitPoints < startingHP)
            {
                int cost = (int)(score * 0.1f);
                if (cost < 100)
                {
                    cost = 100;
                }
                score -= cost;
                hitPoints = startingHP;

                GameData.gameSounds.healthTake.bPlay = true;
                GameData.gameSounds.quickBuy.bPlay = true;
            }
            else
            {
                GameData.gameSounds.invalid.bPlay = true;
            }
        }
        /// <summary>
        /// Quick ammo also restores full health. It charges once for both slots, adds startingAmmo
        /// × (DoubleAmmo level + 1) to each armed slot, and is refused when both slots are empty.
        /// </summary>
        void DPadDown()
        {
            if (!CanPerformQuickBuy())
            {
                GameData.gameSounds.invalid.bPlay = true;
                return;
            }
            if (weapons[0].weapon.template == null && weapons[1].weapon.template == null)
            {
                GameData.gameSounds.invalid.bPlay = true;
                return;
            }

            // ammo can stack
            int ammoMultiplier = scoreCard.playerEquip.equipment[(int)EEquipment.DoubleAmmo] + 1;

            int cost = (int)(score * 0.1f);
            if (cost < 100)
            {
                cost = 100;
            }
            score -= cost;
            hitPoints = startingHP;
            for (int i = 0; i < 2; i++)
            {
                if (weapons[i].weapon.template != null)
                {
                    weapons[i].AddAmmo(weapons[i].weapon.template.startingAmmo * ammoMultiplier);
                    if (!GameData.audioManager.bBypass)
                    {
                        int stance = scoreCard.playerEquip.stance;
                        int templateIndex = weapons[i].weapon.templateIndex;
                        GameData.audioManager.sfxWeaponStance[stance].sfxWeapon[templateIndex].sfxReload.Play(GameData.audioManager.soundVolume, 0, 0);
                    }
                    GameData.gameSounds.quickBuy.bPlay = true;
                }
            }
        }
        /// <summary>
        /// Quick buys need a score strictly above 1000.
        /// </summary>
        bool CanPerformQuickBuy()
        {
            return score > 1000 ? true : false;
        }
        /// <summary>
        /// Runs the base destruction first, then marks the mouse dead, stops the rumble and flame
        /// loop, adds an explosion at its rectangle and notifies the level.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();

            bDead = true;
            vibration.Reset();
            GameData.gameSounds.bPlayFlame[index] = false;
            GameData.orthoRenderer.AddExplosion(rect, 20, 40);

            CMALevel level = (gameplay.level as CMALevel);
            level.PlayerDead(this);
        }

        /// <summary>
        /// Returns true only when the pickup was used. With infinite ammo an ammo pickup is used up
        /// without adding anything. Otherwise each armed slot below MaxAmmo gains 100 - 20 ×
        /// difficulty, which is 60 at difficulty 2. Health adds 20 - 5 × difficulty, clamped to
        /// startingHP.
        /// </summary>
        public bool TakePickup(Pickup pickup)
        {
            if (pickup.pickupType == CMAPickupTypes.Ammo)
            {
                bool bTakeAmmo = false;
                if (GameData.shortcuts.bInfiniteAmmo)
                {
                    bTakeAmmo = true;
                }
                else
                {
                    for (int i = 0; i < 2; i++)
                    {
                        if (weapons[i].weapon.template != null && weapons[i].ammo < PlayerWeapon.MaxAmmo)
                        {
                            weapons[i].AddAmmo(100 - GameData.shortcuts.difficultyInt * 20);
                            bTakeAmmo = true;
                            if (!GameData.audioManager.bBypass)
                            {
                                int stance = scoreCard.playerEquip.stance;
                                int templateIndex = weapons[i].weapon.templateIndex;
                                GameData.audioManager.sfxWeaponStance[stance].sfxWeapon[templateIndex].sfxReload.Play(GameData.audioManager.soundVolume, 0, 0);
                            }
                        }
                    }
                }
                if (bTakeAmmo)
                {
                    GameData.gameSounds.ammoTake.bPlay = true;
                    return true;
                }
            }
            else if (pickup.pickupType == CMAPickupTypes.Health)
            {
                if (hitPoints < startingHP)
                {
                    hitPoints += 20 - (GameData.shortcuts.difficultyInt * 5);
                    if (hitPoints > startingHP)
                    {
                        hitPoints = startingHP;
                    }
                    GameData.gameSounds.healthTake.bPlay = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Grants at most one charge per call and moves the threshold by one step. Example at
        /// difficulty 0: receiving 25000 points at once gives one charge and sets empNext to 20000,
        /// so the next call with any points grants another.
        /// </summary>
        public void CheckEMP(int points)
        {
            if (GameData.saveGameContainer.saveGameData.arenaGameConfig.mode == EGameMode.Versus || GameData.shortcuts.bInsane)
            {
                return;
            }
            else
            {
                empScore += points;
                if (empScore >= empNext)
                {
                    empCount++;
                    GameData.gameSounds.empAcquire.bPlay = true;
                    empNext += empCost;
                }
            }
        }

        /// <summary>
        /// Adds points and clamps the total to the save data's score limit.
        /// </summary>
        public void AddToScore(int amount)
        {
            score += amount;
            if (score > CMASaveGameData.ScoreLimit)
            {
                score = CMASaveGameData.ScoreLimit;
            }
        }
    }
}
