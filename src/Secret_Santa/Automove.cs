/*
 * Scripts an automatic jump onto a raised zone, a run along it and a jump off, by editing the
 * caller's player coordinates through ref parameters. Check advances the state machine only once
 * the player is past startx. State 0 primes the jump, 1 rises and falls onto househeight, 2 runs
 * to endx, 3 drops to jumptoy, and 4 leaves the player untouched. The returned state tells the
 * caller when the sequence is done, and SetState can restart it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Secret_Santa
{
    public class Automove
    {
        int startx;
        int endx;
        int jumptoy;
        int househeight;
        int state;
        int jumpmomentum;

        public Automove(int startx, int yheight, int endx, int jumpoffheight)
        {
            this.startx = startx;
            this.endx = endx;
            this.househeight = yheight;
            this.jumptoy = jumpoffheight;
            state = 0;
        }

        /// <summary>
        /// Write-only. Setting 0 reruns the whole sequence on the next Check made past startx.
        /// </summary>
        public int SetState
        {
            set
            {
                state = value;
            }
        }

        public int ZoneStart
        {
            get
            {
                return startx;
            }
        }

        public int ZoneEnd
        {
            get
            {
                return endx;
            }
        }

        public int ZoneHeight
        {
            get
            {
                return househeight;
            }
        }

        public int Check(ref float playerx, ref float playery)
        {
            if (startx < playerx)
            {
                switch (state)
                {
                    case 0:
                        // This call only primes the jump; the player does not move until the next
                        // call.
                        jumpmomentum = 10;
                        state=1;
                        break;
                    case 1:
                        // Momentum is reduced before it is applied, so steps 9 down to 1 lift the
                        // player 45 units in total, and then 0, -1 and so on bring it back down.
                        // Landing is accepted only once momentum is below 1 and y passes
                        // househeight, where y is clamped to it.
                        jumpmomentum -= 1;
                        playery = playery - (jumpmomentum);
                        if (jumpmomentum < 1)
                        {
                            if (playery > househeight)
                            {
                                playery = househeight;
                                state = 2;
                            }
                        }
                        playerx = playerx + 5;
                        break;
                    case 2:
                        playerx = playerx + 5;
                        if (endx < playerx)
                        {
                            state = 3;
                            // Starting at -10 makes the first step of state 3 a 9-unit rise before
                            // the fall.
                            jumpmomentum = -10;
                        }
                        break;
                    case 3:
                        // Momentum grows by one per call and is capped at 10 units of fall per
                        // call. x moves 4 per call here instead of 5.
                        jumpmomentum++;
                        if (jumpmomentum > 10)
                            jumpmomentum = 10;
                        playery = playery + jumpmomentum;
                        if (jumpmomentum > -1)
                        {
                            if (playery > jumptoy)
                            {
                                playery = jumptoy;
                                state = 4;
                            }
                        }
                        playerx = playerx + 4;
                        break;
                }
            }
            return state;
        }
    }
}
