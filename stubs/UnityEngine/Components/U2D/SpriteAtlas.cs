// Stand-in for Unity's UnityEngine.U2D.SpriteAtlas: the atlas art is not here, so each sprite asked for is a blank placeholder of that name (engine stand-in; see README).
namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public int spriteCount => 0;
        public bool isVariant => false;
        public string tag => name;

        public bool CanBindTo(Sprite sprite) => false;

        public Sprite GetSprite(string name)
        {
            var texture = new Texture2D(1, 1);
            var sprite = Sprite.Create(texture, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            sprite.name = name + "(Clone)";
            return sprite;
        }

        public int GetSprites(Sprite[] sprites) => 0;
    }
}
