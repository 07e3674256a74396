/*
 * Runs the player-select screen where each gamepad slot joins an arena match, edits its saved
 * settings and marks itself ready. Each frame, Update polls every pad and moves its slot through
 * the PlayerSelectState values. While a slot is Configuring, Update passes input to the
 * inputFunction of that slot's current MiniMenu. Menu callbacks find their player through the
 * shared currentPlayer field, so it must be set before they run. The callbacks edit the slot's
 * PlayerScoreCard in the save data and push weapon and fur changes to the matching PlayerMouse on
 * the arena screen. State changes drive a countdown that ends in StartGame, and Draw renders
 * spinning 3D previews, then text panels and each player's menu.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using ObmeDor.Engine;
using ObmeDor.CMA.GameObjects;

namespace ObmeDor.CMA
{
    public class PlayerSelectScreen : MenuScreen 
    {
        /// <summary>
        /// Vertical gap in pixels between items in DrawMiniMenu's lists; the glow-colour list
        /// overrides it with 22.
        /// </summary>
        const int MenuLineSpacing = 34;
        /// <summary>
        /// Names are cut to this many characters when loaded into the editor or returned from the
        /// system keyboard, and the on-screen editor ignores further characters once the buffer
        /// reaches it.
        /// </summary>
        public const int MaxEditNameLen = 15;
        public const int EditNameWidth = 10;
        public const int EditNameHeight = 4;
        /// <summary>
        /// DrawStringConstrained scales down any text wider than this; for example, a 432-pixel
        /// string is drawn at scale 0.5.
        /// </summary>
        public const float ConstrainTextWidth = 216f;
        /// <summary>
        /// Countdown lengths in seconds handed to StartCountDown; Update subtracts frame time from
        /// countDown and calls StartGame once it reaches zero.
        /// </summary>
        public const float allConfirmedCountDown = 4f;
        public const float oneConfirmedCountDown = 11f;
        /// <summary>
        /// Name-editor auto-repeat: a held direction moves once at once, again after 0.2 s, and
        /// each later interval is 0.8 times the previous one, so 0.2, 0.16, 0.128 s and so on.
        /// </summary>
        const float startingNameHoldTimeout = 0.2f;
        const float startingNameHoldTimeoutMod = 0.8f;
        const float valueChangeTimeoutStart = 0.25f;
        const float valueChangeTimeoutMod = 0.25f;
        /// <summary>
        /// Indexed by (int)PlayerSelectState, so its order must match the enum; the first entry is
        /// never drawn because Draw skips NotConnected slots.
        /// </summary>
        string[] instructions = new string[] { "not connected - do not display",
                                                "[A] Join", "Configuring",
                                                "Ready ([B] Unready)" } ;
        public Color[] healthColors;
        /// <summary>
        /// Per-slot copy of each scorecard's furColorIndex, filled by LoadSkinColors.
        /// </summary>
        public int[] furColorIndexes;
        /// <summary>
        /// Current state of each slot; the menus, the countdown and the drawing all branch on it.
        /// </summary>
        public PlayerSelectState[] playerSelectState;
        /// <summary>
        /// States as they stood at the end of the previous Update; any slot that differs from this
        /// triggers the countdown re-evaluation.
        /// </summary>
        public PlayerSelectState[] prevPlayerSelectState;
        string[] RGB = new string[] { "Red  : ", "Green: ", "Blue : " };
        public int[] configSelection;
        /// <summary>
        /// Working copy of the name being edited; it is written to the scorecard only when the
        /// player saves.
        /// </summary>
        public string[] editNames;
        public int[] currChar;
        /// <summary>
        /// 0 for lower case and 1 for upper case; it picks both the keyboard texture and whether
        /// typed letters are uppercased.
        /// </summary>
        public int[] currCase;
        /// <summary>
        /// Time the current direction has been held and the interval before the next repeat; both
        /// reset when no direction is held.
        /// </summary>
        public float[] nameHoldTime;
        public float[] nameHoldTimeout;
        /// <summary>
        /// Cell index into nameEditPositions for each player's keyboard cursor.
        /// </summary>
        public int[] nameEditIndex;
        /// <summary>
        /// -1 while no system keyboard entry is pending; otherwise the scorecard slot that
        /// KeyboardEntryCallback writes to, and Update does nothing until it is cleared.
        /// </summary>
        int playerEditingName;
        /// <summary>
        /// bCountDown is true while countDown, in seconds, is ticking toward StartGame.
        /// </summary>
        public bool bCountDown;
        public float countDown;
        /// <summary>
        /// Screen row for the countdown and team-warning text, set in Reset from targetRect.
        /// </summary>
        int countdownY;
        /// <summary>
        /// Rebuilt at the start of every Update from the connected pads' states.
        /// </summary>
        public JoinState joinState;
        /// <summary>
        /// When true, the game starts as soon as someone is ready and nobody is configuring,
        /// without waiting for every connected pad.
        /// </summary>
        public bool bInstaJoin;
        /// <summary>
        /// One-shot flag that Update consumes at its end to play the menu selection sound.
        /// </summary>
        public bool bPlaySelectionSound;
        /// <summary>
        /// Accumulated seconds, used directly as the Y rotation of the preview models, so they spin
        /// at a steady rate.
        /// </summary>
        float mouseRotation;
        /// <summary>
        /// Entries 0 to 36 are the typeable characters (ten digits, 26 letters and a space),
        /// matching the 37 single-width cells of the keyboard grid; the last three are command
        /// labels.
        /// </summary>
        string[] lowerChars = new string[]{"0", "1", "2", "3", "4", "5", "6", "7", "8", "9",
                                        "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m",
                                        "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z",
                                        " ", "del", "case", "save"
                                        };
        /// <summary>
        /// Slot whose input or drawing is in progress; menu callbacks and name functions take no
        /// player argument and read this instead.
        /// </summary>
        int currentPlayer;
        /// <summary>
        /// Null for slots that are not configuring; a selection of -1 means no item is highlighted.
        /// </summary>
        MiniMenu[] playerMenu;
        int[] playerMenuSelection;
        /// <summary>
        /// Each menu exists once and is shared by all players; a player's position lives only in
        /// playerMenu and playerMenuSelection.
        /// </summary>
        MiniMenu mainMenu;
        MiniMenu nameEditMenu;
        MiniMenu colorMenu;
        MiniMenu weaponsMenu;
        MiniMenu implantsMenu;
        MiniMenu equipmentMenu;
        MiniMenu mouseMenu;

        /// <summary>
        /// For each keyboard cell, the width of the key it belongs to and its offset from that
        /// key's first cell.
        /// </summary>
        NameEditPos[] nameEditPositions;
        float[] valueChangeTimer;
        float[] valueChangeTimeout;
        /// <summary>
        /// Per-team count of Ready players, rebuilt by CheckVersusMode and CanStartGame.
        /// </summary>
        public int[] versusTeamTracker;
        public bool bDisplayVersusTeamWarning;
        /// <summary>
        /// teamCounter and numTeams are filled by StartGame from the players it activates.
        /// </summary>
        public int[] teamCounter;
        public int numTeams;
        /// <summary>
        /// Lets the player-select info popup show once per Reset, the first time the screen is
        /// fully faded in.
        /// </summary>
        bool bAttemptToDisplayInfoPopup;
        /// <summary>
        /// Set by any settings change; PrevScreen and StartGame request a save only when it is
        /// true.
        /// </summary>
        bool bChangeMade;

        /// <summary>
        /// Number of unlocked glow colours; Reset computes it, and DrawMiniMenu draws only that
        /// many swatches.
        /// </summary>
        int numFurColors;
        Color nameColor;
        Color labelColor;

        /// <summary>
        /// Per-slot arrays are sized by Gameplay.MaxPlayers. The menus are built here because Reset
        /// later sets selectability on colorMenu's items.
        /// </summary>
        public PlayerSelectScreen()
            : base()
        {
            healthColors = new Color[4];
            furColorIndexes = new int[Gameplay.MaxPlayers];
            teamCounter = new int[PlayerMouse.MaxTeams];
            healthColors[0] = Color.DarkRed;
            healthColors[1] = Color.DarkGreen;
            healthColors[2] = Color.DarkBlue;
            healthColors[3] = Color.DarkOrange;
            playerSelectState = new PlayerSelectState[Gameplay.MaxPlayers];
            prevPlayerSelectState = new PlayerSelectState[Gameplay.MaxPlayers];
            configSelection = new int[Gameplay.MaxPlayers];
            playerMenu = new MiniMenu[Gameplay.MaxPlayers];
            playerMenuSelection = new int[Gameplay.MaxPlayers];
            valueChangeTimer = new float[Gameplay.MaxPlayers];
            valueChangeTimeout = new float[Gameplay.MaxPlayers];
            editNames = new string[Gameplay.MaxPlayers];
            currChar = new int[Gameplay.MaxPlayers];
            currCase = new int[Gameplay.MaxPlayers];
            nameHoldTime = new float[Gameplay.MaxPlayers];
            nameHoldTimeout = new float[Gameplay.MaxPlayers];
            nameEditIndex = new int[Gameplay.MaxPlayers];

            // Every slot starts with no highlighted item and an empty edit buffer.
            for (int i = 0; i < Gameplay.MaxPlayers; i++)
            {
                playerMenuSelection[i] = -1;
                editNames[i] = "";
            }

            playerEditingName = -1;
            InitMiniMenus();
            SetTargetRectCentered(1056, 576);
            SetTitle("Player Select");
            ResetGamePadInstruction();
            AddGamePadInstruction(EGamePadTextureID.A, "Select  ");
            AddGamePadInstruction(EGamePadTextureID.B, "Back");
            // Builds the keyboard cell table that the name editor's cursor movement and highlight
            // read.
            InitNameEditPositions();
            versusTeamTracker = new int[PlayerMouse.MaxTeams];
            nameColor = Color.Black;

            // Mid-gray used for the state line and menu titles; its alpha is overwritten per draw.
            byte gray = 128;
            labelColor = new Color(gray, gray, gray);
        }


        public override void Initialize()
        {
        }

        public override void LoadContent()
        {
            base.LoadContent();
            SetFont(TransitionScreen.mediumFont);
        }

        public override void Reset()
         {
            // Sets each slot to NotJoined or NotConnected from the pad's current connection. The
            // previous state is set to the same value so the first Update sees no change and does
            // not touch the countdown.
            GamePadState gamePadState;
            for (int i = 0; i < Gameplay.MaxPlayers; i++)
            {
                gamePadState  = TransitionScreen.game.gameInput.currentGamePadState[i];
                if (gamePadState.IsConnected)
                {
                    playerSelectState[i] = PlayerSelectState.NotJoined;
                    prevPlayerSelectState[i] = PlayerSelectState.NotJoined;
                }
                else
                {
                    // may connect at anytime
                    playerSelectState[i] = PlayerSelectState.NotConnected;
                    prevPlayerSelectState[i] = PlayerSelectState.NotConnected;
                }
                // Pushes each slot's saved weapons for its current stance onto its arena
                // PlayerMouse so the previews show them.
                RefreshPlayerWeapons(i);
            }
            bCountDown = false;
            mouseRotation = 0f;
            playerEditingName = -1;
            bPlaySelectionSound = false;
            UpdateMiniMenuSelectableItems();
            // The countdown text sits 48 pixels above the vertical centre of the screen's target
            // rectangle.
            countdownY = (targetRect.Y + targetRect.Height / 2) - 48;
            bAttemptToDisplayInfoPopup = true;
            bChangeMade = false;
            int progress = GameData.progressManager.overallProgress;
            numFurColors = 0;
            // Colour i unlocks when (i + 1) * 6 is below overall progress; progress 13 unlocks
            // colours 0 and 1 (6 and 12) but not 2 (18). Because the threshold rises with i, the
            // unlocked colours are always a prefix of the list, which lets numFurColors serve as
            // the drawing limit.
            int colorFactor = 6;
            for (int i = 0; i < TextureManager.NumSkinColors; i++)
            {
                colorMenu.menuItems[i].bSelectable = ((i + 1) * colorFactor < progress);
                if (colorMenu.menuItems[i].bSelectable == true)
                {
                    numFurColors++;
                }
            }
            // The base reset runs after this screen's own state is set.
            base.Reset();
        }

        /// <summary>
        /// The first 37 cells are one-character keys with offset 0. Each later run of three cells
        /// forms a three-wide command key whose cells carry offsets 0, 1 and 2, so cells 37, 40, 43
        /// and 46 are the key starts. Subtracting a cell's offset always gives its key's first
        /// cell, which the cursor moves, the A handler and the highlight all use.
        /// </summary>
        public void InitNameEditPositions()
        {
            nameEditPositions = new NameEditPos[NameEditPos.tableSize];
            NameEditPos subCharPitch = new NameEditPos(1, 0);

            // The Chars have a pitch of 1 char.
            for (int i = 0; i < 37; i++)
            {
                nameEditPositions[i] = subCharPitch;
            }


            // The commands have a pitch of 3 chars.
            NameEditPos[] charCommands = new NameEditPos[3];
            for (int i = 0; i < 3; i++)
            {
                charCommands[i] = new NameEditPos(3, i);
            }

            // The remaining entries cycle through the 3 command offsets.
            int commandIndex = 0;
            for (int i = 37; i < NameEditPos.tableSize; i++)
            {
                nameEditPositions[i] = charCommands[commandIndex];
                commandIndex++;
                commandIndex %= 3;
            }
        }

        public void InitMiniMenus()
        {
            // Each menu is paired with the input handler that Update calls while a player has that
            // menu open.
            mainMenu = new MiniMenu("Main Menu", ProcessInputMiniMenuSimple);
            nameEditMenu = new MiniMenu("Name Edit", ProcessInputMiniMenuNameEdit);
            colorMenu = new MiniMenu("Glow Color", ProcessInputMiniMenuSimple);
            weaponsMenu = new MiniMenu("Weapons", ProcessInputMiniMenuWeapon);
            implantsMenu = new MiniMenu("Implants", ProcessInputMiniMenuSimple);
            equipmentMenu = new MiniMenu("Equipment", ProcessInputMiniMenuSimple);
            mouseMenu = new MiniMenu("Mouse Config", ProcessInputMiniMenuSimple);

            // mainMenu;
            mainMenu.AddMenuItem(new MiniMenuItem("Name", SelectNameMenu));
            // A and right both advance the team, and left steps it back.
            MiniMenuItem teamMenuItem = new MiniMenuItem("Team", SelectTeamNext, TeamNameFunction);
            teamMenuItem.SetLeftRightFunctions(SelectTeamPrev, SelectTeamNext);
            mainMenu.AddMenuItem(teamMenuItem);
            mainMenu.AddMenuItem(new MiniMenuItem("Vibration", SelectVibration, VibrationNameFunction));
            mainMenu.AddMenuItem(new MiniMenuItem("Mouse Config", SelectMouseConfigMenu));
            mainMenu.AddMenuItem(new MiniMenuItem("Ready", SelectReady));

            // mouseMenu;
            mouseMenu.AddMenuItem(new MiniMenuItem("Glow Color", SelectColorMenu));
            mouseMenu.AddMenuItem(new MiniMenuItem("Stance", SelectStance, StanceNameFunction));
            mouseMenu.AddMenuItem(new MiniMenuItem("Weapons", SelectWeaponsMenu));
            mouseMenu.AddMenuItem(new MiniMenuItem("Implants", SelectImplantsMenu));
            mouseMenu.AddMenuItem(new MiniMenuItem("Equipment", SelectEquipmentMenu));

            // colorMenu;
            for (int i = 0; i < TextureManager.NumSkinColors; i++)
            {
                // Colour items have empty labels; DrawMiniMenu shows a swatch for each instead,
                // and an item's position is the colour index stored by SelectColorRGB.
                colorMenu.AddMenuItem(new MiniMenuItem("", SelectColorRGB));
            }

            // weaponsMenu;
            weaponsMenu.AddMenuItem(new MiniMenuItem("L:", SelectWeaponLeft, LeftWeaponNameFunction));
            weaponsMenu.AddMenuItem(new MiniMenuItem("R:", SelectWeaponRight, RightWeaponNameFunction));

            // implantsMenu;
            int numImplants = (int)EImplants.NumImplants;
            // One item per implant enum value, labelled by the enum's name, so an item's position
            // equals the implant index used by SelectImplantItem and the inventory lookup.
            for (int i = 0; i < numImplants; i++)
            {
                EImplants val = (EImplants)i;
                string name = val.ToString();
                implantsMenu.AddMenuItem(new MiniMenuItem(name, SelectImplantItem, ImplantNameFunction));
            }

            // equipmentMenu;
            int numEquipment = (int)EEquipment.NumEquipment;
            for (int i = 0; i < numEquipment; i++)
            {
                EEquipment val = (EEquipment)i;
                string name = val.ToString();
                equipmentMenu.AddMenuItem(new MiniMenuItem(name, SelectEquipmentItem, EquipmentNameFunction));
            }

            // parentIndex is the item reselected in the parent after backing out, so it must equal
            // the position of the item that opens the child. These are Name 0 and Mouse Config 3
            // in the main menu, and Glow Color 0, Weapons 2, Implants 3 and Equipment 4 in the
            // mouse menu. Reordering items means updating these numbers.
            nameEditMenu.parent = mainMenu;
            mouseMenu.parent = mainMenu;
            nameEditMenu.parentIndex = 0;
            mouseMenu.parentIndex = 3;
            colorMenu.parent = mouseMenu;
            weaponsMenu.parent = mouseMenu;
            implantsMenu.parent = mouseMenu;
            equipmentMenu.parent = mouseMenu;
            colorMenu.parentIndex = 0;
            weaponsMenu.parentIndex = 2;
            implantsMenu.parentIndex = 3;
            equipmentMenu.parentIndex = 4;
        }

        /// <summary>
        /// Implant and equipment items are selectable only while the global inventory holds at
        /// least one. Reset calls this, so inventory changes after that show up at the next Reset.
        /// </summary>
        public void UpdateMiniMenuSelectableItems()
        {
            // Update Record of Implants
            int numImplants = (int)EImplants.NumImplants;
            for (int i = 0; i < numImplants; i++)
            {
                MiniMenuItem menuItem = implantsMenu.menuItems[i];
                menuItem.bSelectable = (GameData.saveGameContainer.saveGameData.globalInventory.inventory[(int)EInvTypes.Implants].quantity[i] > 0);
            }

            // Update Record of Equipment
            int numEquipment = (int)EEquipment.NumEquipment;
            for (int i = 0; i < numEquipment; i++)
            {
                MiniMenuItem menuItem = equipmentMenu.menuItems[i];
                menuItem.bSelectable = (GameData.saveGameContainer.saveGameData.globalInventory.inventory[(int)EInvTypes.Equipment].quantity[i] > 0);
            }
        }

        // Will Move to next selectable MenuItem
        public void MiniMenuMoveDown()
        {
            // Scans forward from the current selection to the next selectable item and stops at
            // the end without wrapping, leaving the selection unchanged if none is found. Starting
            // from -1 it finds the first selectable item, which the submenu openers rely on; if no
            // item is selectable the selection stays -1.
            int index = playerMenuSelection[currentPlayer];
            List<MiniMenuItem> menuItems = playerMenu[currentPlayer].menuItems;
            bool bLoop = true;

            while (bLoop == true)
            {
                index++;
                if (index >= menuItems.Count)
                {
                    bLoop = false;
                }
                else if (menuItems[index].bSelectable == true)
                {
                    playerMenuSelection[currentPlayer] = index;
                    bLoop = false;
                }
            }
        }

        // Will Move to previous selectable MenuItem
        public void MiniMenuMoveUp()
        {
            // Scans backward for the previous selectable item and stops at the top without
            // wrapping, so from the first selectable item nothing changes.
            int index = playerMenuSelection[currentPlayer];
            List<MiniMenuItem> menuItems = playerMenu[currentPlayer].menuItems;
            bool bLoop = true;

            while (bLoop == true)
            {
                index--;
                if (index < 0)
                {
                    bLoop = false;
                }
                else if (menuItems[index].bSelectable == true)
                {
                    playerMenuSelection[currentPlayer] = index;
                    bLoop = false;
                }
            }
        }

        // Will Move to specialized Left Selectable MenuItem
        public void MiniMenuMoveLeft()
        {
            // Menus with more than 8 items are laid out as two columns of 8, so left jumps from
            // item index 8 or above to the same row in the first column, for example 10 to 2, and
            // only if that item is selectable. Smaller menus instead run the item's leftFunction,
            // as the Team item does.
            int index = playerMenuSelection[currentPlayer];
            if (playerMenu[currentPlayer].menuItems.Count > 8)
            {
                if (index >= 8)
                {
                    // Only Wrap Around Watch bounds...
                    int newIndex = index - 8;
                    if (newIndex < playerMenu[currentPlayer].menuItems.Count)
                    {
                        if (playerMenu[currentPlayer].menuItems[newIndex].bSelectable == true)
                        {
                            playerMenuSelection[currentPlayer] = newIndex;
                            return;
                        }
                    }
                }
            }
            else if (index >= 0)
            {
                List<MiniMenuItem> menuItems = playerMenu[currentPlayer].menuItems;
                MiniMenuItem item = playerMenu[currentPlayer].menuItems[index];
                if (item.leftFunction != null)
                {
                    item.leftFunction();
                }
            }
        }

        // Check for half way break up and then watch bounds.
        public void MiniMenuMoveRight()
        {
            // Mirrors MiniMenuMoveLeft: in a long menu, right moves from the first column to index
            // + 8 only if that item exists and is selectable. With 12 items, 3 moves to 11, while
            // 5 stays because 13 is past the end.
            int index = playerMenuSelection[currentPlayer];
            if (playerMenu[currentPlayer].menuItems.Count > 8)
            {
                if (index < 8)
                {
                    int newIndex = index + 8;
                    if (newIndex < playerMenu[currentPlayer].menuItems.Count)
                    {
                        if (playerMenu[currentPlayer].menuItems[newIndex].bSelectable == true)
                        {
                            playerMenuSelection[currentPlayer] = newIndex;
                            return;
                        }
                    }
                }
            }
            else if (index >= 0)
            {
                List<MiniMenuItem> menuItems = playerMenu[currentPlayer].menuItems;
                MiniMenuItem item = playerMenu[currentPlayer].menuItems[index];
                if (item.rightFunction != null)
                {
                    item.rightFunction();
                }
            }
        }


        /// <summary>
        /// Uses edge-triggered presses, so each press moves one step. The selected item's function
        /// can replace the player's menu, for example by opening a submenu.
        /// </summary>
        private void ProcessInputMiniMenuSimple(float timeSeconds)
        {
            GamePadState currGamePadState = TransitionScreen.game.gameInput.currentGamePadState[currentPlayer];
            GamePadState prevGamePadState = TransitionScreen.game.gameInput.previousGamePadState[currentPlayer];

            // Vertical Movement...
            if (TransitionScreen.game.gameInput.IsNewButtonPress(Buttons.LeftThumbstickUp, currentPlayer) ||
                TransitionScreen.game.gameInput.IsNewButtonPress(Buttons.DPadUp, currentPlayer))
            {
                MiniMenuMoveUp();
            }
            if (TransitionScreen.game.gameInput.IsNewButtonPress(Buttons.LeftThumbstickDown, currentPlayer) ||
                TransitionScreen.game.gameInput.IsNewButtonPress(Buttons.DPadDown, currentPlayer))
            {
                MiniMenuMoveDown();
            }

            // Horizontal Movement...
            if (TransitionScreen.game.gameInput.IsNewButtonPress(Buttons.LeftThumbstickLeft, currentPlayer) ||
                TransitionScreen.game.gameInput.IsNewButtonPress(Buttons.DPadLeft, currentPlayer))
            {
                MiniMenuMoveLeft();
            }
            if (TransitionScreen.game.gameInput.IsNewButtonPress(Buttons.LeftThumbstickRight, currentPlayer) ||
                TransitionScreen.game.gameInput.IsNewButtonPress(Buttons.DPadRight, currentPlayer))
            {
                MiniMenuMoveRight();
            }

            // Menu Item Selected...
            if (TransitionScreen.game.gameInput.IsNewButtonPress(Buttons.A, currentPlayer))
            {
                // With no highlighted item (-1), A does nothing and falls through to the B check.
                int index = playerMenuSelection[currentPlayer];
                if (index >= 0)
                {
                    MiniMenuItem.MiniMenuSelectionFunction selection = playerMenu[currentPlayer].menuItems[playerMenuSelection[currentPlayer]].function;
                    if (selection != null)
                    {
                        selection();
                    }
                    // Returning after a selection keeps a B pressed in the same frame from undoing
                    // it at once.
                    return;
                }
            }

            // Back Button to Previous Menu, if top unjoins player.
            if (TransitionScreen.game.gameInput.IsNewButtonPress(Buttons.B, currentPlayer))
            {
                // Only the main menu has no parent; B there unjoins the player, and Update notices
                // the NotJoined state right after this call.
                if (playerMenu[currentPlayer].parent == null)
                {
                    playerSelectState[currentPlayer] = PlayerSelectState.NotJoined;
                    playerMenu[currentPlayer] = null;
                    playerMenuSelection[currentPlayer] = -1;
                }
                else
                {
                    // The parentIndex is read before playerMenu is replaced, because afterwards it
                    // would come from the parent.
                    playerMenuSelection[currentPlayer] = playerMenu[currentPlayer].parentIndex;
                    playerMenu[currentPlayer] = playerMenu[currentPlayer].parent;
                }
            }
        }

        /// <summary>
        /// The weapons menu needs no input beyond the standard menu handling.
        /// </summary>
        private void ProcessInputMiniMenuWeapon(float timeSeconds)
        {
            ProcessInputMiniMenuSimple(timeSeconds);
        }

        // Special Menu
        private void ProcessInputMiniMenuNameEdit(float timeSeconds)
        {
            // Unlike the other menus, this reads held directions, with an accelerating
            // auto-repeat, and checks them as an else-if chain. That gives one direction per
            // frame, with left taking priority over right, up and down.
            bool bBackspace = false;
            bool bCase = false;
            bool bBack = false;
            bool bEnter = false;
            bool bUseChar = false;
            int charIndex = -1;

            GamePadState currGamePadState = TransitionScreen.game.gameInput.currentGamePadState[currentPlayer];
            GamePadState prevGamePadState = TransitionScreen.game.gameInput.previousGamePadState[currentPlayer];


            // editPos is read before the move, so horizontal steps are measured from the key the
            // cursor is on.
            NameEditPos editPos = nameEditPositions[nameEditIndex[currentPlayer]];

            // Horizontal Thumb Stick For Inner Control (chars & commands)
            if (currGamePadState.IsButtonDown(Buttons.LeftThumbstickLeft) ||
                currGamePadState.IsButtonDown(Buttons.DPadLeft))
            {
                bool bMove = false; ;
                // The first frame of a hold moves at once. Later frames move when the accumulated
                // time passes the timeout; the timeout is subtracted rather than cleared so
                // leftover time carries over, and the timeout then shrinks by the repeat factor.
                if (nameHoldTime[currentPlayer] == 0)
                {
                    bMove = true;
                    nameHoldTime[currentPlayer] += timeSeconds;
                }
                else
                {
                    nameHoldTime[currentPlayer] += timeSeconds;
                    if (nameHoldTime[currentPlayer] >= nameHoldTimeout[currentPlayer])
                    {
                        bMove = true;
                        nameHoldTime[currentPlayer] -= nameHoldTimeout[currentPlayer];
                        nameHoldTimeout[currentPlayer] *= startingNameHoldTimeoutMod;
                    }
                }
                if (bMove)
                {
                    // Subtracting offset + 1 lands on the cell before the current key's start. For
                    // example, from cell 39 (offset 2) it goes to 36, the last character. Going
                    // below 0 wraps to the last cell.
                    nameEditIndex[currentPlayer] -= (editPos.offset + 1);
                    if (nameEditIndex[currentPlayer] < 0)
                        nameEditIndex[currentPlayer] = NameEditPos.tableSize - 1;
                }
            }
            else if (currGamePadState.IsButtonDown(Buttons.LeftThumbstickRight) ||
                currGamePadState.IsButtonDown(Buttons.DPadRight))
            {
                bool bMove = false; ;
                if (nameHoldTime[currentPlayer] == 0)
                {
                    bMove = true;
                    nameHoldTime[currentPlayer] += timeSeconds;
                }
                else
                {
                    nameHoldTime[currentPlayer] += timeSeconds;
                    if (nameHoldTime[currentPlayer] >= nameHoldTimeout[currentPlayer])
                    {
                        bMove = true;
                        nameHoldTime[currentPlayer] -= nameHoldTimeout[currentPlayer];
                        nameHoldTimeout[currentPlayer] *= startingNameHoldTimeoutMod;
                    }
                }
                if (bMove)
                {
                    // Adding size - offset lands on the first cell of the next key: from 36 to 37,
                    // and from 38 (offset 1) to 40. Going past the end wraps to cell 0.
                    nameEditIndex[currentPlayer] += (editPos.size - editPos.offset);
                    if (nameEditIndex[currentPlayer] > NameEditPos.tableSize - 1)
                        nameEditIndex[currentPlayer] = 0;
                }
            }

            // Vertical Thumb Stick For Outer Control
            else if (currGamePadState.IsButtonDown(Buttons.LeftThumbstickUp) ||
                    currGamePadState.IsButtonDown(Buttons.DPadUp))
            {
                bool bMove = false;
                if (nameHoldTime[currentPlayer] == 0)
                {
                    bMove = true;
                    nameHoldTime[currentPlayer] += timeSeconds;
                }
                else
                {
                    nameHoldTime[currentPlayer] += timeSeconds;
                    if (nameHoldTime[currentPlayer] >= nameHoldTimeout[currentPlayer])
                    {
                        bMove = true;
                        nameHoldTime[currentPlayer] -= nameHoldTimeout[currentPlayer];
                        nameHoldTimeout[currentPlayer] *= startingNameHoldTimeoutMod;
                    }
                }

                if (bMove)
                {
                    // Moves up one row by subtracting the grid width; above the top it wraps by
                    // adding tableSize + 1, and if that overshoots the table it steps up one more
                    // row. A cursor that lands in the middle of a command key is resolved through
                    // that cell's offset when drawn or used.
                    nameEditIndex[currentPlayer] -= NameEditPos.tableWidth;
                    if (nameEditIndex[currentPlayer] < 0)
                    {
                        nameEditIndex[currentPlayer] += NameEditPos.tableSize + 1;
                        if (nameEditIndex[currentPlayer] > NameEditPos.tableSize - 1)
                            nameEditIndex[currentPlayer] -= NameEditPos.tableWidth;
                    }
                }
            }
            else if (currGamePadState.IsButtonDown(Buttons.LeftThumbstickDown) ||
                    currGamePadState.IsButtonDown(Buttons.DPadDown))
            {
                bool bMove = false; ;
                if (nameHoldTime[currentPlayer] == 0)
                {
                    bMove = true;
                    nameHoldTime[currentPlayer] += timeSeconds;
                }
                else
                {
                    nameHoldTime[currentPlayer] += timeSeconds;
                    if (nameHoldTime[currentPlayer] >= nameHoldTimeout[currentPlayer])
                    {
                        bMove = true;
                        nameHoldTime[currentPlayer] -= nameHoldTimeout[currentPlayer];
                        nameHoldTimeout[currentPlayer] *= startingNameHoldTimeoutMod;
                    }
                }
                if (bMove)
                {
                    // Moves down one row; past the bottom it subtracts tableSize + 1 and, if that
                    // goes negative, steps down one more row, mirroring the upward wrap.
                    nameEditIndex[currentPlayer] += NameEditPos.tableWidth;
                    if (nameEditIndex[currentPlayer] > NameEditPos.tableSize - 1)
                    {
                        nameEditIndex[currentPlayer] -= (NameEditPos.tableSize + 1);
                        if (nameEditIndex[currentPlayer] < 0)
                            nameEditIndex[currentPlayer] += NameEditPos.tableWidth;
                    }
                }
            }

            else
            {
                // Zero Out Move Tracker
                nameHoldTime[currentPlayer] = 0;
                // Releasing every direction restarts the repeat, so the next press moves
                // immediately and waits the full starting interval again.
                nameHoldTimeout[currentPlayer] = startingNameHoldTimeout;
            }

            // Y -> Case
            if (TransitionScreen.game.gameInput.IsNewButtonPress(Buttons.Y, currentPlayer))
            {
                bCase = true;
            }
            // X -> Backspace
            if (TransitionScreen.game.gameInput.IsNewButtonPress(Buttons.X, currentPlayer))
            {
                bBackspace = true;
            }
            // Start -> Save
            if (TransitionScreen.game.gameInput.IsNewButtonPress(Buttons.Start, currentPlayer))
            {
                bEnter = true;
            }
            // A -> Use Char
            if (TransitionScreen.game.gameInput.IsNewButtonPress(Buttons.A, currentPlayer))
            {
                bUseChar = true;

                // Works out which key the cursor is on: charIndex is the first cell of that key.
                // Starts 0 to 36 type lowerChars[charIndex], and the command starts 37, 40, 43 and
                // 46 map to save, case, back and backspace.
                editPos = nameEditPositions[nameEditIndex[currentPlayer]];
                charIndex = nameEditIndex[currentPlayer] - editPos.offset;
                if (charIndex < 37)
                {
                    bUseChar = true;
                }
                else if (charIndex == 37)
                {
                    bEnter = true;
                }
                else if (charIndex == 40)
                {
                    bCase = true;
                }
                else if (charIndex == 43)
                {
                    bBack = true;
                }
                else if (charIndex == 46)
                {
                    bBackspace = true;
                }
            }
            // B -> Back
            if (TransitionScreen.game.gameInput.IsNewButtonPress(Buttons.B, currentPlayer))
            {
                bBack = true;
            }

            // bUseChar is set on every A press, so command keys work only because the flags for
            // them are checked earlier in this chain. Only one action runs per frame, in the order
            // back, case, backspace, save, then type; for example, A on a letter together with B
            // just goes back.
            if (bBack)
            {
                MiniMenuBack();
            }
            else if (bCase)
            {
                // Toggles between 0 and 1.
                currCase[currentPlayer] = 1 - currCase[currentPlayer];
            }
            else if (bBackspace)
            {
                // Backspace on an empty name does nothing.
                if (editNames[currentPlayer].Length > 0)
                    editNames[currentPlayer] = editNames[currentPlayer].Remove(editNames[currentPlayer].Length - 1, 1);
            }
            else if (bEnter)
            {
                // Save
                PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[currentPlayer];
                // Saving copies the buffer into the scorecard; leaving with back discards it,
                // since SelectNameMenu reloads the buffer from the scorecard each time.
                scoreCard.name = editNames[currentPlayer];

                MiniMenuBack();
                bChangeMade = true;
            }
            else if (bUseChar)
            {
                // Characters beyond the length limit are ignored without any message. ToUpper
                // changes only letters, so digits and the space are the same in both cases.
                if (editNames[currentPlayer].Length < MaxEditNameLen)
                {
                    string char2Use = lowerChars[charIndex];
                    if (currCase[currentPlayer] == 1)
                    {
                        char2Use = char2Use.ToUpper();
                    }
                    editNames[currentPlayer] = editNames[currentPlayer] + char2Use;
                }
            }
        }

        /// <summary>
        /// Same back behaviour as the B branch of ProcessInputMiniMenuSimple: from the main menu it
        /// unjoins the player, otherwise it returns to the parent with the opening item reselected.
        /// </summary>
        private void MiniMenuBack()
        {
            if (playerMenu[currentPlayer].parent == null)
            {
                playerSelectState[currentPlayer] = PlayerSelectState.NotJoined;
                playerMenu[currentPlayer] = null;
                playerMenuSelection[currentPlayer] = -1;
            }
            else
            {
                playerMenuSelection[currentPlayer] = playerMenu[currentPlayer].parentIndex;
                playerMenu[currentPlayer] = playerMenu[currentPlayer].parent;
            }
        }

        /// <summary>
        /// The index argument is unused; the team comes from currentPlayer's scorecard, which
        /// DrawText sets before drawing the menu.
        /// </summary>
        private string TeamNameFunction(int index)
        {
            int teamIndex = GameData.saveGameContainer.saveGameData.scoreCard[currentPlayer].team;
            string name = "[" + GameData.teamNames[teamIndex] + "]";
            return name;
        }

        /// <summary>
        /// The stored stance integer is shown through its EStance name, in brackets.
        /// </summary>
        private string StanceNameFunction(int index)
        {
            EStance stance = (EStance)GameData.saveGameContainer.saveGameData.scoreCard[currentPlayer].playerEquip.stance;
            string name = "[" + stance.ToString() + "]";
            return name;
        }

        private string VibrationNameFunction(int index)
        {
            bool bVibration = GameData.saveGameContainer.saveGameData.scoreCard[currentPlayer].bVibration;
            if (bVibration)
            {
                return "[ON]";
            }
            return "[OFF]";
        }

        /// <summary>
        /// Loads the saved name into the edit buffer, cut to 15 characters, and opens the keyboard
        /// with cell 0 selected.
        /// </summary>
        public void SelectNameMenu()
        {
            PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[currentPlayer];
            int lenMax = scoreCard.name.Length;
            if (lenMax > MaxEditNameLen)
            {
                lenMax = MaxEditNameLen;
            }
            editNames[currentPlayer] = scoreCard.name.Substring(0, lenMax);
            playerMenu[currentPlayer] = nameEditMenu;
            playerMenuSelection[currentPlayer] = 0;
        }

        /// <summary>
        /// Below team 0 it wraps to team 3.
        /// </summary>
        public void SelectTeamPrev()
        {
            PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[currentPlayer];
            scoreCard.team--;
            if (scoreCard.team < 0)
            {
                scoreCard.team = 3;
            }
            bChangeMade = true;
        }

        /// <summary>
        /// Past the last team it wraps back to 0.
        /// </summary>
        public void SelectTeamNext()
        {
            PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[currentPlayer];
            scoreCard.team++;
            if (scoreCard.team >= PlayerMouse.MaxTeams)
            {
                scoreCard.team = 0;
            }
            bChangeMade = true;
        }

        public void SelectColorMenu()
        {
            playerMenu[currentPlayer] = colorMenu;
            playerMenuSelection[currentPlayer] = 0;
        }

        /// <summary>
        /// Stance flips between 0 and 1. Each stance keeps its own weapon pair, so the arena
        /// player's weapons must be reloaded for the new stance.
        /// </summary>
        public void SelectStance()
        {
            PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[currentPlayer];
            scoreCard.playerEquip.stance = 1 - scoreCard.playerEquip.stance;
            // must refresh weapon actions after change
            RefreshPlayerWeapons(currentPlayer);
            bChangeMade = true;
        }

        /// <summary>
        /// Only the scorecard flag changes here; the item label reads it back through
        /// VibrationNameFunction.
        /// </summary>
        public void SelectVibration()
        {
            PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[currentPlayer];
            scoreCard.bVibration = !scoreCard.bVibration;
            bChangeMade = true;
        }

        public void SelectWeaponsMenu()
        {
            playerMenu[currentPlayer] = weaponsMenu;
            playerMenuSelection[currentPlayer] = 0;
        }

        /// <summary>
        /// Starting at -1 and moving down selects the first owned implant. If none is owned the
        /// selection stays -1 and A does nothing.
        /// </summary>
        public void SelectImplantsMenu()
        {
            playerMenu[currentPlayer] = implantsMenu;
            playerMenuSelection[currentPlayer] = -1;
            MiniMenuMoveDown();
        }

        /// <summary>
        /// Opens the equipment list on its first owned item, in the same way as the implants menu.
        /// </summary>
        public void SelectEquipmentMenu()
        {
            playerMenu[currentPlayer] = equipmentMenu;
            playerMenuSelection[currentPlayer] = -1;
            MiniMenuMoveDown();
        }

        /// <summary>
        /// The mouse menu's Glow Color item is always selectable, so this selects item 0.
        /// </summary>
        public void SelectMouseConfigMenu()
        {
            playerMenu[currentPlayer] = mouseMenu;
            playerMenuSelection[currentPlayer] = -1;
            MiniMenuMoveDown();
        }

        /// <summary>
        /// Leaves the menus; Update then sees the state change and re-evaluates the countdown.
        /// </summary>
        public void SelectReady()
        {
            playerSelectState[currentPlayer] = PlayerSelectState.Ready;
            playerMenu[currentPlayer] = null;
            playerMenuSelection[currentPlayer] = -1;
        }

        /// <summary>
        /// The highlighted item's position becomes the stored colour index, and the arena player is
        /// recoloured at once so the preview matches.
        /// </summary>
        private void SelectColorRGB()
        {
            PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[currentPlayer];
            int index = playerMenuSelection[currentPlayer];
            scoreCard.playerEquip.furColorIndex = index;
            ArenaGameScreen arenaGameScreen = (ArenaGameScreen)TransitionScreen.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
            PlayerMouse player = arenaGameScreen.players[currentPlayer];
            player.UpdateFurColor(scoreCard);
            bChangeMade = true;
        }

        private void SelectWeaponLeft()
        {
            SelectWeapon(currentPlayer, 0);
        }

        private void SelectWeaponRight()
        {
            SelectWeapon(currentPlayer, 1);
        }

        /// <summary>
        /// Side 0 is the left hand and 1 the right. After cycling, both hands are refreshed, then
        /// the changed side is set and initialised once more from the updated scorecard.
        /// </summary>
        private void SelectWeapon(int playerIndex, int side)
        {
            PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[currentPlayer];
            CycleWeapon(currentPlayer, side);
            RefreshPlayerWeapons(playerIndex);
            WeaponStance weaponStance = scoreCard.playerEquip.weaponStance[scoreCard.playerEquip.stance];
            ArenaGameScreen arenaGameScreen = (ArenaGameScreen)TransitionScreen.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
            PlayerMouse player = arenaGameScreen.players[playerIndex];
            player.SetWeapon(side, scoreCard.playerEquip.stance, weaponStance.weapon[side]);
            player.InitWeapon(side);
            bChangeMade = true;
        }

        /// <summary>
        /// A weapon index of -1 means an empty hand. The stance value serves as both the store
        /// category and the inventory type, so the label is that item's name followed by the owned
        /// quantity in brackets, for example "&lt;name&gt; (2)".
        /// </summary>
        private string LeftWeaponNameFunction(int index)
        {
            string name = "None";
            GlobalInventory globalInventory = GameData.saveGameContainer.saveGameData.globalInventory;
            PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[currentPlayer];
            WeaponStance weaponStance = scoreCard.playerEquip.weaponStance[scoreCard.playerEquip.stance];
            if (weaponStance.weapon[0] >= 0)
            {
                name = GameData.storeItemManager.category[scoreCard.playerEquip.stance].items[weaponStance.weapon[0]].name;
                name += " (" + globalInventory.inventory[scoreCard.playerEquip.stance].quantity[weaponStance.weapon[0]] + ")";
            }
            return name;
        }

        /// <summary>
        /// Right-hand counterpart of LeftWeaponNameFunction, reading weapon slot 1.
        /// </summary>
        private string RightWeaponNameFunction(int index)
        {
            string name = "None";
            GlobalInventory globalInventory = GameData.saveGameContainer.saveGameData.globalInventory;
            PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[currentPlayer];
            WeaponStance weaponStance = scoreCard.playerEquip.weaponStance[scoreCard.playerEquip.stance];
            if (weaponStance.weapon[1] >= 0)
            {
                name = GameData.storeItemManager.category[scoreCard.playerEquip.stance].items[weaponStance.weapon[1]].name;
                name += " (" + globalInventory.inventory[scoreCard.playerEquip.stance].quantity[weaponStance.weapon[1]] + ")";
            }
            return name;
        }

        /// <summary>
        /// Toggles the highlighted implant between 0 and 1, but only while at least one is owned;
        /// bChangeMade is set either way.
        /// </summary>
        private void SelectImplantItem()
        {
            if (playerMenuSelection[currentPlayer] == -1)
            {
                return;
            }
            GlobalInventory globalInventory = GameData.saveGameContainer.saveGameData.globalInventory;
            PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[currentPlayer];
            int index = playerMenuSelection[currentPlayer];
            if (globalInventory.inventory[(int)EInvTypes.Implants].quantity[index] > 0)
            {
                scoreCard.playerEquip.implants[index] = 1 - scoreCard.playerEquip.implants[index];
            }
            bChangeMade = true;
        }

        /// <summary>
        /// Any value above zero shows as ON.
        /// </summary>
        private string ImplantNameFunction(int index)
        {
            PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[currentPlayer];
            if (scoreCard.playerEquip.implants[index] > 0)
            {
                return "[ON]";
            }
            return "[OFF]";
        }

        /// <summary>
        /// Equipment counterpart of SelectImplantItem, using the equipment inventory and the
        /// scorecard's equipment array.
        /// </summary>
        private void SelectEquipmentItem()
        {
            if (playerMenuSelection[currentPlayer] == -1)
            {
                return;
            }
            GlobalInventory globalInventory = GameData.saveGameContainer.saveGameData.globalInventory;
            PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[currentPlayer];
            int index = playerMenuSelection[currentPlayer];
            if (globalInventory.inventory[(int)EInvTypes.Equipment].quantity[index] > 0)
            {
                scoreCard.playerEquip.equipment[index] = 1 - scoreCard.playerEquip.equipment[index];
            }
            bChangeMade = true;
        }

        private string EquipmentNameFunction(int index)
        {
            PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[currentPlayer];
            if (scoreCard.playerEquip.equipment[index] > 0)
            {
                return "[ON]";
            }
            return "[OFF]";
        }

        /// <summary>
        /// Copies every slot's saved fur colour index into furColorIndexes.
        /// </summary>
        private void LoadSkinColors()
        {
            for (int i = 0; i < Gameplay.MaxPlayers; i++)
            {
                PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[i];
                furColorIndexes[i] = scoreCard.playerEquip.furColorIndex;
            }
        }

        /// <summary>
        /// Replaces the chosen hand's weapon for the current stance with the next available one.
        /// </summary>
        public void CycleWeapon(int playerIndex, int side)
        {
            PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[playerIndex];
            int stance = scoreCard.playerEquip.stance;
            int currWeapon = scoreCard.playerEquip.weaponStance[stance].weapon[side];
            scoreCard.playerEquip.weaponStance[stance].weapon[side] = GetNextAvailableWeapon(playerIndex, currWeapon);
        }

        /// <summary>
        /// Searches upward from currWeapon + 1 for a weapon whose owned quantity exceeds the copies
        /// already held in either hand of this stance. Reaching the end of the list returns -1
        /// (empty hand) instead of wrapping, and a later call from -1 starts again at 0. For
        /// example, with 4 items, one copy of item 1 held in the left hand and two copies of item 3
        /// owned, cycling the right hand from -1 skips 0, 1 and 2 and returns 3; the next cycle
        /// returns -1.
        /// </summary>
        public int GetNextAvailableWeapon(int playerIndex, int currWeapon)
        {
            GlobalInventory globalInventory = GameData.saveGameContainer.saveGameData.globalInventory;
            PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[playerIndex];
            int stance = scoreCard.playerEquip.stance;
            int index = currWeapon + 1;
            int numItems = GameData.storeItemManager.category[scoreCard.playerEquip.stance].items.Length;
            for (int i = 0; i < numItems; i++)
            {
                if (index >= GameData.storeItemManager.category[scoreCard.playerEquip.stance].items.Length)
                {
                    index = 0;
                    return -1;
                }
                // Copies already equipped in this stance are subtracted, so a single owned copy
                // cannot be held in both hands.
                int qty = globalInventory.inventory[stance].quantity[index];
                WeaponStance wStance = scoreCard.playerEquip.weaponStance[stance];
                if (wStance.weapon[0] == index)
                {
                    qty--;
                }
                if (wStance.weapon[1] == index)
                {
                    qty--;
                }
                if (qty > 0)
                {
                    return index;
                }
                index++;
            }
            // If no item qualifies within the loop, the result is always -1.
            if (currWeapon != -1)
            {
                currWeapon = -1;
            }
            return currWeapon;
        }

        /// <summary>
        /// Pushes both hands of the slot's current stance onto its arena PlayerMouse and
        /// initialises them; it runs for every slot, connected or not.
        /// </summary>
        private void RefreshPlayerWeapons(int playerIndex)
        {
            PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[playerIndex];
            WeaponStance weaponStance = scoreCard.playerEquip.weaponStance[scoreCard.playerEquip.stance];
            ArenaGameScreen arenaGameScreen = (ArenaGameScreen)TransitionScreen.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
            PlayerMouse player = arenaGameScreen.players[playerIndex];
            player.SetWeapon(0, scoreCard.playerEquip.stance, weaponStance.weapon[0]);
            player.SetWeapon(1, scoreCard.playerEquip.stance, weaponStance.weapon[1]);
            player.InitWeapon(0);
            player.InitWeapon(1);
        }

        /// <summary>
        /// A null result from the system keyboard means the entry was cancelled, and the name stays
        /// unchanged. playerEditingName is cleared in both cases so Update resumes.
        /// </summary>
        private void KeyboardEntryCallback(IAsyncResult result)
        {
            // Receive the data
            string str = Guide.EndShowKeyboardInput(result);
            if (str != null)
            {
                PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[playerEditingName];
                int lenMax = str.Length;
                if (lenMax > MaxEditNameLen)
                {
                    lenMax = MaxEditNameLen;
                }
                scoreCard.name = str.Substring(0, lenMax);
            }

            // Either way, we are done
            playerEditingName = -1;
        }

        public override void Update(float totalSeconds)
        {
            base.Update(totalSeconds);
            // Set when any slot's state changes this frame; it makes the countdown rules below run
            // again instead of continuing the current countdown.
            bool bReStartCountDown = false;
            mouseRotation += totalSeconds;
            joinState.bPlayerJoining = false;
            joinState.bOneConfirmed = false;
            // bAllConfirmed starts true and is cleared by any connected slot that is not Ready;
            // disconnected slots do not affect it.
            joinState.bAllConfirmed = true;
            // While a system keyboard entry is pending, all input is skipped, including recording
            // the previous states.
            if (playerEditingName != -1)
            {
                return;
            }
            // Loops over every gamepad input, while the per-slot arrays are sized by
            // Gameplay.MaxPlayers.
            for (int i = 0; i < GameInput.MaxInputs; i++)
            {
                GamePadState currGamePadState = TransitionScreen.game.gameInput.currentGamePadState[i];
                GamePadState prevGamePadState = TransitionScreen.game.gameInput.previousGamePadState[i];
                if (currGamePadState.IsConnected == true)
                {
                    // currentPlayer must be set before inputFunction runs, because the menu
                    // callbacks read it.
                    currentPlayer = i;
                    // A pad that connects during the screen starts out not joined.
                    if (prevGamePadState.IsConnected == false)
                    {
                        playerSelectState[i] = PlayerSelectState.NotJoined;
                    }
                    if (playerSelectState[i] == PlayerSelectState.Configuring)
                    {
                        // The menu handler can change this slot's state, for example to NotJoined
                        // through B at the root or to Ready through SelectReady, so the state is
                        // checked again right after.
                        playerMenu[i].inputFunction(totalSeconds);
                        // Check if directed back to Joined
                        if (playerSelectState[i] == PlayerSelectState.NotJoined)
                        {
                            bReStartCountDown = true;
                            joinState.bAllConfirmed = false;
                            // The countdown is already flagged for a restart, so the rest of this
                            // slot's handling is skipped.
                            continue;
                        }
                    }
                    if (playerSelectState[i] == PlayerSelectState.Ready)
                    {
                        // Player Ready...
                        if (currGamePadState.Buttons.B == ButtonState.Pressed &&
                            prevGamePadState.Buttons.B == ButtonState.Released)
                        {
                            playerSelectState[i] = PlayerSelectState.Configuring;
                            playerMenu[i] = mainMenu;
                            // Both ways into the main menu select item 4, Ready, so a second A
                            // press readies the player at once.
                            playerMenuSelection[i] = 4;
                        }
                    }
                    if (playerSelectState[i] == PlayerSelectState.NotJoined)
                    {
                        if (currGamePadState.Buttons.A == ButtonState.Pressed &&
                            prevGamePadState.Buttons.A == ButtonState.Released)
                        {
                            playerSelectState[i] = PlayerSelectState.Configuring;
                            playerMenu[i] = mainMenu;
                            playerMenuSelection[i] = 4;
                        }
                        else if (currGamePadState.Buttons.B == ButtonState.Pressed &&
                            prevGamePadState.Buttons.B == ButtonState.Released ||
                            currGamePadState.Buttons.Back == ButtonState.Pressed &&
                            prevGamePadState.Buttons.Back == ButtonState.Released)
                        {
                            // Return to previous screen if no player is configuring or ready
                            bool bExit = true;
                            for (int j = 0; j < Gameplay.MaxPlayers; j++)
                            {
                                // Enum values above NotJoined are Configuring and Ready; leaving
                                // the screen is allowed only when no slot is in either.
                                if (playerSelectState[j] > PlayerSelectState.NotJoined)
                                {
                                    bExit = false;
                                }
                            }
                            if (bExit == true)
                            {
                                PrevScreen();
                                return;
                            }
                        }
                    }
                    // These flags summarise all connected slots for the countdown rules below.
                    if (playerSelectState[i] == PlayerSelectState.Configuring)
                    {
                        joinState.bPlayerJoining = true;
                    }
                    if (playerSelectState[i] == PlayerSelectState.Ready)
                    {
                        joinState.bOneConfirmed = true;
                    }
                    else if (playerSelectState[i] != PlayerSelectState.Ready)
                    {
                        joinState.bAllConfirmed = false;
                    }
                }
                else
                {
                    // No Gamepad Connected
                    playerSelectState[i] = PlayerSelectState.NotConnected;
                }
                // Compares with the end of the previous frame, so a join, unready, disconnect or
                // ready anywhere restarts the countdown logic.
                if (playerSelectState[i] != prevPlayerSelectState[i])
                {
                    bReStartCountDown = true;
                }
            }
            // Updates the versus-team warning before the countdown rules run.
            CheckVersusMode();
            // Countdown rules: no Ready player clears it; anyone still configuring stops it; with
            // instant join or everyone ready and a legal team split the match starts at once;
            // otherwise an eleven second countdown starts if the teams allow a start.
            if (bReStartCountDown == true)
            {
                // Example in a non-versus mode: one slot Ready, another connected but NotJoined,
                // and no instant join. bOneConfirmed is true, bPlayerJoining is false and
                // bAllConfirmed is false, so an 11-second countdown starts. If both slots are
                // Ready, StartGame runs immediately.
                if (joinState.bOneConfirmed == true)
                {
                    if (joinState.bPlayerJoining == true)
                    {
                        // Immediate Stop
                        bCountDown = false;
                    }
                    else
                    {
                        if (bInstaJoin == true || joinState.bAllConfirmed == true)
                        {
                            if (CanStartGame() == true)
                            {
                                StartGame(totalSeconds);
                            }
                            else
                            {
                                if (CanStartGame() == true)
                                {
                                    StartCountDown(allConfirmedCountDown);
                                }
                                else
                                {
                                    bCountDown = false;
                                }
                            }
                        }
                        else
                        {
                            if (CanStartGame() == true)
                            {
                                StartCountDown(oneConfirmedCountDown);
                            }
                            else
                            {
                                bCountDown = false;
                            }
                        }
                    }
                }
                else
                {
                    bCountDown = false;
                }
            }
            else if (bCountDown == true)
            {
                // The timer ticks only on frames with no state change; any change restarts it at
                // full length.
                countDown -= totalSeconds;
                if (countDown <= 0)
                {
                    bCountDown = false;
                    StartGame(totalSeconds);
                }
            }

            // Record Current Join State
            for (int i = 0; i < Gameplay.MaxPlayers; i++)
            {
                // Recorded after the countdown rules, so the next frame compares against the
                // states that were just acted on.
                prevPlayerSelectState[i] = playerSelectState[i];
            }

            // The sound flag is consumed here so each request plays once.
            if (bPlaySelectionSound == true)
            {
                bPlaySelectionSound = false;
                TransitionScreen.game.audioManager.PlayMenuSelectionChange();
            }
            return;
        }

        private void CheckVersusMode()
        {
            // bAllReady turns false if any slot is Configuring. bNoneReady stays true only when
            // every slot is NotConnected or NotJoined.
            bool bAllReady = true;
            bool bNoneReady = true;
            if (GameData.saveGameContainer.saveGameData.arenaGameConfig.mode == EGameMode.Versus)
            {
                ArenaGameScreen arenaGameScreen = (ArenaGameScreen)TransitionScreen.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
                for (int i = 0; i < PlayerMouse.MaxTeams; i++)
                {
                    versusTeamTracker[i] = 0;
                }
                for (int i = 0; i < Gameplay.MaxPlayers; i++)
                {
                    if (playerSelectState[i] == PlayerSelectState.Ready)
                    {
                        PlayerMouse player = arenaGameScreen.players[i];
                        // Each Ready player's scorecard team indexes the tracker, so team values
                        // must stay below PlayerMouse.MaxTeams.
                        versusTeamTracker[player.scoreCard.team]++;
                    }
                    else if (playerSelectState[i] == PlayerSelectState.Configuring)
                    {
                        bAllReady = false;
                    }
                    if (playerSelectState[i] != PlayerSelectState.NotConnected &&
                        playerSelectState[i] != PlayerSelectState.NotJoined)
                    {
                        bNoneReady = false;
                    }
                }
                // This local numTeams hides the field of the same name, so the field is left
                // unchanged here.
                int numTeams = 0;
                for (int i = 0; i < PlayerMouse.MaxTeams; i++)
                {
                    if (versusTeamTracker[i] > 0)
                    {
                        numTeams++;
                    }
                }
                // The warning is shown only when someone has joined, nobody is still configuring,
                // and the Ready players cover fewer than two teams.
                if (bNoneReady == true)
                {
                    bDisplayVersusTeamWarning = false;
                    return;
                }
                else if (bAllReady == true)
                {
                    if (numTeams > 1)
                    {
                        bDisplayVersusTeamWarning = false;
                    }
                    else
                    {
                        bDisplayVersusTeamWarning = true;
                    }
                }
                else
                {
                    bDisplayVersusTeamWarning = false;
                }
            }
            else
            {
                bDisplayVersusTeamWarning = false;
            }
        }

        private bool CanStartGame()
        {
            // Outside versus mode a start is always allowed.
            if (GameData.saveGameContainer.saveGameData.arenaGameConfig.mode == EGameMode.Versus)
            {
                ArenaGameScreen arenaGameScreen = (ArenaGameScreen)TransitionScreen.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
                for (int i = 0; i < PlayerMouse.MaxTeams; i++)
                {
                    versusTeamTracker[i] = 0;
                }
                for (int i = 0; i < Gameplay.MaxPlayers; i++)
                {
                    if (playerSelectState[i] == PlayerSelectState.Ready)
                    {
                        PlayerMouse player = arenaGameScreen.players[i];
                        versusTeamTracker[player.scoreCard.team]++;
                    }
                }
                int numTeams = 0;
                for (int i = 0; i < PlayerMouse.MaxTeams; i++)
                {
                    if (versusTeamTracker[i] > 0)
                    {
                        numTeams++;
                    }
                }
                // For example, Ready players on teams 0 and 0 give one team and block the start,
                // while teams 0 and 2 allow it.
                if (numTeams > 1)
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requests a save only if a setting changed, then returns to the game menu.
        /// </summary>
        private void PrevScreen()
        {
            if (bChangeMade == true)
            {
                TransitionScreen.game.RequestSaveGame();
            }
            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.GameMenu);
        }


        public void StartCountDown(float time)
        {
            countDown = time;
            bCountDown = true;
        }

        /// <summary>
        /// Activates only the Ready players and counts them per team. With two or more teams, every
        /// player's spotlight takes its team colour; otherwise each takes its slot's player colour.
        /// Requests a save if anything changed, then shows the arena screen.
        /// </summary>
        public void StartGame(float totalSeconds)
        {
            ArenaGameScreen arenaGameScreen = (ArenaGameScreen)TransitionScreen.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
            numTeams = 0;
            for (int i = 0; i < PlayerMouse.MaxTeams; i++)
            {
                teamCounter[i] = 0;
            }
            int numPlayers = 0;
            for (int i = 0; i < Gameplay.MaxPlayers; i++)
            {
                if (playerSelectState[i] == PlayerSelectState.Ready)
                {
                    arenaGameScreen.players[i].bActive = true;
                    numPlayers++;
                    teamCounter[arenaGameScreen.players[i].scoreCard.team]++;
                }
                else
                {
                    arenaGameScreen.players[i].bActive = false;
                }
            }
            for (int i = 0; i < PlayerMouse.MaxTeams; i++)
            {
                if (teamCounter[i] > 0)
                {
                    numTeams++;
                }
            }
            if (numTeams > 1)
            {
                for (int i = 0; i < Gameplay.MaxPlayers; i++)
                {
                    arenaGameScreen.players[i].spotLightColor = TextureManager.teamColors[arenaGameScreen.players[i].scoreCard.team];
                }
            }
            else
            {
                for (int i = 0; i < Gameplay.MaxPlayers; i++)
                {
                    arenaGameScreen.players[i].spotLightColor = TextureManager.playerColors[i];
                }
            }
            arenaGameScreen.gameplay.numPlayers = numPlayers;
            // Saving is requested only when a setting changed.
            if (bChangeMade == true)
            {
                TransitionScreen.game.RequestSaveGame();
            }
            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.CMAGameScreen);
        }

        public override void Draw(float totalSeconds)
        {
            ArenaGameScreen arenaGameScreen = (ArenaGameScreen)TransitionScreen.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
            CMALevel level = arenaGameScreen.level;
            // 3D preview pass: the level's orthographic camera and one directional light are set
            // up before each joined player's mouse is submitted.
            TransitionScreen.game.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            TransitionScreen.game.GraphicsDevice.RenderState.DepthBufferEnable = true;
            level.orthoRenderer.DrawInitForMenu();
            level.sunburnRenderer.projection = level.orthoRenderer.matrixProjection;
            level.sunburnRenderer.view = level.orthoRenderer.matrixRotatedView;
            level.sunburnRenderer.world = level.orthoRenderer.matrixWorld;
            Vector3 lightDirection = Vector3.Zero;
            lightDirection.Y = -1f;
            lightDirection.Z = 1f;
            level.sunburnRenderer.SubmitDirectionalLight(lightDirection, Color.White, 1f);
            for (int i = 0; i < Gameplay.MaxPlayers; i++)
            {
                // Only Configuring and Ready slots get a preview.
                if (playerSelectState[i] > PlayerSelectState.NotJoined)
                {
                    CMASaveGameContainer saveGameContainer = (CMASaveGameContainer)TransitionScreen.game.saveGameContainer;
                    PlayerScoreCard scoreCard = saveGameContainer.saveGameData.scoreCard[i];
                    WeaponStance weaponStance = scoreCard.playerEquip.weaponStance[scoreCard.playerEquip.stance];
                    float rotation = mouseRotation;
                    // Previews are spaced 256 pixels apart starting at x = 224, so slot 2 stands
                    // at x = 736.
                    Vector2 location = new Vector2(224 + 256 * i, 600f);
                    PlayerMouse player = arenaGameScreen.players[i];
                    // Each preview is drawn at full hit points.
                    player.hitPoints = player.startingHP;
                    GameObject gameObject = player;
                    gameObject.SetPosition(location);
                    gameObject.SetSize(new Point(64, 64));
                    gameObject.transform3D.SetScale(2f);
                    gameObject.transform3D.SetRotationY(rotation);
                    gameObject.transform3D.SetRotationX(ViewControl.movingObjectAngle);
                    // In every stance except Standing, counter-rotating the body cancels the spin.
                    if (scoreCard.playerEquip.stance != (int)EStance.Standing)
                    {
                        arenaGameScreen.players[i].bodyRotation = -rotation;
                    }
                    level.sunburnRenderer.DrawPlayerMouse(player);
                }
            }
            // The 3D frame started here is ended by EndDraw on both exit paths below.
            level.sunburnRenderer.StartDraw(totalSeconds);

            base.Draw(totalSeconds);
            // Fade value of the screen transition, with 0 meaning fully hidden and 1 fully shown.
            float gameAlpha = GetTransitionValue();
            // Nothing is drawn over the 3D preview while the screen is fully transitioned out, but
            // the 3D frame still ends.
            if (gameAlpha == 0f)
            {
                level.sunburnRenderer.EndDraw(totalSeconds);
                return;
            }
            // The info popup waits until the screen is fully faded in, and
            // bAttemptToDisplayInfoPopup is cleared so it appears once per Reset.
            if (gameAlpha == 1f && bAttemptToDisplayInfoPopup == true)
            {
                GameData.DisplayInfoData(EInfoText.PlayerSelect);
                bAttemptToDisplayInfoPopup = false;
            }
            // Converts the fade value to a byte alpha for text; for example, 0.5 becomes 127.
            byte colorAlpha = (byte)(255f * gameAlpha);

            Rectangle vBarRect = new Rectangle(128, 0, 256, 720);
            Color vBarColor = Color.White;
            TransitionScreen.game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);



            // Draw Text Overlay
            for (int i = 0; i < Gameplay.MaxPlayers; i++)
            {
                // Every connected slot gets a panel, including NotJoined slots, which show the
                // join prompt.
                if (playerSelectState[i] != PlayerSelectState.NotConnected)
                {
                    Color pColor = TextureManager.playerColors[i];
    
                    pColor.A = TextureManager.playerRectAlpha;
                    TextureManager.playerRectSource.Draw(TransitionScreen.game.spriteBatch, TextureManager.playerRects[i], TextureManager.roundedRect16_48, pColor);
                    DrawText(i, colorAlpha);
                }
            }

            // Draw Join Pressed
            if (bCountDown == true)
            {
                // The countdown is shown as a truncated whole number, so 3.7 seconds displays as
                // 3.
                int num = (int)countDown;
                string myString = "STARTING IN  " + num.ToString() + " ";
                DrawCenteredString(font, myString, countdownY, Color.Yellow);
            }
            else if (bDisplayVersusTeamWarning == true)
            {
                string myString = "VERSUS MODE REQUIRES 2+ TEAMS TO START\n";
                DrawCenteredString(font, myString, countdownY, Color.Yellow);
            }
            TransitionScreen.game.spriteBatch.End();
            level.sunburnRenderer.EndDraw(totalSeconds);
        }

        // colorAlpha : 0-255
        public void DrawText(int playerIndex, byte colorAlpha)
        {
            // Draws the saved name at y = 116 in the slot's column, the state line one font line
            // below it with a one-pixel black shadow, and, when configuring, the slot's menu.
            // currentPlayer is set before the menu is drawn so the item name functions read this
            // slot's scorecard; Update sets it again before any input is handled.
            PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[playerIndex];
            Vector2 location = new Vector2(128 + playerIndex * 256 + 20, 116f);

            Color color = Color.DarkGray;
            color.A = colorAlpha;

            labelColor.A = colorAlpha;
            nameColor.A = colorAlpha;
            DrawStringConstrained(scoreCard.name, location, ConstrainTextWidth, nameColor);

            location.Y += font.LineSpacing;
            
            // DrawPlayerState
            DrawStringConstrained(font, instructions[(int)playerSelectState[playerIndex]],
                new Vector2(location.X+1.0f, location.Y+1.0f), ConstrainTextWidth, Color.Black);
            DrawStringConstrained(font, instructions[(int)playerSelectState[playerIndex]], location, ConstrainTextWidth, labelColor);
            if (playerSelectState[playerIndex] == PlayerSelectState.Configuring)
            {
                currentPlayer = playerIndex;
                DrawMiniMenu(playerIndex, colorAlpha);
            }
        }

        private void DrawConfigDebug(int playerIndex)
        {
        }

        /// <summary>
        /// An index below 0 wraps to the last entry and one past the end wraps to the first. The
        /// text is centred on pos through a half-size origin and then scaled.
        /// </summary>
        private void DrawNameEditChar(int playerIndex, int index, Vector2 pos, Color color, float scale)
        {
            int arrayMax = lowerChars.GetLength(0)-1;
            if (index < 0)
            {
                index = arrayMax;
            }
            else if (index > arrayMax)
            {
                index = 0;
            }
            string myString = lowerChars[index];
            if (currCase[playerIndex] == 1)
            {
                myString = myString.ToUpper();
            }
            Vector2 sizeVector = font.MeasureString(myString);
            sizeVector *= 0.5f;
            TransitionScreen.game.spriteBatch.DrawString(font, myString, pos, color, 0.0f, sizeVector, scale, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Draws the menu title, then one of three layouts: the keyboard for name editing, swatches
        /// for glow colours, or a text list for every other menu.
        /// </summary>
        private void DrawMiniMenu(int playerIndex, byte colorAlpha)
        {
            MiniMenu miniMenu = playerMenu[playerIndex];
            if (miniMenu == null)
            {
                return;
            }
            PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[playerIndex];

            string myString;
            Vector2 myLocation = new Vector2(128 + playerIndex * 256 + 20, 176f);

            Color myColor = Color.DarkGray;
            myColor.A = colorAlpha;

            myLocation.Y += font.LineSpacing;
            myString = "[[ " + miniMenu.name + " ]]";
            TransitionScreen.game.spriteBatch.DrawString(font, myString, new Vector2(myLocation.X + 1.0f, myLocation.Y + 1.0f), Color.Black);
            TransitionScreen.game.spriteBatch.DrawString(font, myString, myLocation, labelColor);
            myLocation.Y += font.LineSpacing;
            myColor = Color.Black;
            myColor.A = colorAlpha;
            // Top-left corner of the keyboard image: the left edge of the slot's column, 44 pixels
            // below the line after the title.
            Vector2 offsetVector = new Vector2(128 + playerIndex * 256, myLocation.Y + 44f);
            if (miniMenu == nameEditMenu)
            {
                myString = editNames[playerIndex] + "_";
                DrawStringConstrained(myString, myLocation, ConstrainTextWidth, nameColor);
                myLocation.Y += font.LineSpacing;
                int caseUsed = currCase[playerIndex];
                TransitionScreen.game.spriteBatch.Draw(TextureManager.keyboardNormal[caseUsed], offsetVector, Color.White);
                // The highlight starts at the key's first cell (column minus offset) and widens
                // with the key's size, so a three-wide command key is highlighted as a whole.
                NameEditPos editPos = nameEditPositions[nameEditIndex[playerIndex]];
                int charOffset = editPos.size - 1;
                Point index = new Point(0, 0);
                index.Y = nameEditIndex[playerIndex] / NameEditPos.tableWidth;
                index.X = nameEditIndex[playerIndex] - (NameEditPos.tableWidth * index.Y);
                Rectangle selectRect = new Rectangle((index.X - editPos.offset) * NameEditPos.offsetSize.X + 3,
                    index.Y * NameEditPos.offsetSize.Y + 4,
                    NameEditPos.imageSize.X + charOffset * (NameEditPos.offsetSize.Y - 1),
                    NameEditPos.imageSize.Y);
                // The rectangle is cut from the selected-keyboard texture and drawn at the same
                // place over the normal keyboard, so the highlighted key lines up with the one
                // beneath it.
                Rectangle destRect = selectRect;
                destRect.X += (int)offsetVector.X;
                destRect.Y += (int)offsetVector.Y;
                TransitionScreen.game.spriteBatch.Draw(TextureManager.keyboardSelected[caseUsed], destRect, selectRect, Color.White);
            }
            else if (miniMenu == colorMenu)
            {
                SpriteFont spriteFont = font;
                int lineSpacing = MenuLineSpacing;
                myLocation.Y += 4.0f;
                Vector2 location = myLocation;
                // With nothing unlocked, a hint is shown and the swatch loop below draws nothing.
                if (numFurColors == 0)
                {
                    TransitionScreen.game.spriteBatch.DrawString(spriteFont, "Unlock glow colors\nby increasing\nyour progress.",
                        location, Color.Gray);
                }
                if (miniMenu == colorMenu)
                {
                    spriteFont = TransitionScreen.smallFont;
                    lineSpacing = 22;
                }
                for (int i = 0; i < numFurColors; i++)
                {
                    // The ninth swatch starts a second column 120 pixels to the right, which
                    // matches the jumps of 8 in MiniMenuMoveLeft and MiniMenuMoveRight.
                    if (i == 8)
                    {
                        location = myLocation;
                        location.X += 120f;
                    }
                    MiniMenuItem miniMenuItem = colorMenu.menuItems[i];
                    if (miniMenuItem.index == playerMenuSelection[playerIndex])
                    {
                        myColor = Color.White;
                    }
                    else
                    {
                        if (miniMenuItem.bSelectable == true)
                        {
                            myColor = Color.Black;
                        }
                        else
                        {
                            myColor = Color.Gray;
                        }
                    }
                    myColor.A = colorAlpha;
                    // The selected swatch gets a selector drawn 20 pixels to its left, tinted with
                    // that colour's skin colour.
                    if (i == playerMenuSelection[playerIndex])
                    {
                        offsetVector = location;
                        offsetVector.X -= 20f;
                        TransitionScreen.game.spriteBatch.Draw(TextureManager.furColorSelector, offsetVector,
                            TextureManager.playerSkinColors[playerMenuSelection[playerIndex]].skinColor);
                    }
                    myString = miniMenu.menuItems[i].GetName();
                    TransitionScreen.game.spriteBatch.Draw(TextureManager.furColorTexture, location, TextureManager.playerSkinColors[i].displayColor);
                    location.Y += lineSpacing;
                }
            }
            else
            {
                SpriteFont spriteFont = font;
                int lineSpacing = MenuLineSpacing;
                Vector2 location = myLocation;
                // Colours each item by state: the highlighted item, whose index field matches the
                // selection, is white; other selectable items are black; locked ones are gray.
                for (int i = 0; i < miniMenu.menuItems.Count; i++)
                {
                    MiniMenuItem miniMenuItem = miniMenu.menuItems[i];
                    if (miniMenuItem.index == playerMenuSelection[playerIndex])
                    {
                        myColor = Color.White;
                    }
                    else
                    {
                        if (miniMenuItem.bSelectable == true)
                        {
                            myColor = Color.Black;
                        }
                        else
                        {
                            myColor = Color.Gray;
                        }
                    }
                    myColor.A = colorAlpha;
                    myString = miniMenu.menuItems[i].GetName();
                    DrawStringConstrained(spriteFont, myString, location, ConstrainTextWidth, myColor);
                    location.Y += lineSpacing;
                }
            }
        }



        /// <summary>
        /// Scales text only down, never up; for example, a 300-pixel string drawn into 216 pixels
        /// uses a scale of 0.72.
        /// </summary>
        public void DrawStringConstrained(string text, Vector2 pos, float maxWidth, Color color)
        {
            float scale = 1f;
            Vector2 stringSize = font.MeasureString(text);
            if (stringSize.X > maxWidth)
            {
                scale = maxWidth / stringSize.X;
            }
            TransitionScreen.game.spriteBatch.DrawString(font, text, pos, color, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Same as the overload above, but measures and draws with the given font.
        /// </summary>
        public void DrawStringConstrained(SpriteFont useFont, string text, Vector2 pos, float maxWidth, Color color)
        {
            float scale = 1f;
            Vector2 stringSize = useFont.MeasureString(text);
            if (stringSize.X > maxWidth)
            {
                scale = maxWidth / stringSize.X;
            }
            TransitionScreen.game.spriteBatch.DrawString(useFont, text, pos, color, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Summary of all connected slots, rebuilt at the start of each Update for the countdown
        /// rules.
        /// </summary>
        public struct JoinState
        {
            public bool bPlayerJoining;
            public bool bOneConfirmed;
            public bool bAllConfirmed;
        }

        /// <summary>
        /// The order matters: comparisons with NotJoined rely on Configuring and Ready being
        /// greater, and the values index the instructions array.
        /// </summary>
        public enum PlayerSelectState { NotConnected, NotJoined, Configuring, Ready };
    }
}
