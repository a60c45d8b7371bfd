/*
 * Keeps a list of snowflakes as Vector4 values, with X and Y for position, Z for fall speed, and W
 * cycled through 0 to 360. The constructor scatters 300 flakes, and each DoSnow call adds a few
 * new flakes at starty, moves every flake, and removes any that pass maxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Secret_Santa
{
    public class SnowWeather
    {
        private bool snowing;
        private int drift;

        private List<Vector4> snowflake;
        private Random rnd;

        public System.Collections.Generic.List<Microsoft.Xna.Framework.Vector4> SnowFlakes
        {
            get { return snowflake; }
            set { snowflake = value; }
        }

        public SnowWeather(int minx, int maxx, int groundheight)
        {
            snowflake = new List<Vector4>();
            rnd = new Random();
            drift = 1;
            snowing = true;

            for (int j = 0; j < 300; j++) // initial flakes
            {
                // X is taken from [minx, maxx), Y from [0, groundheight) and Z from [0, 2).
                // Random.Next throws if maxx is less than minx.
                Vector4 flake = new Vector4(rnd.Next((maxx - minx)) + minx, rnd.Next(groundheight), (float)rnd.NextDouble() * 2, 0);

                snowflake.Add(flake);
            }
            snowflake.TrimExcess();
        }

        public void DoSnow(int minx, int maxx, int starty, int maxy)
        {
            Vector4 flake;
            int partrnd;
            // Spawning stops at 300 flakes or after two failed coin flips, so the number added per
            // call is random. For example, the flips 1, 0, 1, 0 add two flakes.
            int stopit = 2;

            if (snowing)
            {
                while (snowflake.Count() < 300)
                    {
                        partrnd = rnd.Next(2);
                        if (partrnd == 1)
                        {
                            flake = new Vector4(rnd.Next((maxx - minx)) + minx, starty, (float)rnd.NextDouble() * 1.5f, (float)(rnd.NextDouble() * 360));

                            snowflake.Add(flake);
                        }
                        else
                        {
                            stopit -= 1;
                        }
                        if (stopit == 0)
                        {
                            break;
                        }
                    }
            }
            snowflake.TrimExcess();
            for (int j = 0; j < snowflake.Count; j++)
            {
                flake = snowflake[j];

                // Each call, Y moves by 3×Z, so a flake with Z 1.2 falls 3.6, and X moves by
                // drift. W wraps, so 359 + 2 = 361 becomes 1.
                flake.Y = flake.Y + (snowflake[j].Z * 3);
                flake.X = flake.X + drift;
                flake.W = flake.W + 2;
                if (flake.W > 360)
                    flake.W = flake.W - 360;

               // prevent from going over
                if (flake.Y > maxy)
                {
                    snowflake.RemoveAt(j);
                    // Stepping j back means the element that moved into slot j after the removal
                    // is not skipped.
                    j--;
                }
                else
                {

                    // Vector4 is a struct, so the modified copy must be stored back into the list.
                    snowflake[j] = flake;
                }

            }

        }
    }
}
