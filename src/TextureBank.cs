using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SelvaLix
{
    /// <summary>
    /// Textures shared by path, each with a count of the loads not yet unloaded. Unloading only
    /// forgets a texture; the ContentManager that loaded it still owns and caches it.
    /// </summary>
    public static class TextureBank
    {
        public static List<LoadedTexture> textures = new List<LoadedTexture>();

        public static Texture2D load(string path, ContentManager content)
        {
            for (int i = 0; i < textures.Count; i++)
            {
                LoadedTexture lt = textures[i];
                // A texture whose ContentManager was unloaded is disposed, so it is loaded again.
                if (lt.path == path && !lt.tex.IsDisposed)
                {
                    lt.retainCount++;
                    textures[i] = lt;
                    return lt.tex;
                }
            }

            Texture2D tex = content.Load<Texture2D>(path);
            textures.RemoveAll(t => t.path == path);
            textures.Add(new LoadedTexture { path = path, tex = tex, retainCount = 1 });
            return tex;
        }

        public static void unload(Texture2D tex)
        {
            for (int i = 0; i < textures.Count; i++)
            {
                LoadedTexture lt = textures[i];
                if (lt.tex == tex)
                {
                    lt.retainCount--;
                    if (lt.retainCount <= 0)
                        textures.RemoveAt(i);
                    else
                        textures[i] = lt;
                    return;
                }
            }
        }
    }
}
