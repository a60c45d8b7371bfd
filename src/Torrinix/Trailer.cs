/*
 * Plays a video through an XNA VideoPlayer. LoadAndPlayVideo loads the named video and starts it,
 * and Update, called each frame with elapsed milliseconds, returns true once playback has stopped
 * or the user skips with gamepad B or Escape, stopping the player and dropping the video.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
//video stuff added here
using Microsoft.Xna.Framework.Media;


namespace Torrinix
{
    public class Trailer
    {
        private VideoPlayer player;

        private Video video;

        public Trailer()
        {
            video = null;
        }

        public void LoadAndPlayVideo(ContentManager content, string videofile)
        {
            this.video = content.Load<Video>(videofile);
            player = new VideoPlayer();
            player.Play(video);
        }

        public void Draw(SpriteBatch spritebatch)
        {

        }

        public bool Update(int timems)
        {
            // player is only created in LoadAndPlayVideo, so Update must not be called before it.
            if (player.State == MediaState.Stopped)
            {
                player.Stop();
                video = null;
                return (true);
            }

            GamePadState GPState = GamePad.GetState(Global.Controller);
            KeyboardState KState = Keyboard.GetState();

            // Both the natural end and a skip return true, which tells the caller the trailer is
            // finished.
            if (GPState.IsButtonDown(Buttons.B) | KState.IsKeyDown(Keys.Escape))
            {
                player.Stop();
                video = null;
                return (true);
            }
            return false;
        }
    }
}
