using System.IO;
using UnityEngine;

namespace EverythingMotive.Resources
{
    /// <summary>
    /// Loads the mod's art, embedded in its assembly under this namespace, into sprites.
    /// </summary>
    public static class SpriteResources
    {
        private static Sprite _perkFrame;
        private static Sprite _chimneyPerkFrame;

        public static Sprite PerkFrame => _perkFrame == null ? _perkFrame = GetSpriteFromModResources("Frames/Perk_Frame.png") : _perkFrame;

        public static Sprite ChimneyPerkFrame => _chimneyPerkFrame == null ? _chimneyPerkFrame = GetSpriteFromModResources("Frames/Perk_Frame_Chimney.png") : _chimneyPerkFrame;

        /// <summary>
        /// For example, "Cards/Perk_Card_ClimberMotive.png" reads the resource
        /// "EverythingMotive.Resources.Cards.Perk_Card_ClimberMotive.png". Returns null if it is missing
        /// or not an image.
        /// </summary>
        public static Sprite GetSpriteFromModResources(string path)
        {
            using (Stream stream = typeof(SpriteResources).Assembly.GetManifestResourceStream(typeof(SpriteResources).Namespace + "." + path.Replace('/', '.')))
            {
                if (stream == null)
                    return null;
                MemoryStream data = new MemoryStream();
                stream.CopyTo(data);
                Texture2D texture = new Texture2D(2, 2);
                if (!texture.LoadImage(data.ToArray()))
                    return null;
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                sprite.name = Path.GetFileNameWithoutExtension(path);
                return sprite;
            }
        }
    }
}
