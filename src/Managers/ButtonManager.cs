using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Steampunk.Models;
using System;
using System.Linq;

namespace Steampunk.Managers
{
    //Manages Buttons with help of the abstract class ButtonComponent.
    //The functions of the buttons are attached through the Click event. This is just for drawing and hit detection:
    internal class ButtonManager : ButtonComponent
    {
        private Game1 gameInstance; //Access Game1
        private MouseState _mouseState;
        private MouseState _oldMouseState;
        private SpriteFont _font;
        private Texture2D _texture;

        //All properties
        public event EventHandler Click;

        public Color FontColor { get; set; }

        public Vector2 Position { get; set; }

        /// <summary>
        /// The rectangle is rebuilt from Position and the texture size on every access, so moving
        /// Position moves the click area too.
        /// </summary>
        public Rectangle Rectangle//Records Rectangle of the buttons
        {
            get
            {
                return new Rectangle((int)Position.X, (int)Position.Y, _texture.Width, _texture.Height);
            }
        }

        public string Text { get; set; }

        public ButtonManager(Texture2D texture, SpriteFont font)
        {
            _texture = texture;
            _font = font;

        }

        //OverrideMethod from abstract class without base
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            Color color = Color.White;
            spriteBatch.Draw(_texture, Rectangle, color);

            if (!string.IsNullOrEmpty(Text))//If there is text to draw, then draw in center
            {
                // The text is centered with MeasureString. Rectangle is recomputed on each access
                // here.
                float x = Rectangle.X + Rectangle.Width / 2 - _font.MeasureString(Text).X / 2;
                float y = Rectangle.Y + Rectangle.Height / 2 - (_font.MeasureString(Text).Y / 2 + 4) ;//+4 is just for recentering text
                spriteBatch.DrawString(_font, Text, new Vector2(x, y), Color.Black);
            }
        }

        //OverrideMethod from abstract class without base
        public override void Update (GameTime gameTime, bool mainMenu)
        {
            gameInstance= Game1.GameInstance;//Access Game1

            // The previous state must be saved before the new one is read. The click fires only on
            // the press edge, so holding the button triggers it once.
            _oldMouseState = _mouseState;
            _mouseState = Mouse.GetState();

            //Needs two if statements because the size of the mouse rectangle should not have to change, according to which screen we are on
            //If it is not main menu, the mouse locatin gets adjusted for the camera. When in main menu not adjustment necessary.
            Rectangle mouseRectangle;
            // Outside the main menu, CamOffset shifts the screen mouse position into the world
            // coordinates the buttons are drawn in.
            if (mainMenu == false)
                mouseRectangle = new Rectangle((_mouseState.X + (int)gameInstance.CamOffset.X), (_mouseState.Y + (int)gameInstance.CamOffset.Y), 1, 1);
            else
                mouseRectangle = new Rectangle(_mouseState.X, _mouseState.Y, 1, 1);

            if (mouseRectangle.Intersects(Rectangle))// If the mouse intersects the buttons rectangle
            {
                if (_mouseState.LeftButton == ButtonState.Pressed && _oldMouseState.LeftButton == ButtonState.Released)//If the mouse was released and then pressed
                {
                    // Handlers run synchronously inside Update.
                    Click?.Invoke(this, new EventArgs());//If there is a anyone with a function for the button, the function will get called.
                }
            }
        }
    }
}
