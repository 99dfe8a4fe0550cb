/*
 * Lets the user drag a player token (a TextBox on the field canvas) from base to base, turns each
 * drop into a base move, and keeps the play text, the summary and the buttons on the page in step.
 * A drop is matched to a base by OnMouseLeftButtonUp through IsNear. The move is then either
 * applied at once with MoveTo, or left to a popup whose choice comes back through moveToNewBase,
 * which also records the play result. MoveTo moves the runners that must make room before it
 * changes its own onBase, so bases ahead are emptied first. Each token plays one animation at a
 * time on its own storyboard; further moves, fades and removals wait in animationPoints, and
 * _StoryboardCompleted fixes the final position and starts the next one. The play text holds one
 * line per player, found by its "#jersey name" prefix and rewritten in place.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Controls;

namespace ScoreHelper
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Where a token stands. Only First, Second, Third, Home, Limbo and Out have a branch in
        /// MoveTo; a move to Bench or Batting returns there with no change. Limbo is a holding spot
        /// at ptLimbo[0] for runners pushed off third when MoveTo is asked to limbo them.
        /// </summary>
        public enum BasePosition { Bench, Batting, First, Second, Third, Home, Limbo, Out };
        /// <summary>
        /// Outcomes chosen in the popups and passed to moveToNewBase. None is what the direct-drag
        /// path passes to updateSummary. FieldersChoice, BallInPlay, Homerun and Balk change the
        /// flow in moveToNewBase, StolenBase changes the play text, and Error, RunnerOut,
        /// BatterOut, Sacrifice and SacFly get their own handling in updateSummary.
        /// </summary>
        public enum PlayResult { None, Single, Double, Triple, Homerun, Error, FieldersChoice, DroppedThird, CatcherInt, BatterOut, PickOff, CaughtStealing, HitByPitch, RunnerOut, StolenBase, PassedBall, WildPitch, Balk, BallInPlay, Sacrifice, SacFly, KSwinging, KLooking, Walk }
        public partial class UIPlayer : TextBox
        {
            /*
             * MoveTo():
             * 
             * Move player and other runners to a base.
             * 
             */
            public void MoveTo(BasePosition newSpot, bool bLimboRunners = true, bool bAddRemoveAnimation = false)
            {
                // Every runner that must make room is moved first by a recursive MoveTo, before
                // this player's onBase changes, so the base ahead is empty when this player lands.
                // Example: a batter sent to first with runners on first and second: the first-base
                // runner's MoveTo(Second) first sends the second-base runner to third, then takes
                // second, and last the batter takes first. bLimboRunners decides whether a runner
                // pushed off third waits in Limbo or leaves at once.
                Point moveTo;
                UIPlayer targetPlayer;

                if (newSpot == BasePosition.First)
                {
                    if ((targetPlayer = fieldPage.RunnerAt(BasePosition.First)) != null)
                        targetPlayer.MoveTo(BasePosition.Second, bLimboRunners);

                    moveTo = MainPage.ptFirst;
                }
                else if (newSpot == BasePosition.Second)
                {
                    // Only a batter pushes the first-base runner in this branch; a non-batter
                    // moving to second leaves first alone.
                    if (isBatter == true)
                    {
                        if ((targetPlayer = fieldPage.RunnerAt(BasePosition.First)) != null)
                            targetPlayer.MoveTo(BasePosition.Second, bLimboRunners);
                    }

                    if ((targetPlayer = fieldPage.RunnerAt(BasePosition.Second)) != null)
                        targetPlayer.MoveTo(BasePosition.Third, bLimboRunners);

                    moveTo = MainPage.ptSecond;
                }
                else if (newSpot == BasePosition.Third)
                {
                    if (isBatter == true)
                    {
                        if ((targetPlayer = fieldPage.RunnerAt(BasePosition.First)) != null)
                            targetPlayer.MoveTo(BasePosition.Second, bLimboRunners);
                    }

                    // The second-base runner is pushed only when the mover starts behind it, as
                    // the batter or from first.
                    if (isBatter == true || onBase == BasePosition.First)
                    {
                        if ((targetPlayer = fieldPage.RunnerAt(BasePosition.Second)) != null)
                            targetPlayer.MoveTo(BasePosition.Third, bLimboRunners);
                    }

                    // Whoever is on third is displaced wherever the mover started. With
                    // bLimboRunners it waits in Limbo; otherwise it is sent Home with
                    // bAddRemoveAnimation set, so it is taken off the field once its queued
                    // animations finish.
                    if ((targetPlayer = fieldPage.RunnerAt(BasePosition.Third)) != null)
                    {
                        if (bLimboRunners == true)
                            targetPlayer.MoveTo(BasePosition.Limbo, true);
                        else
                            targetPlayer.MoveTo(BasePosition.Home, false, true);
                    }
                    
                    moveTo = MainPage.ptThird;
                }
                else if (newSpot == BasePosition.Home)
                {
                    if (isBatter == true)
                    {
                        if ((targetPlayer = fieldPage.RunnerAt(BasePosition.First)) != null)
                            targetPlayer.MoveTo(BasePosition.Second, bLimboRunners);
                    }

                    // Each base ahead is cleared only when the mover starts behind it, so a runner
                    // already on second going home does not touch first.
                    if (isBatter == true || onBase == BasePosition.First || onBase == BasePosition.Second)
                    {
                        if ((targetPlayer = fieldPage.RunnerAt(BasePosition.Second)) != null)
                            targetPlayer.MoveTo(BasePosition.Third, bLimboRunners);
                    }

                    if (isBatter == true || onBase == BasePosition.First || onBase == BasePosition.Second || onBase == BasePosition.Third)
                    {
                        if ((targetPlayer = fieldPage.RunnerAt(BasePosition.Third)) != null)
                        {
                            if (bLimboRunners == true)
                                targetPlayer.MoveTo(BasePosition.Limbo, true);
                            else
                            {
                                // Without limbo, the runner on third counts as a run for whichever
                                // team is batting. It is removed from the canvas at once unless
                                // this call's bAddRemoveAnimation leaves the removal to the
                                // animation queue.
                                if (fieldPage.IsHomeTeamBatting == true)
                                    fieldPage.incrementHomeScore();
                                else
                                    fieldPage.incrementAwayScore();

                                if (bAddRemoveAnimation == false)
                                {
                                    // remove player from canvas
                                    fieldPage.BallField.Children.Remove(targetPlayer);
                                }
                            }
                        }
                    }

                    // Any runner still reported at third after the pushes above is sent home with
                    // limbo; this step is skipped when the mover itself comes out of Limbo.
                    if (onBase != BasePosition.Limbo)
                    {
                        if ((targetPlayer = fieldPage.RunnerAt(BasePosition.Third)) != null)
                            targetPlayer.MoveTo(BasePosition.Home, true);
                    }

                    moveTo = MainPage.ptHome;
                }
                else if (newSpot == BasePosition.Limbo)
                {
                    // Always slot 0 here; _StoryboardCompleted shifts the token to slot 1 or 2
                    // when slot 0 is already taken.
                    moveTo = MainPage.ptLimbo[0];
                }
                else if (newSpot == BasePosition.Out)
                {
                    moveTo = MainPage.ptOut;
                }
                else
                    return;

                // The text is updated before onBase changes, because updateResultText spots a
                // batter's out by onBase still being Batting.
                updateResultText(newSpot);

                // A runner leaving Limbo for Home drops its Limbo animation, so the storyboard is
                // empty and the run home starts at once instead of waiting in the queue.
                if (onBase == BasePosition.Limbo && newSpot == BasePosition.Home)
                {
                    mySB.Pause();
                    mySB.Stop();
                    mySB.Children.Clear();
                }

                // From here on the player counts as a runner, so later pushes through it follow
                // runner rules and no longer clear first.
                onBase = newSpot;
                isBatter = false;

                // return to background and set normal transparency
                Canvas.SetZIndex(this, 0);

                // A storyboard with children means an animation is still running; the target then
                // waits in animationPoints until _StoryboardCompleted plays it.
                if (mySB.Children.Count > 0)
                    animationPoints.Add(moveTo);
                else
                {
                    AnimateMovementTo(moveTo);
                }
                // Tokens reaching Out or Home fade to zero opacity. While the move is still
                // animating, the fade waits behind it, and a faded token can no longer be dragged.
                if ((moveTo == MainPage.ptOut || moveTo == MainPage.ptHome))
                    AnimateFadeOut();

                // Removal also goes through the queue, so the token is taken off only after its
                // move and fade have played.
                if (bAddRemoveAnimation == true)
                    AnimateRemoval();

                // Each completed move marks the game as changed and refreshes undo/redo.
                fieldPage.bUnsavedChanges = true;

                fieldPage.UpdateUndoRedoButtons();

                if (fieldPage.OkToEnableAcceptButton() == true)
                    fieldPage.AcceptPlayButton.Visibility = Visibility.Visible;
                else
                    fieldPage.AcceptPlayButton.Visibility = Visibility.Collapsed;

                // Balls and Strikes are enabled only while a player is still at Batting; with no
                // batter the method returns and leaves them as they are.
                if (fieldPage.RunnerAt(BasePosition.Batting) == null)
                    return;

                fieldPage.BallsButton.IsEnabled = true;
                fieldPage.StrikesButton.IsEnabled = true;

                return;
            }

            /*
             * _StoryboardCompleted:
             *    Gets called when the storyboard completes.
             *    It is used to return the Limbo position of a runner to a 
             *    normal value and to start the next queued animation.
             */
            void _StoryboardCompleted(object sender, EventArgs e)
            {
                // The end values are read before the storyboard is stopped, because stopping a
                // storyboard puts animated properties back to their non-animated values. Writing
                // them back as local values keeps the token where the animation left it, and keeps
                // it invisible after a fade.
                double origX = Canvas.GetLeft(this);
                double origY = Canvas.GetTop(this);
                double origOpacity = this.Opacity;

                ((Storyboard)sender).Stop();
                mySB.Children.Clear();
                // Limbo has three slots. If this token ended on slot 0 while RunnerAt reports a
                // runner there, it shifts to slot 1, or to slot 2 when slot 1 is also taken; there
                // is no fourth slot.
                if (origX == MainPage.ptLimbo[0].X && origY == MainPage.ptLimbo[0].Y &&
                    fieldPage.RunnerAt(MainPage.ptLimbo[0]) != null)
                {
                    if (fieldPage.RunnerAt(MainPage.ptLimbo[1]) == null)
                    {
                        origX = MainPage.ptLimbo[1].X;
                        origY = MainPage.ptLimbo[1].Y;
                    }
                    else
                    {
                        origX = MainPage.ptLimbo[2].X;
                        origY = MainPage.ptLimbo[2].Y;
                    }
                }

                Canvas.SetLeft(this, origX);
                Canvas.SetTop(this, origY);

                this.Opacity = origOpacity;

                // Queued steps play first in, first out. ptRemove and ptFadeOut are marker points
                // that stand for removal and fade, and any other point is a move, so these markers
                // must never equal a real spot on the field.
                if (animationPoints.Count > 0)
                {
                    Point nextAnimation = animationPoints[0];
                    animationPoints.RemoveAt(0);

                    if (nextAnimation == MainPage.ptRemove)
                        AnimateRemoval();
                    else if (nextAnimation == MainPage.ptFadeOut)
                        AnimateFadeOut();
                    else
                        AnimateMovementTo(nextAnimation);
                }
                
            }

            /*
             * HomeRun():
             * 
             * Make all runners and the batter go to the Home position
             * with animation along the paths.
             * 
             */
            public void HomeRun()
            {
                // Every runner and this player are set straight to Home without MoveTo, so no
                // runner is pushed, put in Limbo or added to the score here. The lead runner is
                // handled first.
                UIPlayer targetPlayer;

                if ((targetPlayer = fieldPage.RunnerAt(BasePosition.Third)) != null)
                {
                    // Only the first AnimateMovementTo call starts the token's storyboard; later
                    // calls and the fade wait in its queue, so each runner steps from base to base
                    // before fading.
                    targetPlayer.AnimateMovementTo(MainPage.ptHome);
                    targetPlayer.AnimateFadeOut();
                    targetPlayer.updateResultText(MainPage.BasePosition.Home);
                    targetPlayer.onBase = BasePosition.Home;
                }

                if ((targetPlayer = fieldPage.RunnerAt(BasePosition.Second)) != null)
                {
                    targetPlayer.AnimateMovementTo(MainPage.ptThird);
                    targetPlayer.AnimateMovementTo(MainPage.ptHome);
                    targetPlayer.AnimateFadeOut();
                    targetPlayer.updateResultText(MainPage.BasePosition.Home);
                    targetPlayer.onBase = BasePosition.Home;
                }

                if ((targetPlayer = fieldPage.RunnerAt(BasePosition.First)) != null)
                {
                    targetPlayer.AnimateMovementTo(MainPage.ptSecond);
                    targetPlayer.AnimateMovementTo(MainPage.ptThird);
                    targetPlayer.AnimateMovementTo(MainPage.ptHome);
                    targetPlayer.AnimateFadeOut();
                    targetPlayer.updateResultText(MainPage.BasePosition.Home);
                    targetPlayer.onBase = BasePosition.Home;
                }

                // This player, as the batter, runs all four bases from its current spot and then
                // fades.
                AnimateMovementTo(MainPage.ptFirst);
                AnimateMovementTo(MainPage.ptSecond);
                AnimateMovementTo(MainPage.ptThird);
                AnimateMovementTo(MainPage.ptHome);
                AnimateFadeOut();

                updateResultText(BasePosition.Home);
                onBase = BasePosition.Home;

                fieldPage.bUnsavedChanges = true;

                fieldPage.UpdateUndoRedoButtons();

                // The accept button is shown here without asking OkToEnableAcceptButton.
                fieldPage.AcceptPlayButton.Visibility = Visibility.Visible;
                return;
            }

            /*
             * Balk():
             * 
             * Methods to move all runners over 1 base (but does not limbo them)
             */
            public void Balk()
            {
                // Runners are handled from third back to first, so each base is empty before the
                // runner behind is moved onto it.
                UIPlayer targetPlayer;

                if ((targetPlayer = fieldPage.RunnerAt(BasePosition.Third)) != null)
                    targetPlayer.MoveTo(BasePosition.Home, true);

                if ((targetPlayer = fieldPage.RunnerAt(BasePosition.Second)) != null)
                    targetPlayer.MoveTo(BasePosition.Third, true);

                if ((targetPlayer = fieldPage.RunnerAt(BasePosition.First)) != null)
                    targetPlayer.MoveTo(BasePosition.Second, true);
            }

            /*
             * AnimateMovementTo():
             * 
             * Animates sliding from the current position to another point,
             * or queues the point if an animation is already running.
             * 
             */
            void AnimateMovementTo(Point pt)
            {
                DoubleAnimation x, y;
                int i;

                // A move to Home cancels any queued or running trip to Limbo, so the runner goes
                // home directly instead of first sliding to Limbo.
                if (pt == MainPage.ptHome)
                {
                    for (i = 0; i < animationPoints.Count; i++)
                    {
                        if (animationPoints[i] == MainPage.ptLimbo[0])
                            animationPoints.RemoveAt(i);
                    }

                    if (headingTo == MainPage.ptLimbo[0])
                    {
                        mySB.Stop();
                        mySB.Children.Clear();
                    }
                }

                // One animation runs per token at a time; while one runs, the point is queued and
                // headingTo keeps the earlier target.
                if (mySB.Children.Count > 0)
                {
                    animationPoints.Add(pt);
                    return;
                }

                mySB.Pause();

                x = new DoubleAnimation();
                y = new DoubleAnimation();

                // The slide starts from the current Left/Top, so after a drop it begins where the
                // user let go.
                x.From = Canvas.GetLeft(this);
                y.From = Canvas.GetTop(this);

                x.To = pt.X;
                y.To = pt.Y;
                // Both axes share the same 500 ms length, so the token moves in a straight line to
                // the target.
                x.Duration = new Duration(TimeSpan.FromMilliseconds(500));
                y.Duration = new Duration(TimeSpan.FromMilliseconds(500));
                Storyboard.SetTargetProperty(x, new PropertyPath(Canvas.LeftProperty));
                Storyboard.SetTargetProperty(y, new PropertyPath(Canvas.TopProperty));
                Storyboard.SetTarget(x, this);
                Storyboard.SetTarget(y, this);
                mySB.Children.Add(x);
                mySB.Children.Add(y);
                mySB.Begin();

                // headingTo records the running animation's target, which a later move Home checks
                // to cancel a Limbo trip.
                headingTo = pt;
            }

            /*
             * AnimateFadeOut():
             * 
             * Cute fade-out animation when player leaves the field.
             * 
             */
            void AnimateFadeOut()
            {
                DoubleAnimation opacity;

                // Fades from the current opacity to 0 over 1000 ms. While another animation runs,
                // the fade waits in the queue as the ptFadeOut marker instead.
                if (mySB.Children.Count > 0)
                {
                    animationPoints.Add(MainPage.ptFadeOut);
                    return;
                }

                mySB.Pause();

                opacity = new DoubleAnimation();
                opacity.From = this.Opacity;
                opacity.To = 0;
                opacity.Duration = new Duration(TimeSpan.FromMilliseconds(1000));
                Storyboard.SetTargetProperty(opacity, new PropertyPath(MainPage.OpacityProperty));
                Storyboard.SetTarget(opacity, this);

                mySB.Children.Add(opacity);
                mySB.Begin();

                // headingTo is set to the fade marker, so a running fade is never taken for a
                // Limbo trip.
                headingTo = MainPage.ptFadeOut;
            }

            /*
             * AnimateRemoval():
             * 
             * Removes the player from the field once the queued
             * animations have finished.
             * 
             */
            void AnimateRemoval()
            {
                // While an animation runs, removal waits in the queue as the ptRemove marker;
                // otherwise the token is taken off BallField at once.
                if (mySB.Children.Count > 0)
                {
                    animationPoints.Add(MainPage.ptRemove);
                    return;
                }

                fieldPage.BallField.Children.Remove(this);
            }

            /*
             * isNearBase():
             * 
             * Check if a runner instance is near the given base.
             * 
             */
            bool IsNearBase(BasePosition b, double x, double y)
            {
                // True only when IsNear picks the given base's point; Out, Limbo, Bench and
                // Batting always give false.
                if (b == BasePosition.First)
                {
                    if (IsNear(x, y) == MainPage.ptFirst)
                        return true;
                }
                else if (b == BasePosition.Second)
                {
                    if (IsNear(x, y) == MainPage.ptSecond)
                    return true;
                }
                else if (b == BasePosition.Third)
                {
                    if (IsNear(x, y) == MainPage.ptThird)
                        return true;
                }
                else if (b == BasePosition.Home)
                {
                    if (IsNear(x, y) == MainPage.ptHome)
                            return true;
                }

                return false;
            }
                
            /*
             * isNear():
             * 
             * Returns the actual on-screen base location that is close enough 
             * for a runner to be considered "at" that base.
             * 
             */
            Point IsNear(double x, double y)
            {
                double distance;
                double nearDistance;

                // The radius is 65 canvas units, tested against the straight-line distance between
                // Left/Top values. Spots are tried in the order First, Second, Third, Home, Out,
                // and the first in range wins. Example: a token at (ptSecond.X + 30, ptSecond.Y +
                // 40) is sqrt(900 + 1600) = 50 away, so ptSecond is returned unless first is also
                // in range.
                nearDistance = 65;
                distance = System.Math.Sqrt((x - ptFirst.X) * (x - ptFirst.X) + (y - ptFirst.Y) * (y - ptFirst.Y));
                if (distance < nearDistance)
                    return ptFirst;

                distance = System.Math.Sqrt((x - ptSecond.X) * (x - ptSecond.X) + (y - ptSecond.Y) * (y - ptSecond.Y));
                if (distance < nearDistance)
                    return ptSecond;

                distance = System.Math.Sqrt((x - ptThird.X) * (x - ptThird.X) + (y - ptThird.Y) * (y - ptThird.Y));
                if (distance < nearDistance)
                    return ptThird;

                distance = System.Math.Sqrt((x - ptHome.X) * (x - ptHome.X) + (y - ptHome.Y) * (y - ptHome.Y));
                if (distance < nearDistance)
                    return ptHome;

                distance = System.Math.Sqrt((x - ptOut.X) * (x - ptOut.X) + (y - ptOut.Y) * (y - ptOut.Y));
                if (distance < nearDistance)
                    return ptOut;

                // With no spot in range, the drag's start point is returned. Callers compare the
                // result with base points, so a drag that began on a base reads as that base when
                // dropped far from every spot.
                return new Point(origX, origY);
            }

            /* OnMouseLeftButtonDown():
             * 
             * Handles the start of dragging the runner around during a play.
             * (Only if the mouse is over a runner)
             * 
             */
            protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
            {
                base.OnMouseLeftButtonDown(e);

                // don't drag runners if a previous play is being charted or settings are still being adjusted
                if (fieldPage.PlayerInfo.IsEnabled == false)
                    return;

                // A token with opacity 0, as left after a fade, cannot be dragged.
                if (this.Opacity == 0)
                    return;

                // Capturing the mouse keeps move and release events coming to this token when the
                // pointer leaves it. origX/origY and origMouse anchor the drag for offsets,
                // snap-back and IsNear's fallback.
                this.CaptureMouse();
                origX = Canvas.GetLeft(this);
                origY = Canvas.GetTop(this);
                origMouse = e.GetPosition(null);
                bMouseButtonDown = true;

                // Homer tracking starts fresh on each drag.
                bHomer = false;
                bNear1st = false;
                bNear2nd = false;
                bNear3rd = false;
            }

            /* OnMouseMove():
             * 
             * Handles dragging the runner around during a play.
             * (Only if the mouse is over a runner)
             * 
             */
            protected override void OnMouseMove(MouseEventArgs e)
            {
                // The parent canvas sets the limits the token may be dragged within.
                Canvas c = (Canvas)(this.Parent);

                base.OnMouseMove(e);

                if (bMouseButtonDown == true)
                {
                    double x, y, origNewX, origNewY;

                    // Offsets are measured from the pointer position at press time, relative to
                    // the root (GetPosition(null)), and added to the token's starting Left/Top.
                    // Example: a press at (100, 200), now at (130, 150), on a token that started
                    // at (40, 300) places it at (70, 250).
                    x = e.GetPosition(null).X - origMouse.X;
                    y = e.GetPosition(null).Y - origMouse.Y;

                    origNewX = origX + x;
                    origNewY = origY + y;

                    // keep the runners on the field with some margin
                    if (origNewX < 0)
                        origNewX = 0;
                    if (origNewY < 0)
                        origNewY = 0;
                    // The upper limits subtract the token's size so its whole body stays on the
                    // canvas; for example, a canvas 480 wide and a token 60 wide cap Left at 420.
                    if (origNewX > c.Width - this.Width)
                        origNewX = c.Width - this.Width;
                    if (origNewY > c.Height - this.Height)
                        origNewY = c.Height - this.Height;

                    Canvas.SetLeft(this, origNewX);
                    Canvas.SetTop(this, origNewY);

					// check current position and see if it meets homer criteria
					// also watch for 3 base combination that contains first
					if (isBatter == true && bHomer == false)
					{
                        // homer is for "hits" that go over the fence
                        // this is just a simple "goes past the 2nd base direction" logic to determine
                        // a possible homer for convenience
						if (origNewY <= ptSecond.Y)
							bHomer = true;

                        // A homer can also be traced by passing near first, second, third and then
                        // home, in that order. Each flag is checked only once the one before it is
                        // set, so dragging straight to home does not count.
                        if (bNear1st == false)
                        {
                            if (IsNearBase(BasePosition.First, origNewX, origNewY) == true)
                                bNear1st = true;
                        }

                        if (bNear1st == true && bNear2nd == false)
                        {
                            if (IsNearBase(BasePosition.Second, origNewX, origNewY) == true)
                                bNear2nd = true;
                        }

                        if (bNear1st == true && bNear2nd == true && bNear3rd == false)
                        {
                            if (IsNearBase(BasePosition.Third, origNewX, origNewY) == true)
                                bNear3rd = true;
                        }

                        if (bNear1st == true && bNear2nd == true && bNear3rd == true &&
                            bHomer == false)
                        {
                            if (IsNearBase(BasePosition.Home, origNewX, origNewY) == true)
                                bHomer = true;
                        }
					}
                }
            }

            /* OnMouseLeftButtonUp():
             * 
             * Handles the release of dragging the runner around.
             * Also interprets where a release means to move a player to.
             */
            protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
            {
                double x, y;
                Point nearestBase;
                bool moveToNearest;

                base.OnMouseLeftButtonUp(e);
                base.OnMouseMove(e);

                moveToNearest = false;

                if (bMouseButtonDown == true)
                {
                    x = Canvas.GetLeft(this);
                    y = Canvas.GetTop(this);

                    // The drop spot is the nearest base in range, or the drag origin when none is
                    // in range.
                    nearestBase = IsNear(x, y);

                    // Moves go forward only. First can be reached only from Batting, second from
                    // Batting or First, and third from Batting, First or Second; a drop on a base
                    // the player has already passed leaves moveToNearest false.
                    if (nearestBase == ptFirst)
                    {
                        if (onBase == BasePosition.Batting)
                        {
                            newBase = BasePosition.First;
                            moveToNearest = true;
                        }
                    }
                    else if (nearestBase == ptSecond)
                    {
                        if (onBase == BasePosition.Batting || onBase == BasePosition.First)
                        {
                            newBase = BasePosition.Second;
                            moveToNearest = true;
                        }
                    }
                    else if (nearestBase == ptThird)
                    {
                        if (onBase == BasePosition.Batting || onBase == BasePosition.First || onBase == BasePosition.Second)
                        {
                            newBase = BasePosition.Third;
                            moveToNearest = true;
                        }
                    }
                    else if (nearestBase == ptHome)
                    {
                        // A homer gesture in simple mode opens the homer popup and leaves
                        // moveToNearest false, so the token snaps back while the popup decides. In
                        // advanced mode it is a plain move to Home.
                        if (bHomer == true)
                        {
                            if (fieldPage.bAdvancedMode == false)
                            {
                                fieldPage.disableForPopups();
                                fieldPage.HomerPopup.IsOpen = true;
                            }
                            else
                            {
                                newBase = BasePosition.Home;
                                moveToNearest = true;
                            }
                        }
                        else if (onBase == BasePosition.First || onBase == BasePosition.Second || onBase == BasePosition.Third || onBase == BasePosition.Limbo)
                        {
                            newBase = BasePosition.Home;
                            moveToNearest = true;
                        }
                    }
                    else if (nearestBase == ptOut)
                    {
                        // A drop on the out spot is accepted from any starting position.
                        newBase = BasePosition.Out;
                        moveToNearest = true;
                    }
                }

                if (moveToNearest == false)
                {
                    // Any drop that is not accepted puts the token back where the drag began.
                    Canvas.SetLeft(this, origX);
                    Canvas.SetTop(this, origY);
                }
                else
                {
                    if (fieldPage.bAdvancedMode == false)
                    {
                        // In simple mode the move is applied at once, with no popup.
                        MoveTo(newBase);
                    }
                    else
                    {
                        // In advanced mode newBase stays in the field and playerMoving names this
                        // token, so the popup's choice can later call moveToNewBase on it.
                        // disableForPopups runs before each popup opens.
                        if (onBase == BasePosition.Batting)
                        {
                            if (newBase != BasePosition.Out)
                            {
                                fieldPage.playerMoving = this;
                                fieldPage.disableForPopups();
                                fieldPage.BatterAdvancePopup.IsOpen = true;
                            }
                            else
                            {
                                fieldPage.playerMoving = this;
                                fieldPage.disableForPopups();
                                fieldPage.BatterOutPopup.IsOpen = true;
                            }
                        }
                        else if (onBase == BasePosition.Limbo || fieldPage.bBallInPlay == true || fieldPage.bUserChoseBallInPlay == true)
                        {
                            // Runners leaving Limbo, or moving after a ball in play, skip the
                            // runner popups and move at once with a None result.
                            MoveTo(newBase);
                            updateSummary(PlayResult.None, "");
                        }
                        else
                        {
                            if (newBase != BasePosition.Out)
                            {
                                fieldPage.playerMoving = this;
                                fieldPage.disableForPopups();
                                fieldPage.RunnerAdvancePopup.IsOpen = true;
                            }
                            else
                            {
                                fieldPage.playerMoving = this;
                                fieldPage.disableForPopups();
                                fieldPage.RunnerOutPopup.IsOpen = true;
                            }
                        }
                    }
                }

                // The drag ends here whatever the outcome.
                bMouseButtonDown = false;
                this.ReleaseMouseCapture();
            }

            /*
             * updateResultText:
             * 
             * Update the result text with some basic player move information
             * 
             */
            private void updateResultText(BasePosition newSpot)
            {
                string moveText;
                int linePosition;
                string oldText, newText;

                // A batter's out is added as a new line and does not replace any line the player
                // already has.
                if (newSpot == BasePosition.Out && onBase == BasePosition.Batting)
                {
                    fieldPage.ResultingPlay.Text += "#" + playerInfo.jerseyNumber.ToString() + " " + playerInfo.playerName + " ";
                    fieldPage.ResultingPlay.Text += "out";
                    fieldPage.ResultingPlay.Text += "\r\n";

                    return;
                }

                if (newSpot == BasePosition.Home)
                {
                    // The player's line runs from its "#jersey name" prefix through the next CRLF
                    // and is replaced whole. Example: "#7 Sam advances to <base>\r\n" becomes "#7
                    // Sam scores\r\n", and the text before and after stays as it was.
                    moveText = "#" + playerInfo.jerseyNumber.ToString() + " " + playerInfo.playerName + " scores\r\n";

                    if (fieldPage.ResultingPlay.Text.Contains("#" + playerInfo.jerseyNumber.ToString() + " " + playerInfo.playerName))
                    {
                        linePosition = fieldPage.ResultingPlay.Text.IndexOf("#" + playerInfo.jerseyNumber.ToString() + " " + playerInfo.playerName);
                        oldText = fieldPage.ResultingPlay.Text.Substring(0, linePosition);
                        newText = fieldPage.ResultingPlay.Text.Substring(linePosition);
                        newText = newText.Substring(newText.IndexOf("\r\n") + 2);

                        fieldPage.ResultingPlay.Text = oldText + moveText + newText;
                    }
                    else
                        fieldPage.ResultingPlay.Text += moveText;

                    return;
                }

                if (newSpot == BasePosition.Limbo)
                {
                    // Limbo deletes the player's line, so a waiting runner shows nothing until it
                    // moves again.
                    if (fieldPage.ResultingPlay.Text.Contains("#" + playerInfo.jerseyNumber.ToString() + " " + playerInfo.playerName))
                    {
                        linePosition = fieldPage.ResultingPlay.Text.IndexOf("#" + playerInfo.jerseyNumber.ToString() + " " + playerInfo.playerName);
                        oldText = fieldPage.ResultingPlay.Text.Substring(0, linePosition);
                        newText = fieldPage.ResultingPlay.Text.Substring(linePosition);
                        newText = newText.Substring(newText.IndexOf("\r\n") + 2);

                        fieldPage.ResultingPlay.Text = oldText + newText;
                    }

                    return;
                }

                if (newSpot == BasePosition.Out)
                {
                    moveText = "#" + playerInfo.jerseyNumber.ToString() + " " + playerInfo.playerName + " out\r\n";
                }
                else
                    moveText = "#" + playerInfo.jerseyNumber.ToString() + " " + playerInfo.playerName + " advances to " + fieldPage.BaseName(newSpot) + "\r\n";

                // Out and advance lines follow the same rule: the existing line is replaced in
                // place, or a new line is added at the end.
                if (fieldPage.ResultingPlay.Text.Contains("#" + playerInfo.jerseyNumber.ToString() + " " + playerInfo.playerName))
                {
                    linePosition = fieldPage.ResultingPlay.Text.IndexOf("#" + playerInfo.jerseyNumber.ToString() + " " + playerInfo.playerName);
                    oldText = fieldPage.ResultingPlay.Text.Substring(0, linePosition);
                    newText = fieldPage.ResultingPlay.Text.Substring(linePosition);
                    newText = newText.Substring(newText.IndexOf("\r\n") + 2);

                    fieldPage.ResultingPlay.Text = oldText + moveText + newText;
                }
                else
                    fieldPage.ResultingPlay.Text += moveText;

                return;
            }

            /*
             * updateResultTextWithReason:
             * 
             * Update the result text with a reason (which will often have
             * modifiers up front such as a single, double, error, etc.)
             * 
             */
            private void updateResultTextWithReason(PlayResult result, string reason)
            {
                int linePosition;
                string oldText, newText;

                // An empty reason leaves the text as it is; if the player has no line yet, the
                // reason is dropped as well.
                if (reason.Length == 0)
                    return;

                if (fieldPage.ResultingPlay.Text.Contains("#" + playerInfo.jerseyNumber.ToString() + " " + playerInfo.playerName))
                {
                    linePosition = fieldPage.ResultingPlay.Text.IndexOf("#" + playerInfo.jerseyNumber.ToString() + " " + playerInfo.playerName);

                    if (result == PlayResult.StolenBase && 
                        fieldPage.ResultingPlay.Text.Substring(linePosition).Contains(" advances to") == true)
                    {
                        // 13 is the length of " advances to ", so "#7 Sam advances to <base>"
                        // becomes "#7 Sam steals <base>".
                        linePosition = fieldPage.ResultingPlay.Text.IndexOf(" advances to ", linePosition);
                        oldText = fieldPage.ResultingPlay.Text.Substring(0, linePosition);
                        newText = fieldPage.ResultingPlay.Text.Substring(linePosition + 13);
                        fieldPage.ResultingPlay.Text = oldText + " steals " + newText;
                    }
                    else
                    {
                        // Otherwise the reason goes just before the first CRLF after the player's
                        // prefix, at the end of that player's line.
                        linePosition = fieldPage.ResultingPlay.Text.IndexOf("\r\n", linePosition);
                        oldText = fieldPage.ResultingPlay.Text.Substring(0, linePosition);
                        newText = fieldPage.ResultingPlay.Text.Substring(linePosition);

                        fieldPage.ResultingPlay.Text = oldText + reason + newText;
                    }
                }

                return;
            }
            
            /*
             * updateSummary():
             * 
             * Update the "play type" on the screen if there is no "ball-in-play" event plus count outs to detect 2 or 3 outs.
             * 
             */
            private void updateSummary(PlayResult result, string textResult)
            {
                int outCount;
                UIPlayer targetPlayer;

                // For outs, the text after the first two characters of textResult becomes
                // currentPlayText; textResult must then hold at least two characters or Substring
                // throws.
                if (result == PlayResult.RunnerOut)
                    fieldPage.currentPlayText = textResult.Substring(2);

                if (result == PlayResult.BatterOut)
                    fieldPage.currentPlayText = textResult.Substring(2);

                // count outs and check if we need to update/clear play summary
                outCount = 0;
                // Every child of BallField is cast to UIPlayer, so the canvas must hold only
                // player tokens. Each token at Out is counted, including faded tokens that were
                // not removed.
                for (int i = 0; i < fieldPage.BallField.Children.Count; i++)
                {
                    targetPlayer = (UIPlayer)fieldPage.BallField.Children[i];

                    if (targetPlayer.onBase == BasePosition.Out)
                        outCount++;
                }

                // 2nd out
                if (outCount == 2)
                {
                        fieldPage.PlaySummary.Text = "Double Play";

                        // The first result recorded for the play is kept; a double or triple play
                        // fills currentPlayResult only while it is still None.
                        if (fieldPage.currentPlayResult == PlayResult.None)
                            fieldPage.currentPlayResult = result;
                }
                // 3rd out
                else if (outCount == 3)
                {
                        fieldPage.PlaySummary.Text = "Triple Play";

                        if (fieldPage.currentPlayResult == PlayResult.None)
                            fieldPage.currentPlayResult = result;
                }
                // don't overwrite
                else if (fieldPage.PlaySummary.Text.Length > 0 && result == PlayResult.BallInPlay)
                    return;

                else if (result == PlayResult.Error)
                {
                    // Errors show the detail text, minus its first two characters, in place of a
                    // fixed label.
                    fieldPage.PlaySummary.Text = textResult.Substring(2);
                    fieldPage.currentPlayResult = result;
                    fieldPage.currentPlayText = textResult.Substring(2);
                }
                // show play result
                else if (ResultToString(result).Length > 0)
                {
                    // A result with a non-empty ResultToString label replaces the summary and the
                    // recorded result; for Sacrifice and SacFly the detail text is kept as well.
                    fieldPage.PlaySummary.Text = ResultToString(result);
                    fieldPage.currentPlayResult = result;
                    if (result == PlayResult.Sacrifice || result == PlayResult.SacFly)
                        fieldPage.currentPlayText = textResult.Substring(2);
                }
            }
                
            // moveToNewBase():
            // 
            // this method is ONLY called when the player clicks on a choice in the popup window dialogs
            //
            // This method is also where play result analysis happens for determining when to switch the play type description,
            // such as ball in play, double play, triple play, field's choice, etc.
            //
            public void moveToNewBase(bool useNewLocation, PlayResult result, string textResult)
            {
                // reset movement back to the origin
                if (useNewLocation == false)
                {
                    // Cancelling a popup puts the token back at the drag origin saved at mouse
                    // down.
                    Canvas.SetLeft(this, origX);
                    Canvas.SetTop(this, origY);
                    return;
                }

                // These flags mark the ball as in play, which makes later runner drops in
                // OnMouseLeftButtonUp go straight to MoveTo without a popup.
                if (result == PlayResult.FieldersChoice)
                {
                    fieldPage.bFieldersChoice = true;
                    fieldPage.bBallInPlay = true;
                }

                if (result == PlayResult.BallInPlay)
                    fieldPage.bUserChoseBallInPlay = true;

                // Hits, outs on the batter, errors, sacrifices and a dropped third strike also
                // mark the ball as in play.
                if (result == PlayResult.Single || result == PlayResult.Double || result == PlayResult.Triple ||
                    result == PlayResult.DroppedThird || result == PlayResult.BatterOut || result == PlayResult.Error || 
                    result == PlayResult.SacFly || result == PlayResult.Sacrifice)
                    fieldPage.bBallInPlay = true;

                // set new location
                if (result == PlayResult.Homerun)
                {
                    // HomeRun works from the runners on the field and ignores newBase.
                    HomeRun();
                    updateResultTextWithReason(result, textResult);
                }
                else if (result == PlayResult.Balk)
                {
                    // Balk moves the runners on base; it does not move this token itself.
                    Balk();
                    updateResultTextWithReason(result, textResult);
                }
                else
                {
                    // Other results use the newBase stored by OnMouseLeftButtonUp, so this call
                    // must follow a drop on this same token. The reason is added after the move so
                    // that the player's line already exists.
                    MoveTo(newBase, true);
                    updateResultTextWithReason(result, textResult);
                }

                // The summary is updated last, once the outs from this move are on the field to be
                // counted.
                updateSummary(result, textResult);
                return;
            }
        };
    }
}
