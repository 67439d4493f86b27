using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Steampunk.Models
{
    //Makes sure all buttons have draw and update methods
    public abstract class ButtonComponent
    {
        public abstract void Draw(GameTime gameTime, SpriteBatch spriteBatch);
        /// <summary>
        /// mainMenu selects whether the mouse position is shifted by the camera offset before hit
        /// testing.
        /// </summary>
        public abstract void Update(GameTime gameTime, bool mainMenu);
    }
}
