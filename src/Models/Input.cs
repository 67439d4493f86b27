using Microsoft.Xna.Framework.Input;

namespace Steampunk.Models
{
    //This class saves the keys a user wants to use in the option screen
    public class Input
    {
        /// <summary>
        /// Setters are public so the option screen can reassign any of the five keys.
        /// </summary>
        public Keys Up { get; set; }
        public Keys Down { get; set; }
        public Keys Left { get; set; }
        public Keys Right { get; set; }
        public Keys Dash { get; set; }
    }
}
