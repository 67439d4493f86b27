// Stand-in for MonoGame.Extended's TiledMap: only the map's size. The content pipeline's XmlImporter
// and the runtime's reflective reader fill these properties by name.
namespace MonoGame.Extended.Tiled
{
    public class TiledMap
    {
        public int WidthInPixels { get; set; }
        public int HeightInPixels { get; set; }
        public int TileWidth { get; set; }
    }
}
