/*
 * Describes a rectangle the player can stand in, with per-side flags and an optional crouch
 * requirement. HiddenInThisZone shifts the player's relative collision box by the world position
 * and tests it against the zone. It returns true only when they overlap and a requested view
 * direction matches a side whose hide flag is false. The constructor stores each hide flag as the
 * inverse of its visible argument, so the true cases come from sides constructed as visible.
 */
using Microsoft.Xna.Framework;

namespace Secret_Santa
{
    public class HideZones
    {
        private Rectangle hidezone;

        private bool hideleft;

        private bool hideright;

        private bool hidebelow;

        private bool crouchtohide;

         //default
        public HideZones()
        {
            // The default zone is empty at the origin with no hidden sides and no crouch rule.
            // Because CheckRectangleCollision counts touching edges, a player box covering the
            // origin still overlaps it.
            hidezone = new Rectangle(0, 0, 0, 0);

            hideleft = false;

            hideright = false;

            hidebelow = false;

            crouchtohide = false;
        }

        /// <summary>
        /// Each hide flag comes out as the opposite of its visible flag.
        /// </summary>
        public HideZones(Rectangle zone, bool visibleleft, bool visibleright, bool visiblebelow, bool crouchneeded)
        {
            hidezone = zone;

            if (visibleleft)
            {
                hideleft = false;
            }
            else
            {
                hideleft = true;
            }

            if (visibleright)
            {
                hideright = false;
            }
            else
            {
                hideright = true;
            }

            if (visiblebelow)
            {
                hidebelow = false;
            }
            else
            {
                hidebelow = true;
            }

            crouchtohide = crouchneeded;
        }

        public Rectangle HideZone
        {
            get { return hidezone; }
        }

        public bool HiddenInThisZone(Player_Santa player, Vector2 playerposition, bool viewfromleft, bool viewfromright, bool viewfromabove)
        {
            // The crouch rule is checked before any geometry, so a crouch-only zone never reports
            // true for a standing player.
            if (crouchtohide && player.Crouched == false)
            {
                return false;
            }

            Rectangle collision;
            // CollisionBox is relative to the player, so its Left and Top are offset by the
            // position; e.g. Left -34 at X 400 gives a box starting at 366.
            if (CheckRectangleCollision(new Rectangle(player.CollisionBox.Left + (int)playerposition.X, player.CollisionBox.Top + (int)playerposition.Y,
                player.CollisionBox.Width, player.CollisionBox.Height), hidezone, out collision))
            {
                if (!hideleft)
                {
                    if (viewfromleft)
                    {
                        return true;
                    }
                }
                if (!hideright)
                {
                    if (viewfromright)
                    {
                        return true;
                    }
                }
                // The below flag is paired with the view-from-above argument.
                if (!hidebelow)
                {
                    if (viewfromabove)
                    {
                        return true;
                    }
                }

                return false;
            }

            return false;
        }

        //this return true if rectangle collision event detected and out the rectangles overlap area
        private bool CheckRectangleCollision(Rectangle one, Rectangle two, out Rectangle rtncollisionrect)
        {
            // Touching edges count as a hit because the tests use strict comparisons. For boxes
            // (0,0,10,10) and (10,0,5,5), Right 10 is not less than Left 10, which gives a
            // zero-width overlap at X 10.
            rtncollisionrect = new Rectangle(0, 0, 0, 0);

            if (one.Bottom < two.Top)
            {
                return false;
            }

            if (one.Top > two.Bottom)
            {
                return false;
            }

            if (one.Right < two.Left)
            {
                return false;
            }

            if (one.Left > two.Right)
            {
                return false;
            }

            //rect overlapping
            int top, bottom, left, right;
            // The overlap takes the inner edge on each side: (0,0,10,10) against (5,5,10,10)
            // yields left 5, top 5, right 10 and bottom 10, so (5,5,5,5).
            if (one.Top < two.Top)
            {
                top = two.Top;
            }
            else
            {
                top = one.Top;
            }

            if (one.Bottom > two.Bottom)
            {
                bottom = two.Bottom;
            }
            else
            {
                bottom = one.Bottom;
            }

            if (one.Left < two.Left)
            {
                left = two.Left;
            }
            else
            {
                left = one.Left;
            }

            if (one.Right > two.Right)
            {
                right = two.Right;
            }
            else
            {
                right = one.Right;
            }

            rtncollisionrect = new Rectangle(left, top, right - left, bottom - top);

            return true;
        }
    }
}
