using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Steampunk.Sprites;
using System;
using System.Linq;

namespace Steampunk.Managers
{
    //This two positions will track the mouse and player cooordinates
    internal class CursorManager
    {
        //Singleton pattern so angle calulation can be called in playerscreen
        private static CursorManager cursorManager = null;

        /// <summary>
        /// Created lazily without locking; every caller shares this one instance.
        /// </summary>
        public static CursorManager CursorInstance
        {
            get
            {
                if (cursorManager == null)
                    cursorManager = new CursorManager();
                return cursorManager;
            }
        }

        //All properties
        public Vector2 MouseCoordinates { get; set; }
        public Vector2 PlayerCoordinates { get; set; }
        public Texture2D DirectionIndicator { get; set; }
        public Texture2D MouseCursor {  get; set; }
        public Vector2 MiddleOfIndicatorSprite { get; set; }

        Vector2 distance;
        Sprite playerSprite;
        float playerFrameWidthCenter;//Width/2

        public CursorManager()
        {
        }

        
        //Virtualmethod to calculate the angle from player to mouse controlled cursor so the sword will always be between them and bigger the distances the faster the attack
        public virtual float CalculatePositionAndAngleForDirectionCursor()
        {  
            playerSprite = Sprite.Instance;
            playerFrameWidthCenter = playerSprite.FrameWidthCenter;
            // DirectionIndicator must be assigned before this call, or the access throws a
            // NullReferenceException.
            MiddleOfIndicatorSprite = new Vector2(DirectionIndicator.Width / 2, DirectionIndicator.Height / 2);
            distance.X = (MouseCoordinates.X + playerFrameWidthCenter- MiddleOfIndicatorSprite.X) - PlayerCoordinates.X;
            distance.Y = (MouseCoordinates.Y + playerFrameWidthCenter  - MiddleOfIndicatorSprite.Y) - PlayerCoordinates.Y;
            // Atan2 returns radians in (-π, π], with 0 pointing right. Since screen Y grows
            // downward, a cursor straight below gives π/2.
            return (float)Math.Atan2(distance.Y, distance.X);
        }
    }
}
