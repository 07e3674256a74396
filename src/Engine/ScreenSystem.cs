/*
 * Manages three stacked display layers: a full screen, a popup over it and a system popup on top,
 * plus one award notifier drawn above them all. Show calls only record the requested entry and set
 * a pending flag. UpdateScreenChanges applies those requests later, when the game is not busy, by
 * running an Out transition on the current entry whose callback either removes it or brings in the
 * next entry with an In transition. Update applies pending changes, updates only the topmost
 * non-empty layer, then applies requests raised during that update, while Draw paints every layer
 * from bottom to top. Screens are found by name in a dictionary filled from a static registration
 * list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ObmeDor.Engine
{
    public class ScreenSystem
    {
        /// <summary>
        /// Key of the built-in system popup, set each time a ScreenSystem is constructed.
        /// </summary>
        public static string SystemPopup;
        private static AwardNotifier awardNotifier;

        /// <summary>
        /// When false, each change swaps the current entry at once, without Out or In transitions.
        /// </summary>
        public bool bScreenTransitions;
        /// <summary>
        /// When true, and the matching global shared transition object exists, changes are routed
        /// through that shared object.
        /// </summary>
        public bool bSharedTransitions;

        private PopUpMenu currPopup;
        private PopUpMenu nextPopup;
        private bool bPendingPopup;

        private PlayScreen currScreen;
        private PlayScreen nextScreen;
        /// <summary>
        /// nextScreen is not cleared once it becomes current, so bPendingScreen, not nextScreen,
        /// marks whether a request is waiting. A null request is valid and means close the layer.
        /// The popup and system popup pairs follow the same rule.
        /// </summary>
        private bool bPendingScreen;

        private PopUpMenu currSystemPopup;
        private PopUpMenu nextSystemPopup;
        private bool bPendingSystemPopup;

        private GameEngine game;

        private Dictionary<string, PlayScreen> screenDict = new Dictionary<string, PlayScreen>();

        /// <summary>
        /// Static, so registrations can happen before any instance exists. The list keeps one entry
        /// per RegisterScreen call.
        /// </summary>
        private static List<ScreenEntry> registeredScreens = new List<ScreenEntry>();

        /// <summary>
        /// The constructor adds "SystemPopup" to the static list on every construction. Building a
        /// second instance would therefore give Add a duplicate key, so only one ScreenSystem can
        /// be built.
        /// </summary>
        public ScreenSystem() {
            screenDict = new Dictionary<string, PlayScreen>();

            SystemPopup = RegisterScreen("SystemPopup", new SystemPopup());

            int num = registeredScreens.Count;
            for (int i = 0; i < num; i++)
            {
                screenDict.Add(registeredScreens[i].name, registeredScreens[i].screen);
            }
            bScreenTransitions = true;
            bSharedTransitions = true;
        }

        /// <summary>
        /// Appends without checking for duplicates; a repeated name only fails later, when the
        /// constructor's Add throws. The name is returned so a static field can store it as the
        /// screen's handle.
        /// </summary>
        public static string RegisterScreen(string name, PlayScreen screen)
        {
          ScreenEntry entry = new ScreenEntry(name, screen);
          registeredScreens.Add(entry);
          return name;
        }

        public static string SetAwardNotifier(string name, AwardNotifier aw)
        {
            awardNotifier = aw;
            return name;
        }

        /// <summary>
        /// Does nothing when no notifier has been set.
        /// </summary>
        public void SetAwardText(string text)
        {
            if (awardNotifier != null)
                awardNotifier.SetNotification(text);
        }

        /// <summary>
        /// The null check is needed because Dictionary.TryGetValue throws on a null key. Both a
        /// null and an unknown name give null, which the Show methods treat as a request to close.
        /// </summary>
        public PlayScreen GetScreen(String name)
        {
            PlayScreen rv = null;
            if (name != null)
                screenDict.TryGetValue(name, out rv);
            return rv;
        }

        /// <summary>
        /// Stores the game reference that DrawLoadTimes uses, so this must run first. The first
        /// pass sums every weight before any content loads. The second pass loads each screen,
        /// records its load time in milliseconds, and advances currLoadWeight by one only for a
        /// screen whose loadWeight is exactly 1.
        /// </summary>
        public void LoadContent(GameEngine game)
        {
            this.game = game;
            game.totalLoadWeight = 0;
            foreach (KeyValuePair<String, PlayScreen> pair in screenDict)
            {
                game.totalLoadWeight += pair.Value.loadWeight;
            }

            foreach (KeyValuePair<String, PlayScreen> pair in screenDict)
            {
                this.StartBenchmark();
                pair.Value.LoadContent();
                pair.Value.loadTime = (float) StopBenchmark();
                if (pair.Value.loadWeight == 1)
                {
                    game.currLoadWeight++;
                }
            }

            if (awardNotifier != null)
                awardNotifier.LoadContent(game);
        }

        /// <summary>
        /// Draws one "name: milliseconds" line per screen, starting at the top-left and moving down
        /// 20 pixels per line, in dictionary order. It opens and closes its own sprite batch, so it
        /// must not be called inside another Begin/End pair.
        /// </summary>
        public void DrawLoadTimes()
        {
            Vector2 offset = new Vector2(0,0);
            game.spriteBatch.Begin();

            foreach (KeyValuePair<String, PlayScreen> pair in screenDict)
            {
                String key = pair.Key + ": " + pair.Value.loadTime;

                game.spriteBatch.DrawString(TransitionScreen.smallFont, key,
                                            offset, Color.White);
                offset.Y += 20;
            }
            game.spriteBatch.End();
        }


        /// <summary>
        /// Only the top layer is updated. If a system popup exists, the short-circuiting || skips
        /// the popup, and the screen is processed only when neither popup exists. The second
        /// UpdateScreenChanges applies, in the same frame, any show or close request made during
        /// that update.
        /// </summary>
        public void Update(float timeSeconds)
        {
            UpdateScreenChanges();
 
            if (ProcessScreen(currSystemPopup, timeSeconds) ||
                ProcessScreen(currPopup, timeSeconds))
                { }
            else ProcessScreen(currScreen, timeSeconds);
           
            UpdateScreenChanges();

            if (awardNotifier != null)
                awardNotifier.Update(timeSeconds);
        }

         /// <summary>
         /// Every existing layer is drawn even though only the top one is updated, so covered
         /// layers stay visible but frozen. The spriteBatch argument is used only by the award
         /// notifier, which is drawn last, on top of everything.
         /// </summary>
         public void Draw(SpriteBatch spriteBatch, float timeSeconds)
        {
            if (currScreen != null)
            {
                currScreen.Draw(timeSeconds);
                if (currScreen.IsTransitioning())
                    currScreen.DrawTransition(timeSeconds);
                currScreen.DrawLast(timeSeconds);
            }

            if (currPopup != null)
            {
                currPopup.Draw(timeSeconds);

                if (currPopup.IsTransitioning())
                    currPopup.DrawTransition(timeSeconds);

                currPopup.DrawLast(timeSeconds);
            }

            if (currSystemPopup != null)
            {
                currSystemPopup.Draw(timeSeconds);

                if (currSystemPopup.IsTransitioning())
                    currSystemPopup.DrawTransition(timeSeconds);

                currSystemPopup.DrawLast(timeSeconds);      
            }

            if (awardNotifier != null)
                awardNotifier.Draw(spriteBatch);
        }

        /// <summary>
        /// A null name gives a null next popup, which UpdateSystemPopup treats as close. The
        /// explicit cast throws if the named screen is not a PopUpMenu.
        /// </summary>
        private void ShowSystemPopupPrivate(String name)
        {
            nextSystemPopup = (PopUpMenu)GetScreen(name);
            bPendingSystemPopup = true;
        }

        /// <summary>
        /// Handles four cases. With nothing requested and nothing showing, it returns. To close, it
        /// transitions the current system popup out before closing it. With nothing showing, it
        /// starts the new one at once. Otherwise the current one transitions out and its callback
        /// brings in the new one.
        /// </summary>
        private void UpdateSystemPopup()
        {
            if (nextSystemPopup == null)
            {
                if (currSystemPopup == null)
                    return;
                if (bScreenTransitions)
                    currSystemPopup.StartTransition(TransitionScreen.defaultTransTime, 
                        ETransitionType.Out, CloseCurrentSystemPopup);
                else CloseCurrentSystemPopup();

            }
            else
            {
                if (currSystemPopup == null)
                {
                    StartNewSystemPopupTransition();
                    return;
                }

                if (bScreenTransitions)
                    currSystemPopup.StartTransition(TransitionScreen.defaultTransTime, 
                        ETransitionType.Out, StartNewSystemPopupTransition);
                else StartNewSystemPopupTransition();
            }
        }

        public PopUpMenu GetCurrPopup()
        {
            return currPopup;
        }

        /// <summary>
        /// Clears the new popup's previous-menu link. An unknown name leaves nextPopup null and so
        /// closes the current popup.
        /// </summary>
        public void ShowPopup(String name)
        {
            nextPopup = (PopUpMenu)GetScreen(name);
            if (nextPopup != null)
                nextPopup.SetPreviousMenu(null);
            bPendingPopup = true;
        }

        /// <summary>
        /// The name must be registered: unlike ShowPopup, there is no null check before
        /// SetPreviousMenu.
        /// </summary>
        public void ShowPopupWithPrevious(String name, String previous)
        {
            nextPopup = (PopUpMenu)GetScreen(name);
            nextPopup.SetPreviousMenu(previous);
            bPendingPopup = true;
        }

        /// <summary>
        /// Follows the same pattern as UpdateSystemPopup for the popup layer.
        /// </summary>
        public void UpdatePopup()
        {
            if (nextPopup == null)
            {
                if (currPopup == null)
                    return;
                if (bScreenTransitions)
                    currPopup.StartTransition(TransitionScreen.defaultTransTime, ETransitionType.Out, CloseCurrentPopup);
                else CloseCurrentPopup();
            }
            else
            {
                if (currPopup == null)
                {
                    StartNewPopupTransition();
                    return;
                }

                if (bScreenTransitions)
                    currPopup.StartTransition(TransitionScreen.defaultTransTime, ETransitionType.Out, StartNewPopupTransition);
                else StartNewPopupTransition();
            }
        }

        /// <summary>
        /// A null or unknown name closes the current screen once the change is applied.
        /// </summary>
        public void ShowScreen(String name)
        {
            nextScreen = GetScreen(name);
            bPendingScreen = true;
        }

        public void UpdateScreen()
        {           
            if (nextScreen == null)
            {
                if (currScreen == null)
                    return;
                if (bScreenTransitions)
                    currScreen.StartTransition(TransitionScreen.defaultTransTime, ETransitionType.Out, CloseCurrentScreen);
                else CloseCurrentScreen();
            }
            else
            {
                if (currScreen == null)
                {
                    StartNewScreenTransition();
                    return;
                }

                if (bScreenTransitions)
                    currScreen.StartTransition(TransitionScreen.defaultTransTime, ETransitionType.Out, StartNewScreenTransition);
                else StartNewScreenTransition();
            }
        }

        public void CloseCurrentSystemPopup()
        {
            // The current entry stays set until the shared transition calls
            // RemoveCurrentSystemPopup; with no shared transition it is removed at once.
            if (bSharedTransitions && TransitionScreen.globalSharedSystemPopup != null)
                TransitionScreen.globalSharedSystemPopup.SetScreen(currSystemPopup, nextSystemPopup, RemoveCurrentSystemPopup);
            else RemoveCurrentSystemPopup();
        }

        /// <summary>
        /// Detaches the shared transition before dropping the entry. When shared transitions are
        /// active, currSystemPopup must be non-null here.
        /// </summary>
        public void RemoveCurrentSystemPopup()
        {
            if (bSharedTransitions && TransitionScreen.globalSharedSystemPopup != null)
                currSystemPopup.SetSharedScreen(null);
            currSystemPopup = null;
        }

        /// <summary>
        /// When a shared popup transition exists, it receives the current and next popup and calls
        /// RemoveCurrentPopup when it finishes; otherwise the popup is removed at once.
        /// </summary>
        public void CloseCurrentPopup()
        {
            if (bSharedTransitions && TransitionScreen.globalSharedPopup != null)
                TransitionScreen.globalSharedPopup.SetScreen(currPopup, nextPopup, RemoveCurrentPopup);
            else RemoveCurrentPopup();
        }

        public void RemoveCurrentPopup()
        {
            if (bSharedTransitions && TransitionScreen.globalSharedPopup != null)
                currPopup.SetSharedScreen(null);
            currPopup = null;
        }

        public void CloseCurrentScreen()
        {
            if (bSharedTransitions && TransitionScreen.globalSharedScreen != null)
                TransitionScreen.globalSharedScreen.SetScreen(currScreen, nextScreen, RemoveCurrentScreen);
            else RemoveCurrentScreen();
        }

        public void RemoveCurrentScreen()
        {
            if (bSharedTransitions && TransitionScreen.globalSharedScreen != null)
                currScreen.SetSharedScreen(null);
            currScreen = null;
        }

        /// <summary>
        /// Requires nextScreen to be non-null. The shared transition is reset only when nothing is
        /// showing, so a swap between two screens continues from the outgoing one. It is given both
        /// screens before currScreen is reassigned. The old screen then gets ScreenClosed, and the
        /// new one is reset before its In transition starts, which has no completion callback.
        /// </summary>
        public void StartNewScreenTransition()
        {
            if (bSharedTransitions && TransitionScreen.globalSharedScreen != null)
            {
                if (currScreen == null)
                    TransitionScreen.globalSharedScreen.Reset();
                TransitionScreen.globalSharedScreen.SetScreen(
                    currScreen,
                    nextScreen,
                    null);
                nextScreen.SetSharedScreen(TransitionScreen.globalSharedScreen);
            }

            // Call ScreenClosed on the current screen (if any)
            if (currScreen != null)
                currScreen.ScreenClosed();
            // Set the new screen to the current screen
            currScreen = nextScreen;
            currScreen.Reset();
            if (bScreenTransitions)
                currScreen.StartTransition(TransitionScreen.defaultTransTime, ETransitionType.In, null);
        }

        /// <summary>
        /// Follows the same steps as StartNewScreenTransition for the popup layer; nextPopup must
        /// be non-null.
        /// </summary>
        public void StartNewPopupTransition()
        {
            if (bSharedTransitions && TransitionScreen.globalSharedPopup != null)
            {
                if (currPopup == null)
                    TransitionScreen.globalSharedPopup.Reset();
                TransitionScreen.globalSharedPopup.SetScreen(
                    currPopup, 
                    nextPopup, 
                    null);

                nextPopup.SetSharedScreen(TransitionScreen.globalSharedPopup);
            }
            
            // Call ScreenClosed on the current screen (if any)
            if (currPopup != null)
                currPopup.ScreenClosed();
            // Set the new screen to the current screen
            currPopup = nextPopup;
            currPopup.Reset();
            if (bScreenTransitions)
                currPopup.StartTransition(TransitionScreen.defaultTransTime, ETransitionType.In, null);

        }

        /// <summary>
        /// Follows the same steps for the system popup layer; nextSystemPopup must be non-null.
        /// </summary>
        public void StartNewSystemPopupTransition()
        {
            if (bSharedTransitions && TransitionScreen.globalSharedSystemPopup != null)
            {
                if (currSystemPopup == null)
                    TransitionScreen.globalSharedSystemPopup.Reset();
                TransitionScreen.globalSharedSystemPopup.SetScreen(
                    currSystemPopup,
                    nextSystemPopup,
                    null);

                nextSystemPopup.SetSharedScreen(TransitionScreen.globalSharedSystemPopup);
            }

            // Call ScreenClosed on the current screen (if any)
            if (currSystemPopup != null)
                currSystemPopup.ScreenClosed();
            // Set the new screen to the current screen
            currSystemPopup = nextSystemPopup;
            currSystemPopup.Reset();
            if (bScreenTransitions)
                currSystemPopup.StartTransition(TransitionScreen.defaultTransTime, ETransitionType.In, null);
        }

        /// <summary>
        /// Sets the current screen directly. It skips transitions, ScreenClosed, Reset and the
        /// shared transition object, and leaves any pending request in place.
        /// </summary>
        public void ShowScreenHack(PlayScreen newScreen)
        {
            currScreen = newScreen;
        }

        /// <summary>
        /// While the game reports Busy, all requests stay pending and are retried on the next call.
        /// Otherwise they are applied in layer order: screen, then popup, then system popup. Each
        /// flag is cleared before its update, so a request raised inside that update is kept for a
        /// later call.
        /// </summary>
        public void UpdateScreenChanges()
        {
            if (TransitionScreen.game.Busy())
                return;

            if (bPendingScreen)
            {
                bPendingScreen = false;
                UpdateScreen();
            }
            if (bPendingPopup)
            {
                bPendingPopup = false;
                UpdatePopup();
            }
            if (bPendingSystemPopup)
            {
                bPendingSystemPopup = false;
                UpdateSystemPopup();
            }
        }

        /// <summary>
        /// Returns true whenever the layer exists, even mid-transition, which is what keeps lower
        /// layers from updating. A transitioning screen gets UpdateTransition instead of Update.
        /// </summary>
        private bool ProcessScreen(TransitionScreen screen, float totalSeconds)
        {
            if (screen == null)
                return false;

            if (screen.IsTransitioning())
                screen.UpdateTransition(totalSeconds);
            else screen.Update(totalSeconds);
            return true;
        }

        /// <summary>
        /// Shared by StartBenchmark and StopBenchmark, so nested timings overwrite each other's
        /// start.
        /// </summary>
        private long benchmarkStart, benchmarkEnd;

        public void StartBenchmark()
        {
            benchmarkStart = DateTime.Now.Ticks;
        }

        /// <summary>
        /// DateTime ticks are 100 ns each, so multiplying by 0.0001 gives milliseconds; for
        /// example, 25,000 ticks becomes 2.5 ms.
        /// </summary>
        public double StopBenchmark()
        {
            benchmarkEnd = DateTime.Now.Ticks;
            double time = (benchmarkEnd - benchmarkStart);
            time *= 0.0001;
            return time;
        }

        /// <summary>
        /// Reaches every screen in the dictionary, but not the award notifier, which is not in it.
        /// </summary>
        public void SetNewTrialModeState(bool bNewTrialModeState)
        {
            foreach (KeyValuePair<String, PlayScreen> pair in screenDict)
            {
                pair.Value.SetNewTrialModeState(bNewTrialModeState);
            }
        }

        /// <summary>
        /// The message is set on the shared instance immediately, even though showing it is
        /// deferred, so a second call before the change is applied replaces the first message.
        /// </summary>
        public void ShowSystemPopup(SystemWarning warning, int playerIndex)
        {
            SystemPopup systemPopup = (SystemPopup)GetScreen(SystemPopup);
            systemPopup.SetMessage(warning, playerIndex);
            ShowSystemPopupPrivate(SystemPopup);
        }
        /// <summary>
        /// Requests a close by passing null as the popup name.
        /// </summary>
        public void CloseSystemPopup()
        {
            ShowSystemPopupPrivate(null);
        }

        /// <summary>
        /// Checks only the popup already showing, so a system popup that is pending but not yet
        /// applied does not block this request.
        /// </summary>
        public void ShowControllerDisconnected()
        {
            if(currSystemPopup == null)
                ShowSystemPopup(SystemWarning.ControllersDisconnected, -1);
        }

    }
}
