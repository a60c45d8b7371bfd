/*
 * Moves a list of ClickObject prompts along a track and judges player presses against a fixed
 * position window. Update advances every item by Speed times elapsed milliseconds, fades it in
 * near the start and out past 700, and drops it past 900. CheckUserInput has one overload per
 * input device; each scores the first item strictly between 490 and 690 and records per-player use
 * and success on that item. CheckForMissedEvent later marks items that passed 700 unanswered. With
 * ScrollEnabled off, new items go straight into the window, stay put, and are removed once
 * answered with result 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;

namespace Secret_Santa
{
    public class ButtonScroller
    {
        /// <summary>
        /// Distance added to each item's Position per elapsed millisecond in Update; e.g. 0.25 over
        /// a 16 ms frame moves items 0.25 * 16 = 4 units.
        /// </summary>
        private float speed;

        /// <summary>
        /// Items in the order they were added; ButtonsList returns this same list object, so
        /// changes made through it affect scoring directly.
        /// </summary>
        private List<ClickObject> scroller;

        /// <summary>
        /// True selects the moving, timed mode. False freezes Update, places new items at 590, and
        /// makes CheckUserInput remove an item on a result of 1 instead of recording per-player
        /// results.
        /// </summary>
        private bool scrollenabled;

        public bool ScrollEnabled
        {
            get { return scrollenabled; }
            set { scrollenabled = value; }
        }

        public ButtonScroller()
        {
            scroller = new List<ClickObject>();

            scrollenabled = true;
        }

        public List<ClickObject> ButtonsList
        {
            get { return scroller; }
        }

        public float Speed
        {
            get { return speed; }
            set { speed = value; }
        }

        public void Update(int timems)
        {
            // timems is elapsed milliseconds; nothing moves or fades while scrolling is disabled.
            if (scrollenabled)
            {
                float movevector = speed * timems;

                // Runs backwards because RemoveAt can drop the current item; going downward keeps
                // the indexes of items not yet visited unchanged.
                for (int looper = scroller.Count() - 1; looper > -1; looper--)
                {
                    //move the button graphic
                    scroller[looper].Position += movevector;

                    //change alpha based on position
                    if (scroller[looper].Position < 100f)
                    {
                        // Fade in: Position is truncated before doubling, so 49.7 gives 49 * 2 =
                        // 98, and alpha reaches 198 just below 100.
                        scroller[looper].Alpha = (int)scroller[looper].Position * 2;
                    }
                    else if (scroller[looper].Position > 900f)
                    {
                        // This test must come before the 700 branch, since every Position above
                        // 900 is also above 700 and would otherwise only fade and never be
                        // removed.
                        scroller.RemoveAt(looper);
                    }
                    else if (scroller[looper].Position > 700f)
                    {
                        // Fade out over 700 to 900: at 800 alpha is 255 - 100 = 155, and at 900 it
                        // is 55, just before removal.
                        scroller[looper].Alpha = 255 - (int)(scroller[looper].Position - 700f);
                    }
                    else
                    {
                        scroller[looper].Alpha = 255f;
                    }
                }
            }
        }

        #region GamePad/Keyboard Input

        /// <summary>
        /// Returns -1 when nothing was judged, otherwise the result for the first item strictly
        /// between 490 and 690; later items in the window wait for another call. playerindex
        /// selects the slot in UsedByPlayer and PlayerSuccessful.
        /// </summary>
        public int CheckUserInput(GamePadState padstate, int playerindex)
        {
            for (int item = 0; item < scroller.Count(); item++)
            {
                if (scroller[item].Position > 490f & scroller[item].Position < 690f)
                {
                    //check if the player is pressing the right button during this window
                    int result = 0;

                    // With more than one of the six buttons held, the press is not passed to the
                    // item. An unanswered item counts as a fail (0) and an answered one is left
                    // alone (-1), so holding several buttons cannot score.
                    if (IsValidInputOneOnly(padstate))
                    {
                        result = scroller[item].CheckInput(padstate, playerindex);
                    }
                    else if (!scroller[item].UsedByPlayer[playerindex])
                    {
                        result = 0;
                    }
                    else
                    {
                        result = -1;
                    }

                    if (scrollenabled)
                    {
                        // Any result other than -1 marks the item used by this player and
                        // overwrites its success flag, with 0 stored as failure and every other
                        // value as success.
                        if (result != -1)
                        {
                            scroller[item].UsedByPlayer[playerindex] = true;

                            if (result == 0)
                            {
                                scroller[item].PlayerSuccessful[playerindex] = false;
                            }
                            else
                            {
                                scroller[item].PlayerSuccessful[playerindex] = true;
                            }
                        }
                    }
                    else
                    {
                        //get rid of button - this is a one time test
                        if (result == 1)
                        {
                            // Removing inside the forward loop skips nothing because the method
                            // returns on the next line.
                            scroller.RemoveAt(item);
                        }
                    }

                    return result;
                }
            }

            //the player has done an event and the event is not set to display, so make sure player does not
            //press a button live a moron...
            if (scrollenabled)
            {
                // Nothing is in the window: a press while an unanswered item sits between 350 and
                // 490, just before the window, spends that item as a fail and returns 0.
                if (IsValidButtonDown(padstate))
                {
                    for (int looper = 0; looper < scroller.Count(); looper++)
                    {
                        if (!scroller[looper].UsedByPlayer[playerindex] && scroller[looper].Position < 490f & scroller[looper].Position > 350f)
                        {
                            scroller[looper].UsedByPlayer[playerindex] = true;
                            scroller[looper].PlayerSuccessful[playerindex] = false;

                            return 0;
                        }
                    }
                }
            }
            // -1 means this call neither judged nor penalised any item.
            return -1;
        }

        /// <summary>
        /// True when any one of A, B, X, Y or either trigger is held; used only to catch early
        /// presses.
        /// </summary>
        private bool IsValidButtonDown(GamePadState padstate)
        {
            if (padstate.IsButtonDown(Buttons.A))
            {
                return true;
            }
            else if (padstate.IsButtonDown(Buttons.B))
            {
                return true;
            }
            else if (padstate.IsButtonDown(Buttons.X))
            {
                return true;
            }
            else if (padstate.IsButtonDown(Buttons.Y))
            {
                return true;
            }
            else if (padstate.IsButtonDown(Buttons.RightTrigger))
            {
                return true;
            }
            else if (padstate.IsButtonDown(Buttons.LeftTrigger))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keyboard set for early-press detection: G, R, Y, B, NumPad6 and NumPad4.
        /// </summary>
        private bool IsValidKeyDown(KeyboardState keystate)
        {
            if (keystate.IsKeyDown(Keys.G))
            {
                return true;
            }
            else if (keystate.IsKeyDown(Keys.R))
            {
                return true;
            }
            else if (keystate.IsKeyDown(Keys.Y))
            {
                return true;
            }
            else if (keystate.IsKeyDown(Keys.B))
            {
                return true;
            }
            else if (keystate.IsKeyDown(Keys.NumPad6))
            {
                return true;
            }
            else if (keystate.IsKeyDown(Keys.NumPad4))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Counts the same six gamepad inputs and allows zero or one. A and X together give 2 and
        /// return false, while no buttons gives 0 and returns true, so the item's CheckInput still
        /// runs with nothing pressed.
        /// </summary>
        private bool IsValidInputOneOnly(GamePadState padstate)
        {
            int presscount = 0;
            if (padstate.IsButtonDown(Buttons.B))
            {
                presscount++;
            }
            if (padstate.IsButtonDown(Buttons.A))
            {
                presscount++;
            }
            if (padstate.IsButtonDown(Buttons.X))
            {
                presscount++;
            }
            if (padstate.IsButtonDown(Buttons.Y))
            {
                presscount++;
            }
            if (padstate.IsButtonDown(Buttons.RightTrigger))
            {
                presscount++;
            }
            if (padstate.IsButtonDown(Buttons.LeftTrigger))
            {
                presscount++;
            }

            if (presscount > 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The keyboard counterpart of the one-button rule.
        /// </summary>
        private bool IsValidInputOneOnly(KeyboardState padstate)
        {
            int presscount = 0;
            if (padstate.IsKeyDown(Keys.R))
            {
                presscount++;
            }
            if (padstate.IsKeyDown(Keys.G))
            {
                presscount++;
            }
            if (padstate.IsKeyDown(Keys.B))
            {
                presscount++;
            }
            if (padstate.IsKeyDown(Keys.Y))
            {
                presscount++;
            }
            if (padstate.IsKeyDown(Keys.NumPad4))
            {
                presscount++;
            }
            if (padstate.IsKeyDown(Keys.NumPad6))
            {
                presscount++;
            }

            if (presscount > 1)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region keyboard input
        /// <summary>
        /// Same flow as the gamepad overload, using the keyboard one-key rule and IsValidKeyDown
        /// for early presses.
        /// </summary>
        public int CheckUserInput(KeyboardState padstate, int playerindex)
        {
            for (int item = 0; item < scroller.Count(); item++)
            {
                if (scroller[item].Position > 490f & scroller[item].Position < 690f)
                {
                    //check if the player is pressing the right button during this window
                    int result = 0;

                    if (IsValidInputOneOnly(padstate))
                    {
                        result = scroller[item].CheckInput(padstate, playerindex);
                    }
                    else if (!scroller[item].UsedByPlayer[playerindex])
                    {
                        result = 0;
                    }
                    else
                    {
                        result = -1;
                    }

                    if (scrollenabled)
                    {
                        if (result != -1)
                        {
                            scroller[item].UsedByPlayer[playerindex] = true;

                            if (result == 0)
                            {
                                scroller[item].PlayerSuccessful[playerindex] = false;
                            }
                            else
                            {
                                scroller[item].PlayerSuccessful[playerindex] = true;
                            }
                        }
                    }
                    else
                    {
                        //get rid of button - this is a one time test
                        if (result == 1)
                        {
                            scroller.RemoveAt(item);
                        }
                    }

                    return result;
                }
            }
            //the player has done an event and the event is not set to display, so make sure player does not
            //press a button live a moron...
            if (scrollenabled)
            {
                if (IsValidKeyDown(padstate))
                {
                    for (int looper = 0; looper < scroller.Count(); looper++)
                    {
                        if (!scroller[looper].UsedByPlayer[playerindex] && scroller[looper].Position < 490f & scroller[looper].Position > 350f)
                        {
                            scroller[looper].UsedByPlayer[playerindex] = true;
                            scroller[looper].PlayerSuccessful[playerindex] = false;

                            return 0;
                        }
                    }
                }
            }            
            return -1;
        }

        /// <summary>
        /// Flags at most one item per call: the first item past 700 that this player has not
        /// answered is recorded as a fail and true is returned, so several missed items need
        /// several calls. Items between 690 and 700 are neither judgeable nor yet missed.
        /// </summary>
        public bool CheckForMissedEvent(int playerindex)
        {
            for (int item = 0; item < scroller.Count(); item++)
            {
                if (!scroller[item].UsedByPlayer[playerindex] && scroller[item].Position > 700f)
                {
                    scroller[item].UsedByPlayer[playerindex] = true;
                    scroller[item].PlayerSuccessful[playerindex] = false;

                    //one player has missed the event so no need to carry on checking still active
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true as soon as an item not yet marked AllUsedAndChecked reports true from
        /// CheckIfAllAreUsed for the given controller flags; items after it are not checked in that
        /// call.
        /// </summary>
        public bool CheckForAllUsed(bool[] activecontrollers)
        {
            for (int item = 0; item < scroller.Count(); item++)
            {
                if (!scroller[item].AllUsedAndChecked && scroller[item].CheckIfAllAreUsed(activecontrollers))
                {
                    //at least one event has missed and dealt with but at least one is still checking so we are done..
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// thumbstick is passed to ClickObject unchanged. In the frozen mode the item starts at
        /// 590, the middle of the 490 to 690 window ((490 + 690) / 2), so it can be answered at
        /// once without Update moving it.
        /// </summary>
        public void AddButtonEvent(Buttons button, byte thumbstick)
        {
            if (scrollenabled)
            {
                scroller.Add(new ClickObject(button, thumbstick));
            }
            else
            {
                scroller.Add(new ClickObject(button, thumbstick, 590)); 
            }
        }

        /// <summary>
        /// Drops every item along with its per-player results.
        /// </summary>
        public void ClearScroller()
        {
            scroller.Clear();
        }

        /// <summary>
        /// Uses the same strict 490 to 690 window as CheckUserInput; true if at least one item is
        /// inside it.
        /// </summary>
        public bool ItemInZone()
        {
            for (int item = 0; item < scroller.Count(); item++)
            {
                if (scroller[item].Position > 490f && scroller[item].Position < 690f)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
