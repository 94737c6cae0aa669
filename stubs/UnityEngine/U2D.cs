// Stand-in of the Unity engine: a sprite atlas, looked up by sprite name.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public List<Sprite> sprites = new List<Sprite>();
        public Sprite GetSprite(string name) => sprites.FirstOrDefault(s => s.name == name);
    }
}
